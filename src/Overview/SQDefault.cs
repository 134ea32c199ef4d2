/*
 * Builds the HTML for a strategy overview page by filling named tiles of a loaded HTML template
 * with statistics and by splicing extra sections into the template text. drawValues runs reset,
 * replaceValues and print in that order. replaceValues fills every tile from stats looked up for
 * the chosen direction, PL type and sample type, then appends a monthly performance table. Every
 * section edits the shared template string by replacing a fixed marker, such as the closing style
 * tag, the summaryBox div or the end-of-data comment, and writes that marker back so later
 * insertions still find it. A null result group, a missing sub-result or a missing-stats error
 * from the main lookups turns values into NA.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using QuantAnalyzer.Stats;

namespace QuantAnalyzer.Stats.Overview
{
    /// <summary>
    /// Default overview template
    /// </summary>
    public class SQDefault : OverviewTemplate
    {
        /// <summary>
        /// The name, screenshot, template file and folder are set before loadTemplate runs. Any
        /// loading exception is rewrapped with the original kept as the inner exception, so
        /// construction fails instead of returning an object without a template.
        /// </summary>
        public SQDefault()
        {
            setName(L.t("SQ Default"));
            setScreenshotName("sqdefault_screenshot.jpg");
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
        /// replaceValues is not virtual, so a subclass that hides it with its own version must also
        /// override this method for that version to be called.
        /// </summary>
        public override String drawValues(ResultsGroup strategyResult, string resultKey, StatsTypeCombination combination)
        {
            reset();
            replaceValues(strategyResult, resultKey, combination);
            return print();
        }

        /// <summary>
        /// Inserts a Strategy Problems box above the summary box when the result group records
        /// problem flags.
        /// </summary>
        protected void addErrorsTable(ResultsGroup strategyResult, String resultKey)
        {
            if (strategyResult == null)
            {
                return;
            }

            SettingsMap sv = strategyResult.getspecialValues();
            // The value is a bit mask of problem reasons. A missing key reads as 0, and 0 returns
            // before the template is touched.
            int strategyErrors = sv.getInt("StrategyProblems", 0);

            if (strategyErrors == 0)
            {
                return;
            }

            String style = "table.problems { width: 100%; background-color: #e0e2e3; color: #C00000; border: 1px solid #C00000;}\n" +
                            "table.problems td { padding: 5px 5px 5px 30px; text-align: left; background-color: white; height: 15px; font-size: 11px;}\n" +
                            "table.problems th { padding: 5px 5px 5px 10px; text-align: left; background-color: white; color: #606060; font-weight: normal; font-size: 11px;}\n" +
                            "table.problems td.name {white-space: nowrap;}\n" +
                            ".problems h1 {color: #C00000; border-bottom: 0px;}";
            // The CSS goes just before the closing style tag, and the tag is written back after
            // it. If the template has no such tag, nothing changes.
            template = template.Replace("</style>", style + "\n</style>");


            StringBuilder problemsTemplate = new StringBuilder("<div class=\"problems\">");
            problemsTemplate.Append("<h1>Strategy Problems</h1>");
            problemsTemplate.Append("<table class=\"problems\" cellspacing=\"1\" cellpadding=\"0\" border=\"0\">");

            problemsTemplate.Append("<tr><th>SQ identified some problems when testing the strategy - strategy is most probably not suitable for trading on real account !<br/>These problems affect either strategy logic or accuracy of backtesting.</th></tr>");
            problemsTemplate.Append(printProblems(strategyErrors));

            problemsTemplate.Append("</table>");
            problemsTemplate.Append("</div>");

            // The box ends by reopening the summaryBox div, so replacing that div's opening tag
            // puts the box in front of the summary and keeps the tag for later insertions.
            problemsTemplate.Append("<br/><br/><br/>\n\n<div id=\"summaryBox\">");

            template = template.Replace("<div id=\"summaryBox\">", problemsTemplate.ToString());
        }

        /// <summary>
        /// Row order follows the fixed order of the calls below, not the numeric values of the
        /// flags.
        /// </summary>
        String printProblems(int problems)
        {
            StringBuilder tableBody = new StringBuilder("");

            printProblem(BadStrategyException.ReasonNoTrades, problems, tableBody);
            printProblem(BadStrategyException.ReasonTooLittleTrades, problems, tableBody);
            printProblem(BadStrategyException.ReasonZeroPLTrades, problems, tableBody);
            printProblem(BadStrategyException.ReasonTooShortTrades, problems, tableBody);
            printProblem(BadStrategyException.ReasonZeroDurationTrades, problems, tableBody);
            printProblem(BadStrategyException.ReasonTooManyOpenTrades, problems, tableBody);
            printProblem(BadStrategyException.ReasonTooLongTrade, problems, tableBody);
            printProblem(BadStrategyException.ReasonNoFilledTrades, problems, tableBody);

            return tableBody.ToString();
        }

        /// <summary>
        /// A row is added only when the mask ANDed with this reason is non-zero. For example, a
        /// mask holding only the no-trades and too-long-trade bits yields exactly two rows.
        /// </summary>
        void printProblem(int problemType, int problems, StringBuilder tableBody)
        {
            if ((problems & problemType) != 0)
            {
                tableBody.Append("<tr><td>");
                tableBody.Append(BadStrategyException.getExplanation(problemType));
                tableBody.Append("</td></tr>");
            }
        }


	/** Replaces all values with data from given stats combination */
	public void replaceValues(ResultsGroup strategyResult, string resultKey, StatsTypeCombination combination)
	{
		// These stay null when the group, its sub-result or its stats are missing. Every tile
		// below tests for null and prints NA in that case.
		Result r = null;
		SQStats big = null;
		SQStats pipsStats = null;
		SQStats percentStats = null;

		if (strategyResult != null)
		{
			r = strategyResult.subResult(resultKey);

			if (r != null)
			{
				// The lookups run in order inside one try block. If the pips or percent lookup
				// fails, earlier lookups keep their values and only the later ones stay null.
				try
				{
					// Stats are fetched per PL type: the combination's own for the main figures,
					// pips for the pips figure and percent for the percentage figures.
					big = r.stats(combination.getDirection(), combination.getPLType(), combination.getSampleType());
					pipsStats = r.stats(combination.getDirection(), PlTypes.Pips, combination.getSampleType());
					percentStats = r.stats(combination.getDirection(), PlTypes.Percent, combination.getSampleType());
				}
				catch (Exception e)
				{
					// Only the missing-stats message is swallowed; any other exception leaves
					// replaceValues.
					if (!e.Message.Contains("Result doesn't contain stats"))
					{
						throw e;
					}
				}
			}
		}

		// In pips the big value gets an extra "small" style class.
		String bigValueStyle = combination.getPLType() == PlTypes.Pips ? " small" : "";
		// The class is positiveNum only when net profit is above zero, so a profit of exactly 0 is
		// styled negativeNum. In pips the class becomes, for example, "positiveNum small". With no
		// stats, the class argument is null.
		replace("Big", "TOTAL PROFIT", big == null ? NA : d2WithPlType(big.getDouble("NetProfit"), combination.getPLType()), big == null ? null : big.getDouble("NetProfit") > 0 ? "positiveNum" + bigValueStyle : "negativeNum" + bigValueStyle);

		// When the headline is in money, the second tile shows pips; for any other type it
		// shows money instead.
		if (combination.getPLType() == PlTypes.Money)
		{
			replace("Small1", "PROFIT IN PIPS", pipsStats == null ? NA : d2WithPlType(pipsStats.getDouble("NetProfit"), PlTypes.Pips), pipsStats == null ? null : pipsStats.getDouble("NetProfit") > 0 ? "positiveNum" : "negativeNum");
		} else
		{
			SQStats tmpStats = null; //stats with money type
			if (r != null)
			{
				// This repeats the money lookup outside the try block, so a missing-stats error
				// here is not caught.
				tmpStats = r.stats(combination.getDirection(), PlTypes.Money, combination.getSampleType());
			}
			// When r is null, tmpStats stays null and this tile shows NA.
			replace("Small1", "PROFIT IN MONEY", tmpStats == null ? NA : d2WithPlType(tmpStats.getDouble("NetProfit"), PlTypes.Money), tmpStats == null ? null : tmpStats.getDouble("NetProfit") > 0 ? "positiveNum" : "negativeNum");
		}

		// The yearly average uses the combination's PL type. The % return tile always reads the
		// percent stats, and CAGR is formatted as percent from the main stats.
		replace("Small2", "YEARLY AVG PROFIT", big == null ? NA : d2WithPlType(big.getDouble("AvgProfitPerYear"), combination.getPLType()), big == null ? null : big.getDouble("AvgProfitPerYear") > 0 ? "positiveNum" : "negativeNum");
		replace("Small3", "YEARLY AVG % RETURN", percentStats == null ? NA : d2WithPlType(percentStats.getDouble("AvgProfitPerYear"), PlTypes.Percent), percentStats == null ? null : percentStats.getDouble("AvgProfitPerYear") > 0 ? "positiveNum" : "negativeNum");
		replace("Small4", "CAGR", big == null ? NA : d2WithPlType(big.getDouble("CAGR"), PlTypes.Percent), big == null ? null : big.getDouble("CAGR") > 0 ? "positiveNum" : "negativeNum");

		//left stats
		replace("1_1", "# OF TRADES", big == null ? NA : big.getInt("NumberOfTrades").ToString());
		// Ratios go through d2 with no PL unit attached. The winning percentage gets a literal
		// percent sign instead.
		replace("1_2", "SHARPE RATIO", big == null ? NA : d2(big.getDouble("SharpeRatio")));
		replace("1_3", "PROFIT FACTOR", big == null ? NA : d2(big.getDouble("ProfitFactor")));
		replace("1_4", "RETURN / DD RATIO", big == null ? NA : d2(big.getDouble("ReturnDDRatio")));
		replace("1_5", "WINNING PERCENTAGE", big == null ? NA : d2(big.getDouble("WinningPct")) + " %");

		//middle stats
		String drawdownValueIndex = "Drawdown";

		// The drawdown key follows the PL type: percent uses the percentage, pips uses pips, and
		// anything else uses the plain value.
		if (combination.getPLType() == PlTypes.Percent)
		{
			drawdownValueIndex = "DrawdownPct";
		} else if (combination.getPLType() == PlTypes.Pips)
		{
			drawdownValueIndex = "DrawdownPips";
		}
		// With PL type Percent, this tile and the % DRAWDOWN tile both read DrawdownPct.
		replace("2_1", "DRAWDOWN", big == null ? NA : d2WithPlType(big.getDouble(drawdownValueIndex), combination.getPLType()));
		replace("2_2", "% DRAWDOWN", big == null ? NA : d2WithPlType(big.getDouble("DrawdownPct"), PlTypes.Percent));
		replace("2_3", "DAILY AVG PROFIT", big == null ? NA : d2WithPlType(big.getDouble("AvgProfitPerDay"), combination.getPLType()));
		replace("2_4", "MONTHLY AVG PROFIT", big == null ? NA : d2WithPlType(big.getDouble("AvgProfitPerMonth"), combination.getPLType()));
		replace("2_5", "AVERAGE TRADE", big == null ? NA : d2WithPlType(big.getDouble("AvgTrade"), combination.getPLType()));

		//right stats
		//next 2 groups of stats are computed and types must not be used in d2
		replace("3_1", "ANNUAL % / Max DD %", big == null ? NA : d2(big.getDouble("AnnualPctReturnDDRatio")));
		replace("3_2", "R EXPECTANCY", big == null ? NA : d2(big.getDouble("RExpectancy")));
		replace("3_3", "R EXPECTANCY SCORE", big == null ? NA : d2(big.getDouble("RExpectancyScore")));
		replace("3_4", "STR QUALITY NUMBER", big == null ? NA : d2(big.getDouble("SQN")));
		replace("3_5", "SQN SCORE", big == null ? NA : d2(big.getDouble("SQNScore")));

		//left small stats
		//next 3 groups of stats are computed and types must not be used in d2
		replace("S1_1", "Wins / Losses Ratio", big == null ? NA : d2(big.getDouble("WinLossRatio")));
		replace("S1_2", "Payout Ratio (Avg Win/Loss)", big == null ? NA : d2(big.getDouble("PayoutRatio")));
		replace("S1_3", "Average # of Bars in Trade", big == null ? NA : d2(big.getDouble("AvgBarsInTrade")));

		//middle small stats
		replace("S2_1", "AHPR", big == null ? NA : d2(big.getDouble("AHPR")));
		replace("S2_2", "Z-Score", big == null ? NA : d2(big.getDouble("ZScore")));
		replace("S2_3", "Z-Probability", big == null ? NA : d2(big.getDouble("ZProbability")) + " %");

		//right small stats
		replace("S3_1", "Expectancy", big == null ? NA : d2(big.getDouble("Expectancy")));
		replace("S3_2", "Deviation", big == null ? NA : d2WithPlType(big.getDouble("StandardDev"), combination.getPLType()));
		// Exposure is read with an explicit default of 0.
		replace("S3_3", "Exposure", big == null ? NA : d2(big.getDouble("Exposure", 0)) + " %");
		// The stagnation day count is an integer and is printed without d2 formatting.
		replace("S4_1", "Stagnation in Days", big == null ? NA : big.getInt("Stagnation") + "");
		replace("S4_2", "Stagnation in %", big == null ? NA : d2WithPlType(big.getDouble("StagnationPct"), PlTypes.Percent));
		replace("S4_3", "", "");

		//left trades
		replace("T1_1", "", "");
		replace("T1_2", "# of Wins", big == null ? NA : big.getInt("NumberOfProfits").ToString());
		replace("T1_3", "# of Losses", big == null ? NA : big.getInt("NumberOfLosses").ToString());
		replace("T1_4", "# of Cancelled/Expired", big == null ? NA : big.getInt("NumberOfCanceled").ToString());

		//middle trades
		replace("T2_1", "Gross Profit", big == null ? NA : d2WithPlType(big.getDouble("GrossProfit"), combination.getPLType()));
		replace("T2_2", "Gross Loss", big == null ? NA : d2WithPlType(big.getDouble("GrossLoss"), combination.getPLType()));
		replace("T2_3", "Average Win", big == null ? NA : d2WithPlType(big.getDouble("AvgWin"), combination.getPLType()));
		replace("T2_4", "Average Loss", big == null ? NA : d2WithPlType(big.getDouble("AvgLoss"), combination.getPLType()));

		//right trades
		replace("T3_1", "Largest Win", big == null ? NA : d2WithPlType(big.getDouble("MaxProfit"), combination.getPLType()));
		replace("T3_2", "Largest Loss", big == null ? NA : d2WithPlType(big.getDouble("MaxLoss"), combination.getPLType()));

		// Streak counts are integers, while the streak and bar averages are doubles passed through
		// d2.
		replace("T3_3", "Max Consec Wins", big == null ? NA : big.getInt("MaxConsecWins") + "");
		replace("T3_4", "Max Consec Losses", big == null ? NA : big.getInt("MaxConsecLosses") + "");

		replace("T4_1", "Avg Consec Wins", big == null ? NA : d2(big.getDouble("AvgConsecWins")));
		replace("T4_2", "Avg Consec Loss", big == null ? NA : d2(big.getDouble("AvgConsecLosses")));
		replace("T4_3", "Avg # of Bars in Wins", big == null ? NA : d2(big.getDouble("AvgBarsWin")));
		replace("T4_4", "Avg # of Bars in Losses", big == null ? NA : d2(big.getDouble("AvgBarsLoss")));

		// The monthly table is added last. It is added even when the stats lookups left every tile
		// at NA.
		addMonthlyPerformanceTable(strategyResult, resultKey, combination);
	}

	/** Computes values presented in monthly performance table. */
	public static Dictionary<int, double[]> computeMonthlyPerformance(OrdersList orderList, sbyte plType)
	{
		// Groups orders by close year into 13-slot arrays: slots 0 to 11 sum PL per month in the
		// given PL type, and slot 12 holds the year total. For example, orders closing in one
		// year's January with 10 and its March with 50 and -20 give slot 0 = 10, slot 2 = 30 and
		// slot 12 = 40. An empty list returns an empty dictionary. Dictionary order is not year
		// order, so the caller sorts.
		Dictionary<int, double[]> map = new Dictionary<int, double[]>();

		int year = -1;
		int month = -1;
		double[] valuesArr = null;

		for (int i = 0; i < orderList.size(); i++)
		{
			Order o = orderList.get(i);
			year = SQTime.getYear(o.CloseTime);

			// A year's array is created the first time that year appears and reused for its later
			// orders.
			if (map.ContainsKey(year))
			{
				valuesArr = map[year];
			} else
			{
				valuesArr = new double[13];
				for (int j = 0; j < 13; j++)
				{
					valuesArr[j] = 0;
				}
				map.Add(year, valuesArr);
			}

			// The month is treated as 1-based, so subtracting one maps January to slot 0 and
			// December to slot 11.
			month = SQTime.getMonth(o.CloseTime) - 1;
			valuesArr[month] += o.getPLByType(plType);
		}

		//count YTD for every year
		foreach (KeyValuePair<int, double[]> pair in map)
		{
			// Totals are computed only after all orders are added, and the sum covers slots 0 to
			// 11 only, so the total slot never counts itself.
			valuesArr = pair.Value;
			double val = 0;

			for (int i = 0; i < 12; i++)
			{
				val += valuesArr[i];
			}
			valuesArr[12] = val;
		}

		return map;
	}

	/// <summary>
	/// The table goes before the end-of-data marker, and the marker is rewritten after it. The
	/// heading shows getPLType's sbyte value, which is a number, not a name.
	/// </summary>
	private void addMonthlyPerformanceTable(ResultsGroup strategyResult, string symbol, StatsTypeCombination combination)
	{
		string tableBody = printTableBody(strategyResult, symbol, combination);

		string body = "<div class=\"performance\"><h1>Monthly Performance (" + combination.getPLType() + ")</h1>" +
					  "<table class=\"calendar\" cellspacing=\"0\" cellpadding=\"0\" border=\"0\">" +
					  "<tr class=\"months\"><td>Year</td>" +
					  "<td>Jan</td><td>Feb</td><td>Mar</td><td>Apr</td><td>May</td><td>Jun</td><td>Jul</td><td>Aug</td><td>Sep</td><td>Oct</td><td>Nov</td><td>Dec</td><td>YTD</td>" +
					  "</tr>" + tableBody + "</table></div>";

		template = template.Replace("<!-- end of data -->", body + "\n<!-- end of data -->");
	}

	/// <summary>
	/// Returns rows with the newest year first. Each row has a year cell, then 13 value cells for
	/// the 12 months and YTD. A null group yields one NA row of 14 cells, matching the header.
	/// </summary>
	private string printTableBody(ResultsGroup strategyResult, String resultKey, StatsTypeCombination combination)
	{
		StringBuilder contents = new StringBuilder("");

		if (strategyResult != null)
		{
			try
			{
				// Orders are filtered by the same result key, direction and sample type used for
				// the stats tiles.
				OrdersList ol = strategyResult.orders().filter(resultKey, combination.getDirection(), combination.getSampleType());

				//needed for pips per sql time in monthly performance
				OrderPLComputer monthly = new OrderPLComputer();
				monthly.compute(ol, strategyResult.getspecialValues(), strategyResult.getSymbolMap());

				Dictionary<int, double[]> map = computeMonthlyPerformance(ol, combination.getPLType());
				string classStr;
				int k = 0;
				foreach (KeyValuePair<int, double[]> pair in map.OrderByDescending(x => x.Key))
				{
					int iKey = pair.Key;
					string key = iKey.ToString();

					double[] valuesArr = pair.Value;

					// k counts rows from 0, so the first (newest) year gets oddrow and the classes
					// alternate from there.
					if (k % 2 == 0)
					{
						classStr = "oddrow";
					} else
					{
						classStr = "evenrow";
					}
					contents.Append("<tr class=\"" + classStr + "\">");
					contents.Append("<td class=\"bold\">" + key + "</td>");

					for (int i = 0; i < valuesArr.Length; i++)
					{
						// Only values below zero get the negativeNum class; zero and positive
						// cells are unstyled.
						if (valuesArr[i] < 0)
						{
							contents.Append("<td class=\"negativeNum\">" + d2(valuesArr[i]) + "</td>");
						} else
						{
							contents.Append("<td>" + d2(valuesArr[i]) + "</td>");
						}
					}
					contents.Append("</tr>");
					k++;
				}
			}
			catch (Exception e)
			{
				// Any failure while filtering, computing or building rows is rethrown. The new
				// message includes the message, source and stack trace, and the original is kept
				// as the inner exception.
				throw new Exception("Cannot get list of orders. " + e.Message + e.Source + e.StackTrace, e);
			}
		} else
		{
			return "<tr class=\"oddrow\"><td class=\"bold\">NA</td><td>NA</td>" +
				   "<td>NA</td><td>NA</td><td>NA</td><td>NA</td><td>NA</td><td>NA</td>" +
				   "<td>NA</td><td>NA</td><td>NA</td><td>NA</td><td>NA</td><td>NA</td></tr>";
		}
		return contents.ToString();
	}
    }
}
