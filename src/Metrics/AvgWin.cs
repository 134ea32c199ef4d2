/*
 * Computes the average winning trade as GrossProfit divided by NumberOfProfits, and always styles
 * its cell as a positive value.
 */
namespace QuantAnalyzer.Stats.Metrics
{
    public class AvgWin : DatabankColumn
    {
        public AvgWin()
            : base(L.t("Avg. Win"), "Decimal2PL", ValueTypes.Maximize, 0.0, 0.0, 200.0)
        {
            setDependencies("NumberOfProfits");
            setDependencies("GrossProfit");
            setTooltip(L.t("Average Winning Trade"));
        }

        public override double compute(SQStats stats, StatsTypeCombination combination, OrdersList ordersList, SettingsMap settings, SQStats statsLong, SQStats statsShort)
        {
            double profit = stats.getDouble("GrossProfit");
            int nrProfitTrades = stats.getInt("NumberOfProfits");

            // Example: gross profit 900 over 6 winning trades gives 150, rounded to two decimals.
            return round2(safeDivide(profit, nrProfitTrades));
        }

        /// <summary>
        /// Keeps the base format and overrides only the text style, so the value shows as positive
        /// whatever its sign.
        /// </summary>
        public override CustomCellFormat getCustomFormat(sbyte direction, sbyte plType, sbyte sampleType, string value, ResultsGroup rg)
        {
            CustomCellFormat cellFormat = base.getCustomFormat(direction, plType, sampleType, value, rg);
            cellFormat.textStyle = "value-positive";
            return cellFormat;
        }
    }
}
