/*
 * Finds the longest run of consecutive orders with positive PL across the whole order list, with
 * no order type skipped.
 */
using System;
using System.Linq;

namespace QuantAnalyzer.Stats.Metrics
{
    public class MaxConsecWins : DatabankColumn
    {
        public MaxConsecWins()
            : base(L.t("Max Consec. Wins"), "Integer", ValueTypes.Maximize, 0.0, 0.0, 20.0)
        {
            setTooltip(L.t("Maximum Consecutive Wins"));
        }

        public override double compute(SQStats stats, StatsTypeCombination combination, OrdersList ordersList, SettingsMap settings, SQStats statsLong, SQStats statsShort)
        {
            int currentStreak = 0;
            int maxStreak = 0;
            for (int i = 0; i < ordersList.size(); i++)
            {
                Order order = ordersList.get(i);
                // A PL of zero breaks a winning run. Example: PL 5, 8, 0, 3, 2, 9, -1 gives runs
                // of 2 and 3, so the result is 3.
                if (order.PL > 0)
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
