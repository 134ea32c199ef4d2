/*
 * Divides the NetProfit stat by the absolute Drawdown stat, measuring profit in units of maximum
 * money drawdown.
 */
using System;

namespace QuantAnalyzer.Stats.Metrics
{
    public class ReturnDDRatio : DatabankColumn
    {
        public ReturnDDRatio()
            : base(L.t("Ret/DD Ratio"), "Decimal2", ValueTypes.Maximize, 0.0, -20.0, 20.0)
        {
            setDependencies("NetProfit");
            setDependencies("Drawdown");
            setTooltip(L.t("Return / Drawdown Ratio"));
        }

        public override double compute(SQStats stats, StatsTypeCombination combination, OrdersList ordersList, SettingsMap settings, SQStats statsLong, SQStats statsShort)
        {
            double netProfit = stats.getDouble("NetProfit");
            double drawDown = Math.Abs(stats.getDouble("Drawdown"));

            // Example: 3000 profit with drawdown 1500 gives 2. A net loss gives a negative ratio.
            return round2(safeDivide(netProfit, drawDown));
        }
    }
}
