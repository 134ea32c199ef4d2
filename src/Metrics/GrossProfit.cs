/*
 * Sums the P/L of winning non-balance orders for the requested stats combination, rounds it to two
 * decimals and colors the cell by its sign.
 */
namespace QuantAnalyzer.Stats.Metrics
{
    public class GrossProfit : DatabankColumn
    {
        public GrossProfit() : base(L.t("Gross profit"), "Decimal2PL", ValueTypes.Maximize, 0.0, -10000, 10000)
        {
            setWidth(100);
        }

        public override double compute(SQStats stats, StatsTypeCombination combination, OrdersList ordersList, SettingsMap settings, SQStats statsLong, SQStats statsShort)
        {
            double grossProfit = 0.0;

            for (int i = 0; i < ordersList.size(); i++)
            {
                Order order = ordersList.get(i);
                if (order.isBalanceOrder()) continue;
                double pl = getPLByStatsType(order, combination);
                // The win test uses the order's money PL, while the amount added comes from
                // getPLByStatsType. Example: money PL +200, -80, +100 with matching combination
                // values gives 300.
                if (order.PL > 0)
                    grossProfit += pl;
            }

            return round2(grossProfit);
        }

        public override CustomCellFormat getCustomFormat(sbyte direction, sbyte plType, sbyte sampleType, string value, ResultsGroup rg)
        {
            CustomCellFormat cellFormat = base.getCustomFormat(direction, plType, sampleType, value, rg);
            double valueDouble = convertToDoubleSafe(value);
            // A zero total, as when no order wins, also gets the positive style.
            if (valueDouble >= 0)
                cellFormat.textStyle = "value-positive";
            else
                cellFormat.textStyle = "value-negative";
            return cellFormat;
        }
    }
}
