/*
 * Computes a Z value from how often consecutive orders switch between winning and losing, compared
 * with the counts of winners and losers, and rounds it for the databank column. compute reads
 * AvgTrade from stats and hands it with the orders to computeZIndex, which uses sign to place each
 * order's PL on one side of zero.
 */
using System;
using QuantAnalyzer.Stats;

namespace QuantAnalyzer.Stats.Metrics {
    
    public class ZScore : DatabankColumn {
        
        public ZScore() : base(L.t("ZScore"), "Decimal2", ValueTypes.Maximize, 0, -10, 10) {
            setDependencies("AvgTrade");
        }

        public override double compute(SQStats stats, StatsTypeCombination combination, OrdersList ordersList, SettingsMap settings, SQStats statsLong, SQStats statsShort){
            double avgTrade = stats.getDouble("AvgTrade");
            double zIndex = computeZIndex(ordersList,avgTrade);
            
            return round2(zIndex);
        }

        private double computeZIndex(OrdersList ordersList, double avgTrade){
            double z;

            // An empty list returns 0 before runs is built, since runs[n - 1] would have no
            // element to read.
            if (ordersList.size() <= 0) {
                return 0;
            }

            int cntOfWins = 0;
            int cntOfLosts = 0;
            int n = ordersList.size();

            double stdDev = 0;
            // runs[i] is the number of runs among the first i + 1 orders, so runs[n - 1] is the
            // total.
            int[] runs = new int[n];

            for (int i = 0; i < n; i++) {
                double pl = ordersList.get(i).PL;

                double plLast;
                if (i == 0) {
                    plLast = 0;
                }else{
                    plLast = ordersList.get(i - 1).PL;
                }

                stdDev += Math.Pow(pl - avgTrade, 2);

                if (i == 0) {
                    runs[i] = 1;
                }

                if (i > 0) {
                    // A new run starts only when the sign flips. Because sign treats 0 as
                    // positive, a zero PL continues a run of winners.
                    if (sign(pl) * sign(plLast) < 0) {
                        runs[i] = runs[i - 1] + 1;
                    } else {
                        runs[i] = runs[i - 1];
                    }
                }

                // Zero PL counts as a win, matching sign, so each order is counted in exactly one
                // of wins or losses.
                if (pl >= 0) {
                    cntOfWins++;
                }

                if (pl < 0) {
                    cntOfLosts++;
                }

            }

            //calculate std dev
            if (n > 1) {
                stdDev = Math.Sqrt(stdDev / (n - 1));
            }

            double iRuns = runs[n - 1];
            double iWins = cntOfWins;
            double iLosses = cntOfLosts;

            // Example: PLs +5, -3, +2, -1 give 4 runs, 2 wins and 2 losses. That makes denominator
            // 8, numerator 4 * 3.5 - 8 = 6, divisor sqrt(8 * 4 / 3) ≈ 3.27, and z ≈ 1.84.
            if (iLosses > 0 && iWins > 0) {
                double denominator = 2 * iWins * iLosses;
                z = (n * (iRuns - 0.5) - denominator) /
                    Math.Sqrt((denominator * (denominator - n)) / (n - 1));
            } else if (iLosses == 0) {
                // With no losses, denominator is 0 and the fraction cannot be evaluated, so a
                // fixed large value is returned; ZProbability turns it into 0 percent.
                z = 100000;
            } else {// if(iWins==0)
                z = -100000;
            }

            return z;
            
        }

        /// <summary>
        /// Only strictly negative values give -1; zero counts as the positive side.
        /// </summary>
        private double sign(double val) {
            if (val < 0) {
                return -1;
            } else {
                return 1;
            }
        }
        
    }
}
