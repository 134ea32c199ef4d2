/*
 * Divides the GrossProfit stat by the absolute GrossLoss stat, and uses a fixed value when there
 * are no losses.
 */
using System;

namespace QuantAnalyzer.Stats.Metrics
{
    public class ProfitFactor : DatabankColumn
    {
        public ProfitFactor()
            : base(L.t("Profit factor"), "Decimal2", ValueTypes.Maximize, 0.0, 0.0, 10.0)
        {
            setDependencies("NumberOfLosses");
            setDependencies("GrossLoss");
            setTooltip(L.t("Average Losing Trade"));
        }

        public override double compute(SQStats stats, StatsTypeCombination combination, OrdersList ordersList, SettingsMap settings, SQStats statsLong, SQStats statsShort)
        {
                double profits = stats.getDouble("GrossProfit");
                double losses = stats.getDouble("GrossLoss");

                double computedProfitFactor = 0;
                // With zero gross loss the ratio is 5 if the order list holds more than 10 orders,
                // and 0 otherwise. Example: profit 1200 and loss -400 give 3.
                if (losses == 0)
                {
                    if (ordersList.size() > 10)
                        computedProfitFactor = 5;
                }
                else
                {
                    computedProfitFactor = profits / Math.Abs(losses);
                }

                return round2(computedProfitFactor);
        }
    }
}
