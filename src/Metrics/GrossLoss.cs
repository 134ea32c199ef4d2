/*
 * Sums the losses of all non-balance orders and returns the total as a negative number, coloring
 * the cell by its sign.
 */
using System;

namespace QuantAnalyzer.Stats.Metrics
{
    public class GrossLoss : DatabankColumn
    {
        public GrossLoss()
            : base(L.t("Gross loss"), "Decimal2PL", ValueTypes.Maximize, 0.0, -10000.0, 10000.0)
        {
            setWidth(100);
        }

        public override double compute(SQStats stats, StatsTypeCombination combination, OrdersList ordersList, SettingsMap settings, SQStats statsLong, SQStats statsShort)
        {
            double grossLoss = 0.0;

            for (int i = 0; i < ordersList.size(); i++)
            {
                Order order = ordersList.get(i);
                if (order.isBalanceOrder()) continue;
                double pl = getPLByStatsType(order, combination);
                // Whether an order counts is decided by its money PL, while the amount added is
                // the P/L for the requested stats combination. Example: money PL -100, +50, -30
                // with matching combination values gives 130, returned as -130.
                if (order.PL < 0)
                    grossLoss += Math.Abs(pl);
            }

            return -round2(grossLoss);
        }

        public override CustomCellFormat getCustomFormat(sbyte direction, sbyte plType, sbyte sampleType, string value, ResultsGroup rg)
        {
            CustomCellFormat cellFormat = base.getCustomFormat(direction, plType, sampleType, value, rg);
            double valueDouble = convertToDoubleSafe(value);
            // Since compute never returns a positive value, only a zero total takes the positive
            // style.
            if (valueDouble >= 0)
                cellFormat.textStyle = "value-positive";
            else
                cellFormat.textStyle = "value-negative";
            return cellFormat;
        }
    }
}
