/*
 * Extends the default overview with a table of each symbol or strategy in a portfolio result, plus
 * a Portfolio total row, inserted above the summary box. Its replaceValues hides the base method
 * with new, so its own drawValues routes calls through it. That method splices in the portfolio
 * table first, then lets the base fill the tiles and add the monthly table. Symbol rows appear
 * only when a sum over the user settings, skipping filterBalanceOrders, is positive; the Portfolio
 * row is added for every portfolio result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using QuantAnalyzer.Stats.Overview;

namespace QuantAnalyzer.Stats.Overview
{
    /// <summary>
    /// Portfolio overview template
    /// </summary>
    public class SQDefaultWithPortfolio : SQDefault
    {
        /// <summary>
        /// The implicit base constructor has already set the default name and screenshot and loaded
        /// the template. These calls overwrite the name and screenshot and load the same template
        /// file again, wrapping a load failure the same way.
        /// </summary>
        public SQDefaultWithPortfolio()
        {
            setName(L.t("SQ with Portfolio"));
            setScreenshotName("sqdefault_screenshot_portfolio.jpg");
            setHtmlTemplateName("sqdefault_template.htm");
            setHtmlTemplatepath("C:\\MTQuantAnalyzer\\Resources\\templates");
            try
            {
                loadTemplate();
            }
            catch (Exception e)
            {
                throw new Exception("Overview template couldn't be loaded. Exc. ", e);
            }
        }

        /// <summary>
        /// The base drawValues binds to the base replaceValues at compile time, so without this
        /// override the portfolio table would never be added.
        /// </summary>
        public override String drawValues(ResultsGroup strategyResult, string resultKey, StatsTypeCombination combination)
        {
            reset();
            replaceValues(strategyResult, resultKey, combination);
            return print();
        }

        /// <summary>
        /// Replaces all values with actual value
        /// </summary>
        /// <param name="strategyResult">test result group</param>
        /// <param name="resultKey">test result key</param>
        /// <param name="combination">PL type and direction combination</param>
        public new void replaceValues(ResultsGroup strategyResult, string resultKey, StatsTypeCombination combination)
        {
            // The table is inserted before the base runs, so the base's own insertions, such as
            // the monthly table, work on the already extended template.
            addPortfolioTable(strategyResult, resultKey, combination);
            base.replaceValues(strategyResult, resultKey, combination);
        }

        private void addPortfolioTable(ResultsGroup strategyResult, string resultKey, StatsTypeCombination combination)
        {
            // A null group or a non-portfolio group leaves the template unchanged.
            if (strategyResult == null || !strategyResult.isPortfolio())
            {
                return;
            }

            String style = "table.portfolio { width: 100%; background-color: #e0e2e3; color: #606060}\n" +
                            "table.portfolio td { padding: 5px 5px 5px 10px; text-align: right; background-color: white; height: 15px; font-size: 11px;}\n" +
                            "table.portfolio th { padding: 5px 5px 5px 10px; text-align: center; background-color: #eeeeee; font-size: 11px;}\n" +
                            "table.portfolio td.name {white-space: nowrap;}";
            template = template.Replace("</style>", style + "\n</style>");

            StringBuilder portfolioTable = new StringBuilder("<div class=\"performance\">");
            portfolioTable.Append("<h1>Symbols/Strategies in Portfolio</h1>");
            portfolioTable.Append("<table class=\"portfolio\" cellspacing=\"1\" cellpadding=\"0\" border=\"0\">");

            portfolioTable.Append("<tr>");
            portfolioTable.Append("<th>Name</th><th>Net Profit</th><th>Drawdown ($)</th><th>Drawdown (%)</th><th>Trades</th><th>Profit Factor</th><th>Sharpe Ratio</th><th>Return / DD Ratio</th><th>Avg. Trade</th>");
            portfolioTable.Append("</tr>");

            portfolioTable.Append(printPortfolioListBody(strategyResult, resultKey, combination));

            portfolioTable.Append("</table>");
            portfolioTable.Append("</div>");

            // Like the problems box, this ends by reopening summaryBox so the marker survives for
            // later insertions.
            portfolioTable.Append("<br/><br/><br/>\n\n<div id=\"summaryBox\">");

            template = template.Replace("<div id=\"summaryBox\">", portfolioTable.ToString());
        }

        /// <summary>
        /// Every user setting except filterBalanceOrders is converted to a byte and added up.
        /// Symbols are collected only when the total is positive. The sub-result named Portfolio is
        /// skipped here because it gets its own final row.
        /// </summary>
        private string printPortfolioListBody(ResultsGroup strategyResult, string resKey, StatsTypeCombination combination)
        {
            StringBuilder result = new StringBuilder("");

            List<String> symbols = new List<String>();

            byte sum=0;
            foreach(var item in BrowserForm.user_settings){
                if(!item.Key.Equals("filterBalanceOrders"))
                    sum += Convert.ToByte(item.Value);
            }

            if(sum > 0){
                foreach (string symbol in strategyResult.symbols().list())
                {
                    if (!symbol.Equals("Portfolio"))
                    {
                        symbols.Add(symbol);
                    }
                }
            }

	    sbyte plType = combination.getPLType();
	    // Profit and average trade are formatted with d2WithPlType in the combination's PL type.
	    // Drawdown, ratios and trade count are appended unformatted, and the drawdown cell always
	    // carries a dollar sign, whatever the PL type.
	    foreach ( string symbol in symbols )
	    {
		// The full sample is used here in place of the combination's sample type. A missing
		// sub-result or missing stats throws, and nothing catches it.
		SQStats stats = strategyResult.subResult(symbol).stats(combination.getDirection(), plType, SampleTypes.FullSample);

		result.Append("<tr>");
		result.Append("<td class=\"name\">");
		result.Append(limitStrategyName(symbol));
		result.Append("</td><td class=\"name\">");
		result.Append(d2WithPlType(stats.getDouble("NetProfit"), plType));
		result.Append("</td><td>$ ");
		result.Append(stats.getDouble("Drawdown"));
		result.Append("</td><td>");
		result.Append(stats.getDouble("DrawdownPct"));
		result.Append(" %</td><td>");
		result.Append(stats.getInt("NumberOfTrades"));
		result.Append("</td><td>");
		result.Append(stats.getDouble("ProfitFactor"));
		result.Append("</td><td>");
		result.Append(stats.getDouble("SharpeRatio"));
		result.Append("</td><td>");
		result.Append(stats.getDouble("ReturnDDRatio"));
		result.Append("</td><td class=\"name\">");
		result.Append(d2WithPlType(stats.getDouble("AvgTrade"), plType));
		result.Append("</td></tr>");
	    }

	    // The total row reads the sub-result named Portfolio with the same direction, PL type and
	    // full sample, and is written last with a bold name.
	    SQStats pfStats = strategyResult.subResult("Portfolio").stats(combination.getDirection(), plType, SampleTypes.FullSample);
            result.Append("<tr>");
            result.Append("<td class=\"name\"><strong>Portfolio</strong></td>");
	    result.Append("<td class=\"name\">");
	    result.Append(d2WithPlType(pfStats.getDouble("NetProfit"), plType));
            result.Append("</td><td>$ ");
            result.Append(pfStats.getDouble("Drawdown"));
            result.Append("</td><td>");
            result.Append(pfStats.getDouble("DrawdownPct"));
            result.Append(" %</td><td>");
            result.Append(pfStats.getDouble("NumberOfTrades"));
            result.Append("</td><td>");
            result.Append(pfStats.getDouble("ProfitFactor"));
            result.Append("</td><td>");
            result.Append(pfStats.getDouble("SharpeRatio"));
            result.Append("</td><td>");
            result.Append(pfStats.getDouble("ReturnDDRatio"));
	    result.Append("</td><td class=\"name\">");
	    result.Append(d2WithPlType(pfStats.getDouble("AvgTrade"), plType));
	    result.Append("</td></tr>");


            return result.ToString();
        }

        /// <summary>
        /// Names longer than 30 characters are cut to the first 30 plus "...", so a 35-character
        /// name becomes 33 characters. A name of exactly 30 is left unchanged.
        /// </summary>
        private string limitStrategyName(string resultKey)
        {
            if (resultKey.Length > 30)
            {
                return resultKey.Substring(0, 30) + "...";
            }

            return resultKey;
        }
    }
}
