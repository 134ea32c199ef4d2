/*
 * Compares long and short net profit for results covering both directions. compute reads NetProfit
 * from the long-only and short-only stats, and returns 0 unless the direction is Both and both
 * stats are present. computeSymmetry then scores the pair from -1 to 100.
 */
using System;
using System.Linq;

namespace QuantAnalyzer.Stats.Metrics
{
    public class NSymmetry : DatabankColumn
    {
        public NSymmetry()
            : base(L.t("NSymmetry"), "Decimal2Pct", ValueTypes.Maximize, 0.0, 0.0, 100.0)
        {
            setTooltip(L.t("How symmetrical is profit between Long and Short side? The difference of NSymmetry from Symmetry is that if one side is in profit and other in loss it returns -1 instead of 0."));
            setDependencies("NetProfit");
            setDirectionRestrictions(Directions.Both); // only for both direction results
        }

        public override double compute(SQStats stats, StatsTypeCombination combination, OrdersList ordersList, SettingsMap settings, SQStats statsLong, SQStats statsShort)
        {
            if (combination.getDirection() == Directions.Both && (statsLong != null) && (statsShort != null))
            {
                double longPL = statsLong.getDouble("NetProfit");
                double shortPL = statsShort.getDouble("NetProfit");

                double computedSymmetry = computeSymmetry(longPL, shortPL);
                return round2(computedSymmetry);
            }

            return 0;
        }

        private double computeSymmetry(double longPL, double shortPL)
        {
            // A zero on either side gives 0, and this check runs before the equality check, so two
            // zero sides also give 0.
            if (longPL == 0 || shortPL == 0)
                return 0;
            // Equal sides return 100.
            if (longPL == shortPL)
                return 100;

            double maxValue = 0;
            // When both sides have the same sign, the score is the smaller magnitude as a
            // percentage of the larger. Example: long 800 and short 600 give 75, and long -400 and
            // short -100 give 25. Opposite signs give -1.
            if ((longPL < 0 && shortPL < 0) || (longPL > 0 && shortPL > 0))
            {
                maxValue = Math.Max(Math.Abs(longPL), Math.Abs(shortPL));

                return Math.Min(Math.Abs(longPL), Math.Abs(shortPL)) / (maxValue / 100.0);
            }
            else
            {
                return -1;
            }
        }
    }
}
