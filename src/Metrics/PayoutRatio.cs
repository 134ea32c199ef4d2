/*
 * Divides the AvgWin stat by the absolute AvgLoss stat, so a negative average loss still gives a
 * positive ratio.
 */
using System;

namespace QuantAnalyzer.Stats.Metrics
{
    public class PayoutRatio : DatabankColumn
    {
        public PayoutRatio()
            : base(L.t("Payout ratio"), "Decimal2", ValueTypes.Maximize, 0.0, 0.0, 10.0)
        {
            setDependencies("AvgWin");
            setDependencies("AvgLoss");
            setTooltip(L.t("Average Losing Trade"));
        }

        public override double compute(SQStats stats, StatsTypeCombination combination, OrdersList ordersList, SettingsMap settings, SQStats statsLong, SQStats statsShort)
        {
            double avgWin = stats.getDouble("AvgWin");
            double avgLoss = stats.getDouble("AvgLoss");

            // Example: average win 150 and average loss -75 give 2, rounded to two decimals.
            return round2(safeDivide(avgWin, Math.Abs(avgLoss)));
        }
    }
}
