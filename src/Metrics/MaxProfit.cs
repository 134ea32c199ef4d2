/*
 * Finds the largest positive P/L for the requested stats combination across all orders, rounds it
 * to two decimals and always styles it as a positive value.
 */
namespace QuantAnalyzer.Stats.Metrics
{
    public class MaxProfit : DatabankColumn
    {
        public MaxProfit()
            : base(L.t("Max Profit"), "Decimal2PL", ValueTypes.Maximize, 0.0, -10000.0, 10000.0)
        {
            setDependencies("NumberOfProfits");
        }

        public override double compute(SQStats stats, StatsTypeCombination combination, OrdersList ordersList, SettingsMap settings, SQStats statsLong, SQStats statsShort)
        {
            double maxProfit = 0.0;

            for (int i = 0; i < ordersList.size(); i++)
            {
                Order order = ordersList.get(i);
                double pl = getPLByStatsType(order, combination);
                // maxProfit starts at 0, so a list with no winning order returns 0. Example:
                // values -20, 35, 80, -5 leave 80.
                if (pl > 0 && pl > maxProfit) {
                    maxProfit = pl;
                }
            }
            return SQUtils.round2(maxProfit);
        }

        public override CustomCellFormat getCustomFormat(sbyte direction, sbyte plType, sbyte sampleType, string value, ResultsGroup rg)
        {
            CustomCellFormat cellFormat = base.getCustomFormat(direction, plType, sampleType, value, rg);
            cellFormat.textStyle = "value-positive";
            return cellFormat;
        }
    }
}
