/*
 * Finds the longest run of consecutive orders with negative PL across the whole order list, with
 * no order type skipped.
 */
using System;
using System.Linq;

namespace QuantAnalyzer.Stats.Metrics
{
    public class MaxConsecLosses : DatabankColumn
    {
        public MaxConsecLosses()
            : base(L.t("Max Consec. Losses"), "Integer", ValueTypes.Minimize, 0.0, 0.0, 20.0)
        {
            setTooltip(L.t("Maximum Consecutive Losses"));
        }

        public override double compute(SQStats stats, StatsTypeCombination combination, OrdersList ordersList, SettingsMap settings, SQStats statsLong, SQStats statsShort)
        {
            int currentStreak = 0;
            int maxStreak = 0;
            for (int i = 0; i < ordersList.size(); i++)
            {
                Order order = ordersList.get(i);
                // A zero or positive PL ends the run. Example: PL -10, -5, 0, -3, -4, -2 gives
                // runs of 2 and 3, so the result is 3.
                if (order.PL < 0)
                {
                    currentStreak++;
                    maxStreak = Math.Max(currentStreak, maxStreak);
                }
                else currentStreak = 0;
            }

            return maxStreak;
        }
    }
}
