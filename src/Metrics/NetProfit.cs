/*
 * Sums the P/L of every non-balance order for the requested stats combination, rounds it to two
 * decimals and colors the cell positive or negative by its sign.
 */
namespace QuantAnalyzer.Stats.Metrics
{
    public class NetProfit : DatabankColumn
    {
        public NetProfit()
            : base(L.t("Net profit"), "Decimal2PL", ValueTypes.Maximize, 0.0, -10000.0, 10000.0)
        {
            setWidth(100);
            setDependentOnTradingPeriod(true);
        }

        public override double compute(SQStats stats, StatsTypeCombination combination, OrdersList ordersList, SettingsMap settings, SQStats statsLong, SQStats statsShort)
        {
            double totalPl = 0.0;

            for (int i = 0; i < ordersList.size(); i++)
            {
                Order order = ordersList.get(i);
                if (order.isBalanceOrder()) continue;
                // getPLByStatsType picks the P/L that matches the combination. Example: values
                // 300, -120, 50 give 230.
                double pl = getPLByStatsType(order, combination);
                totalPl += pl;
            }
            return round2(totalPl);
        }

        public override CustomCellFormat getCustomFormat(sbyte direction, sbyte plType, sbyte sampleType, string value, ResultsGroup rg)
        {
            CustomCellFormat cellFormat = base.getCustomFormat(direction, plType, sampleType, value, rg);
            double valueDouble = convertToDoubleSafe(value);
            // A zero total counts as positive.
            cellFormat.textStyle = (valueDouble >= 0) ? "value-positive" : "value-negative";
            return cellFormat;
        }
    }
}
