/*
 * Turns the ZScore statistic into a percentage for the databank column. compute reads ZScore from
 * stats and passes it to calculateProbabilityFromZ, which caps the upper end. Values that are not
 * capped go through poz, a piecewise polynomial curve, and the result is rounded. The fixed values
 * ZScore returns for a list with no losses (100000) or no wins (-100000) reach the two caps: 0 and
 * 99.9.
 */
using System;

namespace QuantAnalyzer.Stats.Metrics {
    
    public class ZProbability : DatabankColumn {
        
        public ZProbability():base(L.t("ZProbability"),"Decimal2",ValueTypes.Maximize,0,-10,10){
            // compute reads ZScore from stats by this key, so ZScore has to be computed before
            // this column.
            setDependencies("ZScore");
        }

        public override double compute(SQStats stats, StatsTypeCombination combination, OrdersList ordersList, SettingsMap settings, SQStats statsLong, SQStats statsShort){
            double zValue = stats.getDouble("ZScore");
            double probability;

            // Very low values skip the curve and report 99.9, so the result never reaches 100. One
            // such value is the -100000 that ZScore returns when there are no winning trades.
            if (zValue<=-10){
                probability = 99.9;
            }else{
                // Worked case: for z = 0, poz returns 0.5, so the result is 100 * (1 - 0.5) = 50.
                probability = 100*calculateProbabilityFromZ(zValue);
            }

            return round2(probability);
        }

        private double calculateProbabilityFromZ(double zScore){
            // Beyond six standard deviations above zero the tail area is treated as zero, so large
            // positive Z values give 0 percent.
            if (zScore > 6) {
                return 0;
            }
            
            return 1-poz(zScore);
        }

        /// <summary>
        /// Maps z to a value from 0 to 1 that is 0.5 at zero and symmetric about it. x is computed
        /// from y = |z| / 2 in three pieces and then folded: (1 + x) / 2 for positive z, (1 - x) /
        /// 2 for negative z.
        /// </summary>
        private double poz(double z) {
            double y, x, w;

            if (z == 0.0) {
                x = 0.0;
            } else {
                y = 0.5 * System.Math.Abs(z);
                // Above |z| = 6 the curve is flat at x = 1, so the result is exactly 0 or 1.
                if (y > 3.0) {
                    x = 1.0;
                } else if (y < 1.0) {
                    w = y * y;
                    x = ((((((((0.000124818987 * w - 0.001075204047) * w + 0.005198775019) * w - 0.019198292004) * w + 0.059054035642) * w - 0.151968751364) * w + 0.319152932694) * w - 0.531923007300) * w + 0.797884560593) * y * 2.0;

                } else {
                    y = y - 2.0;
                    x = (((((((((((((-0.000045255659 * y + 0.000152529290) * y - 0.000019538132) * y - 0.000676904986) * y + 0.001390604284) * y - 0.000794620820) * y - 0.002034254874) * y + 0.006549791214) * y - 0.010557625006) * y + 0.011630447319) * y - 0.009279453341) * y + 0.005353579108) * y - 0.002141268741) * y + 0.000535310849) * y + 0.999936657524;
                }
            }
            return z > 0.0 ? ((x + 1.0) * 0.5) : ((1.0 - x) * 0.5);
        }
        
    }
}
