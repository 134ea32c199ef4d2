/*
 * Finds the single most negative P/L for the requested stats combination, rounds it to two
 * decimals and always styles it as a negative value.
 */
namespace QuantAnalyzer.Stats.Metrics
{
    public class MaxLoss : DatabankColumn
    {
        public MaxLoss()
            : base(L.t("Max Loss"), "Decimal2PL", ValueTypes.Minimize, 0.0, -10000.0, 10000.0)
        {
            setDependencies("NumberOfProfits");
        }

        public override double compute(SQStats stats, StatsTypeCombination combination, OrdersList ordersList, SettingsMap settings, SQStats statsLong, SQStats statsShort)
        {
            double maxLoss = 0.0;

            for (int i = 0; i < ordersList.size(); i++)
            {
                Order order = ordersList.get(i);
                double pl = getPLByStatsType(order, combination);
                // maxLoss starts at 0, so with no losing order the result is 0. Example: values
                // 40, -25, -60, 10 leave -60.
                if (pl <= 0 && pl < maxLoss)
                    maxLoss = pl;
            }
            return SQUtils.round2(maxLoss);
        }

        public override CustomCellFormat getCustomFormat(sbyte direction, sbyte plType, sbyte sampleType, string value, ResultsGroup rg)
        {
            CustomCellFormat cellFormat = base.getCustomFormat(direction, plType, sampleType, value, rg);
            cellFormat.textStyle = "value-negative";
            return cellFormat;
        }
    }
}
