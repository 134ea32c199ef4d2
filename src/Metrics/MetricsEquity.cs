/*
 * Computes databank statistics columns for a strategy's trades. Each class extends DatabankColumn
 * and returns one number from compute, except Symbol and TimeFrame, which return a text value from
 * getValue. Constructors register the stats keys a column reads, and compute pulls those earlier
 * results from the shared SQStats map alongside the orders list. Some columns write extra keys
 * into stats while computing: SQN stores SQNScore, Stagnation stores StagnationFrom, StagnationTo
 * and StagnationPct, and TotalTradingDays stores TotalTradingMonths and TotalTradingYears. The
 * companion columns of the same names only read those keys back, listing their producer as a
 * dependency.
 */
using System;
using System.Collections.Generic;

namespace QuantAnalyzer.Stats.Metrics
{
    public class RExpectancy : DatabankColumn {
	    public RExpectancy() : base(L.t("R Expectancy"), "Decimal2", ValueTypes.Maximize, 0, -5, 5) {
		    // The three keys registered here are exactly the ones compute reads from stats.
		    setDependencies("NetProfit");
		    setDependencies("NumberOfTrades");
		    setDependencies("AvgLoss");
	    }

        /// <summary>
        /// Gives average profit per trade in units of the average loss: NetProfit / (NumberOfTrades
        /// × |AvgLoss|). For example, NetProfit 1000 over 50 trades with AvgLoss -40 gives 1000 /
        /// (50 × 40) = 0.5. Zero trades or a zero average loss skip the division and yield 0, and
        /// Math.Abs makes the sign of AvgLoss irrelevant.
        /// </summary>
        public override double compute(SQStats stats, StatsTypeCombination combination, OrdersList ordersList, SettingsMap settings, SQStats statsLong, SQStats statsShort) {

            double avgLoss = stats.getDouble("AvgLoss");
            double netProfit = stats.getDouble("NetProfit");
            double totalTrades = stats.getDouble("NumberOfTrades");

            double result = 0;

            if(totalTrades != 0 && Math.Abs(avgLoss) != 0) {
                result = netProfit / (totalTrades * Math.Abs(avgLoss));
            }
                        
            return round2(result);
        }
    }

    public class RExpectancyScore : DatabankColumn {
	    public RExpectancyScore() : base(L.t("R Expectancy Score"), "Decimal2", ValueTypes.Maximize, 0, -5, 5) {
		    setDependencies("NumberOfTrades");
		    setDependencies("RExpectancy");
		    setDependencies("AvgTradesPerMonth");
		    setDependencies("AvgLoss");
	    }

        /// <summary>
        /// Scales RExpectancy to a yearly figure: RExpectancy × AvgTradesPerMonth × 12, e.g. 0.5 ×
        /// 4 × 12 = 24. The guard on trades and AvgLoss mirrors the one in RExpectancy, so the
        /// score is also forced to 0 in the cases where RExpectancy skipped its division. AvgLoss
        /// is read here only for that check.
        /// </summary>
        public override double compute(SQStats stats, StatsTypeCombination combination, OrdersList ordersList, SettingsMap settings, SQStats statsLong, SQStats statsShort) {
            double rExpectancy = stats.getDouble("RExpectancy");
            double avgTradesPerMonth = stats.getDouble("AvgTradesPerMonth");
            double avgLoss = stats.getDouble("AvgLoss");
            double totalTrades = stats.getDouble("NumberOfTrades");

            double result = 0;

            if(totalTrades != 0 && Math.Abs(avgLoss) != 0) {
                result = rExpectancy * avgTradesPerMonth * 12;
            }

            return round2(result);
        }
    }

    public class RSquared : DatabankColumn {
	    public RSquared() : base(L.t("RSquared"), "Decimal2", ValueTypes.Maximize, 0, 0, 1) {
		    setTooltip(L.t("RSquared - how straight is the equity curve"));
		    setPLTypeRestrictions(PlTypes.Money);
		    setDirectionRestrictions(Directions.Both);
	    }

        /// <summary>
        /// Measures how straight daily equity is. The equity series is regressed against a straight
        /// line drawn from its first to its last value, and the share of the line's variance
        /// explained by that fit is returned, clamped to 0..1 and rounded. No orders yields 0
        /// before any equity is built.
        /// </summary>
        public override double compute(SQStats stats, StatsTypeCombination combination, OrdersList ordersList, SettingsMap settings, SQStats statsLong, SQStats statsShort) {
            if (ordersList == null || ordersList.isEmpty()) {
                return 0;
            }

            // Daily equity in money. The line built from it has the same length, which the loops
            // below rely on when indexing both arrays with pl's indexes.
            double[] pl = DailyEquityComputer.computeDailyEquity(ordersList, PlTypes.Money);

            double[] line = getLineValues(pl);

            if(line == null || line.Length == 0) {
                return 0;
            }

            // Here X is the equity value and Y the reference line value, so the regression below
            // predicts the line from equity.
            double sumX = 0; //sum of X values
            double sumY = 0; //sum of Y values

            double sump2 = 0; //sum of squared PL's

            for(int i = 0; i < pl.Length; i++) {
                sumX += pl[i];
                sump2 += pl[i]*pl[i];
                sumY += line[i];
            }

            // Means over all points. The deviation sums below are not divided by the count,
            // because only their ratios are used.
            double averageX = sumX / pl.Length;
            double averageY = sumY / pl.Length;

            double devisationX = 0;
            double devisationY = 0;

            double devisationMul = 0;

            for (int i = 0; i < pl.Length; i++) {
                devisationX += (pl[i] - averageX)*(pl[i] - averageX);
                devisationY += (line[i] - averageY) * (line[i] - averageY);

                devisationMul += (pl[i] - averageX) * (line[i] - averageY);
            }

            // a and k are the least-squares slope and intercept of line = a × equity + k, the
            // slope being the co-deviation sum over the equity deviation sum.
            double a = devisationMul / devisationX;

            double k = averageY - a * averageX;

            // Despite its name, sse sums squared distances of the fitted values from the line's
            // mean, i.e. the explained sum of squares. That makes sse / devisationY the
            // coefficient of determination of the fit.
            double sse = 0;

            for (int i = 0; i < pl.Length; i++) {
                double predicted = a * pl[i] + k;

                sse += (predicted - averageY) * (predicted - averageY);
            }

            double result = sse / devisationY;

            // The two clamps keep the returned value within the column's 0..1 range.
            if(result < 0) {
                result = 0;
            }

            if(result > 1) {
                result = 1;
            }

            return round2(result);
        }

        /// <summary>
        /// Builds the reference line by interpolating from (0, first value) to (n, last value),
        /// where n is the array length rather than the last index, so the line stops one step short
        /// of the last value. Example with values 10, 20, 40: slope (40 - 10) / 3 = 10, giving 10,
        /// 20, 30. Null or empty input returns an empty array, which compute turns into 0.
        /// </summary>
        private double[] getLineValues(double[] trades) {
            if(trades == null || trades.Length == 0) {
                return new double[0];
            }

            double[] line = new double[trades.Length];

            double y1 = trades[0];
            double y2 = trades[trades.Length - 1];

            for (int i = 0; i < trades.Length; i++) {
                line[i] = getLineValue(i, 0, y1, trades.Length, y2);
            }
            
            return line;
        }
        /// <summary>
        /// Two-point linear interpolation between (x1, y1) and (x2, y2). The caller passes x1 = 0
        /// and x2 = the array length, which is at least 1 there, so the divisor is never zero.
        /// </summary>
        private static double getLineValue(double x, double x1, double y1, double x2, double y2) {
            return y1 + (y2 - y1) / (x2 - x1) * (x - x1);
        }

    }

    public class SharpeRatio : DatabankColumn {
	    public SharpeRatio() : base(L.t("Sharpe Ratio"), "Decimal2", ValueTypes.Maximize, 0, -1, 1) {
		    setTooltip(L.t("Sharpe Ratio (annualized)"));
		    setPLTypeRestrictions(PlTypes.Money);
		    setDirectionRestrictions(Directions.Both);
	    }

        /// <summary>
        /// Seconds in one day. The day grid below steps CloseTime values by this amount, so close
        /// times are handled as seconds.
        /// </summary>
        private readonly long DAY_DURATION = 86400L;

        /// <summary>
        /// Annualized Sharpe ratio of daily percent returns: mean over standard deviation of the
        /// weekday return series, times √252 (about 15.87). For example, a daily mean of 0.001 with
        /// deviation 0.01 gives 0.1 × 15.87 ≈ 1.59. SQUtils.safeDivide is used for the ratio, so a
        /// zero deviation does not reach a plain division.
        /// </summary>
        public override double compute(SQStats stats, StatsTypeCombination combination, OrdersList ordersList, SettingsMap settings, SQStats statsLong, SQStats statsShort) {
            List<double> tradingReturns = computeDailyReturn(ordersList);
            double avgReturn = StatFunctions.computeAverage(tradingReturns);
            double stddevReturn = StatFunctions.computeStdev(avgReturn, tradingReturns);

            double sharpeRatio = Math.Sqrt(252) * SQUtils.safeDivide(avgReturn, stddevReturn);

            return round2(sharpeRatio);
        }

        /// <summary>
        /// Builds one return slot per weekday between the first and last close. Each slot starts at
        /// minus the daily share of a 5% yearly rate (0.05 / 252 ≈ 0.000198), and each weekday
        /// order's PctPL is then added to the slot of its close day. An empty list returns null,
        /// not an empty list.
        /// </summary>
        private List<double> computeDailyReturn(OrdersList ordersList) {
            if (ordersList.size() == 0) {
                return null;
            }

            double dailyRiskFactor = 0.05/252;
            double plPercent = dailyRiskFactor;

            // min starts at Int64.MaxValue and max at -1, so the first order sets both.
            long min = Int64.MaxValue;
            long max = -1;

            for (int i = 0; i < ordersList.size(); i++) {
                Order order = ordersList.get(i);
                if (order.CloseTime < min) {
                    min = order.CloseTime;
                }

                if (order.CloseTime > max) {
                    max = order.CloseTime;
                }
            }

            min = SQTime.correctDayStart(min);

            // Day-of-week number of the first close day. Both the grid and the order mapping below
            // treat 6 and 7 as non-trading days.
            int startDay = SQTime.getDayOfWeek(min);

            List<double> tradingReturns = new List<double>();

            int daysToAdd = 1;

            long dayTime = min;

            do {
                // dayIndex is the weekday number of the current grid day, wrapped into the week:
                // startDay 5 and daysToAdd 4 give 8, reduced by one week to 1. Exactly 7 is not
                // reduced and fails the 7 test, 6 fails the 6 test, and a wrap to 0 fails both.
                // Only 1 to 5 add a slot.
                int dayIndex = daysToAdd + startDay - 1;
                if (dayIndex > 7) {
                    int weeks = dayIndex / 7;
                    dayIndex -= weeks * 7;
                }

                if (dayIndex % 6 != 0 && dayIndex % 7 != 0) {
                    // Each trading day starts with the negative daily rate, so a day with no
                    // closed trades contributes a small negative return.
                    tradingReturns.Add(-plPercent);
                }

                daysToAdd += 1;
                // Each step adds exactly one day in seconds, so the grid covers every day
                // from the first close through the last close.
                dayTime += DAY_DURATION;
            } while (dayTime <= max);


            // Second pass: maps each order's close day to its position in the weekday list built
            // above.
            for (int i = 0; i < ordersList.size(); i++) {
                Order order = ordersList.get(i);

                int orderDayInWeek = SQTime.getDayOfWeek(order.CloseTime);
                // Orders closing on day 6 or 7 have no slot and are skipped, so their PctPL is not
                // counted.
                if (orderDayInWeek == 6 || orderDayInWeek == 7) {
                    continue;
                }

                // Whole days from the first close day to this order's close day. Then 2 is
                // subtracted once when the offset passes startDay, and again for every whole 7
                // days of what remains, removing weekend days from the offset.
                daysToAdd = (int) ((SQTime.correctDayStart(order.CloseTime) - min) / DAY_DURATION);

                if (daysToAdd > startDay) {
                    daysToAdd -= 2;
                }

                int weeks2 = daysToAdd/7;

                int dayToInvert = weeks2;
                daysToAdd -= dayToInvert*2;

                // Offsets outside the list are dropped rather than failing, and several orders
                // closing on the same day add into the same slot.
                if (daysToAdd >= 0 && daysToAdd < tradingReturns.Count) {
                    double dailyReturn = tradingReturns[daysToAdd];
                    tradingReturns[daysToAdd] = dailyReturn + order.PctPL;
                }
            }

            return tradingReturns;
        }

    }

    public class SQN : DatabankColumn {
	    public SQN() : base(L.t("SQN"), "Decimal2", ValueTypes.Maximize, 0, 0, 20) {
		    setTooltip(L.t("Strategy Quality Number"));
		    setDependencies("AvgLoss");
		    setDependencies("NumberOfTrades");
		    setDependencies("AvgTradesPerMonth");
		    setDependencies("Expectancy");
		    setDependencies("StandardDev");

		    setPLTypeRestrictions(PlTypes.Money);
		    setDirectionRestrictions(Directions.Both);
	    }

        /// <summary>
        /// Converts each order's PL into an R multiple by dividing by |AvgLoss|; with AvgLoss 0 the
        /// divisor becomes 1, so raw PL is used. Up to 100 trades the SQN comes from the R
        /// multiples directly; above that it is Expectancy / StandardDev × 10 from stats. A
        /// separate chunked score, scaled to trades per year, is stored into stats as SQNScore, and
        /// the SQN itself is returned.
        /// </summary>
        public override double compute(SQStats stats, StatsTypeCombination combination, OrdersList ordersList, SettingsMap settings, SQStats statsLong, SQStats statsShort) {
            List<double> rResults = new List<double>(ordersList.size() + 10);
            double avgLoss = stats.getDouble("AvgLoss");
            if (avgLoss == 0) {
                avgLoss = 1;
            }

            avgLoss = Math.Abs(avgLoss);

            for(int i = 0; i < ordersList.size(); i++) {
                Order order = ordersList.get(i);
                rResults.Add(order.PL / avgLoss);
            }

            // The trade count comes from stats, while rResults holds one entry per order in
            // ordersList. The branch below is chosen by the stats count.
            int totalTrades = stats.getInt("NumberOfTrades");
            double avgTradesPerMonth = stats.getDouble("AvgTradesPerMonth");

            double sqn = 0;
            double sqnScore = 0;

            if(totalTrades > 0) {
                if (totalTrades <= 100) {
                    sqn = computeOriginalSQN(rResults);
                } else {
                    sqn = computeOriginalSQNAbove100Trades(stats, rResults);
                }
                // Average chunk SQN × trades per year / 100, e.g. 2.0 × (5 × 12) / 100 = 1.2.
                sqnScore = computeSQNScore(rResults) * (avgTradesPerMonth*12) / 100.00;
            }

            // Written even when there are no trades, as 0, so the SQNScore key is set on every
            // call.
            stats.set("SQNScore", round2(sqnScore));

            return round2(sqn);
        }

        /// <summary>
        /// Mean R over its standard deviation times √n: mean 0.5, deviation 2 and 16 trades give
        /// 0.25 × 4 = 1.0. Fewer than 3 values, or a deviation that correctStdDev turns into 0,
        /// give 0.
        /// </summary>
        private double computeOriginalSQN(List<double> rResults) {

            if(rResults.Count < 3) {
                return 0;
            }

            double average = StatFunctions.computeAverage(rResults);
            double standardDeviation = correctStdDev(StatFunctions.computeStdev(average, rResults));
            if(standardDeviation == 0) {
                return 0;
            }

            return average / standardDeviation * Math.Sqrt(rResults.Count);
        }

        /// <summary>
        /// For more than 100 trades the √n factor is fixed at √100 = 10, using the stored
        /// Expectancy and StandardDev; rResults is not read. safeDivide handles a zero deviation.
        /// </summary>
        private double computeOriginalSQNAbove100Trades(SQStats stats, List<double> rResults) {
            double expectancy = stats.getDouble("Expectancy");
            double standardDeviation = stats.getDouble("StandardDev");

            return SQUtils.safeDivide(expectancy, standardDeviation) * 10;
        }

        /// <summary>
        /// Splits the R list into consecutive chunks of 100 and computes an SQN per chunk. A
        /// shorter final chunk is weighted by its size over 100, and the weighted sum is divided by
        /// the number of chunks. With 250 values the chunks are 0–100, 100–200 and 200–250, with
        /// weights 1, 1 and 0.5, divided by 3. With exactly 200 the loop stops after two chunks,
        /// because indexTo reaches the count.
        /// </summary>
        private double computeSQNScore(List<double> orders) {
            double sqn100Avg = 0;
            int indexFrom = 0;
            int sqn100AvgChunkSize = 100;
            int sqn100Iterations = 0;

            int indexTo;

            do {
                indexTo = indexFrom + sqn100AvgChunkSize;

                if(indexTo > orders.Count) {
                    indexTo = orders.Count;
                }

                double localSQN = computeSQNOn100Orders(orders, indexFrom, indexTo);

                double weight = 1;
                if(indexTo - indexFrom < sqn100AvgChunkSize) {
                    weight = (indexTo - indexFrom) / (double) sqn100AvgChunkSize;
                }


                sqn100Avg += localSQN * weight;
                sqn100Iterations++;

                indexFrom += sqn100AvgChunkSize;

            } while(indexFrom <= orders.Count && indexTo != orders.Count);

            if(sqn100Iterations == 0) {
                return 0;
            }

            sqn100Avg /= sqn100Iterations;

            return sqn100Avg;
        }

        /// <summary>
        /// The third argument is the chunk's end index, not its length, so size - indexFrom is the
        /// number of values, and its square root scales the chunk's mean-over-deviation ratio. A
        /// zero mean, or a deviation that correctStdDev turns into 0, gives 0 for the chunk.
        /// </summary>
        private double computeSQNOn100Orders(List<double> orders, int indexFrom, int size) {
            double average = StatFunctions.computeAverage(orders, indexFrom, size);
            double standardDeviation = correctStdDev(StatFunctions.computeStdev(average, orders, indexFrom, size));

            if(average == 0 || standardDeviation == 0) {
                return 0;
            }

            return average / standardDeviation * Math.Sqrt(size - indexFrom);
        }

        /// <summary>
        /// Deviations below 0.000001 in absolute value count as zero, so nearly constant R values
        /// give 0 instead of a huge ratio.
        /// </summary>
        private double correctStdDev(double value) {
            if(Math.Abs(value) < 0.000001) {
                return 0;
            }

            return value;
        }
    }

    public class SQNScore : DatabankColumn {
	    public SQNScore() : base(L.t("SQN Score"), "Decimal2", ValueTypes.Maximize, 0, -1, 1) {
		    setTooltip(L.t("Strategy Quality Number Score"));
		    setDependencies("SQN");
	    }

        /// <summary>
        /// Reads the SQNScore key that SQN.compute writes into stats.
        /// </summary>
        public override double compute(SQStats stats, StatsTypeCombination combination, OrdersList ordersList, SettingsMap settings, SQStats statsLong, SQStats statsShort) {
            double score = stats.getDouble("SQNScore");

            return score;
        }

    }

    public class Stability : DatabankColumn {
	    public Stability() : base(L.t("Stability"), "Decimal2", ValueTypes.Maximize, 0, 0, 1) {
		    setTooltip(L.t("Stability - how straight and steep is the equity curve"));
		    setPLTypeRestrictions(PlTypes.Money);
		    setDirectionRestrictions(Directions.Both);
		    setDependencies("NetProfit");
	    }

        /// <summary>
        /// Squares the similarity between daily equity and the straight reference line, which drops
        /// its sign, then makes it negative when NetProfit is negative. A losing curve of the same
        /// shape thus ranks below a winning one. No orders gives 0.
        /// </summary>
        public override double compute(SQStats stats, StatsTypeCombination combination, OrdersList ordersList, SettingsMap settings, SQStats statsLong, SQStats statsShort) {
            if (ordersList == null || ordersList.isEmpty()) {
                return 0;
            }

            double[] pl = DailyEquityComputer.computeDailyEquity(ordersList, PlTypes.Money);

            double[] line = getLineValues(pl);

            if(line == null || line.Length == 0) {
                return 0;
            }

            double correlation = CorrelationComputer.calculateSimilarity(pl, line);


            correlation = Math.Pow(correlation, 2);

            if(stats.getDouble("NetProfit") < 0) {
                correlation *= -1;
            }

            return round2(correlation);
        }

        /// <summary>
        /// Same reference line as in RSquared: from (0, first) to (n, last) with n the array
        /// length, so 10, 20, 40 give 10, 20, 30.
        /// </summary>
        private double[] getLineValues(double[] trades) {
            if(trades == null || trades.Length == 0) {
                return new double[0];
            }

            double[] line = new double[trades.Length];

            double y1 = trades[0];
            double y2 = trades[trades.Length - 1];

            for (int i = 0; i < trades.Length; i++) {
                line[i] = getLineValue(i, 0, y1, trades.Length, y2);
            }

            return line;
        }

        /// <summary>
        /// Two-point linear interpolation between (x1, y1) and (x2, y2).
        /// </summary>
        private static double getLineValue(double x, double x1, double y1, double x2, double y2) {
            return y1 + (y2 - y1) / (x2 - x1) * (x - x1);
        }

    }

    public class StabilitySQ3 : DatabankColumn {
	    public StabilitySQ3() : base(L.t("Stability SQ3"), "Decimal2", ValueTypes.Maximize, 0, 0, 1) {
		    setTooltip(L.t("Stability - how straight and steep is the equity curve (SQ3 version)"));
		    setPLTypeRestrictions(PlTypes.Money);
		    setDirectionRestrictions(Directions.Both);
	    }


        /// <summary>
        /// Combines two measures, averaged over three: the correlation between trade index and
        /// cumulative equity, and a closeness score counted twice, which measures how near equity
        /// stays to a reference line. Results outside the open range 0..1 become 0.01, and fewer
        /// than 100 trades scale the result by 2n / (n + 100). An empty list gives 0.
        /// </summary>
        public override double compute(SQStats stats, StatsTypeCombination combination, OrdersList ordersList, SettingsMap settings, SQStats statsLong, SQStats statsShort) {

            if(ordersList.size() == 0) {
                return 0;
            }

            double drawdown = 0;
            int totalTrades = ordersList.size();

            double orderSum = 0;

            double endpr = 0;

            double pl1 = 0;

            // avgPeriods is 6 but at most half the trade count, e.g. 8 trades give 4.
            int avgPeriods = 6;

            if (avgPeriods > totalTrades / 2)
                avgPeriods = totalTrades / 2;

            // First pass: equity is summed over the whole list, and the cumulative equity after
            // each of the last avgPeriods trades is added to pl1.
            for (int i = 0; i < totalTrades; i++) {
                Order order = ordersList.get(i);
                orderSum += getPLByStatsType(order, combination);

                if(i > ordersList.size() - 1 -avgPeriods) {
                    pl1 += orderSum;
                }
            }

            // avg is the mean equity over the final avgPeriods trades. endpr spreads it evenly per
            // trade, giving the slope of a reference line from 0 to avg.
            double avg = pl1/avgPeriods;

            endpr = avg/totalTrades;

            // X spacing of 1000 / n, so trade indexes span about 0 to 1000 for any count; 50
            // trades give steps of 20 up to 980.
            double eval = 10000.0/(ordersList.size()*10.0);

            // Deviations from the reference line are measured in units of 10% of avg.
            double avg2 = avg*0.1f;

            double sumX = 0;

            double sumY = 0;
            double sumXY = 0;

            double sumX2 = 0;
            double sumY2 = 0;

            double n = 0;

            orderSum = 0;

            // Second pass: rebuilds cumulative equity (orderSum was reset above) and gathers the
            // sums for a correlation between the scaled index y and equity.
            for (int i = 0; i < ordersList.size(); i++) {
                Order order = ordersList.get(i);

                orderSum += getPLByStatsType(order, combination);

                double y = i * eval;

                sumXY += orderSum * y;
                sumY += orderSum; // sum of pl
                sumY2 += orderSum * orderSum; // sum of pl2

                sumX += y;
                sumX2 += y*y;

                n += 1;

                double perC = i * endpr;
                // Adds how far equity is from the reference line value i × endpr, in units of
                // avg2; equity 120 against a line value 100 with avg2 = 40 adds 0.5.
                drawdown += Math.Abs(orderSum-perC)/avg2;
            }

            double num, denSum, denSum2;

            if (n > 0) {
                // Single-pass forms: num is the co-deviation sum, denSum the equity deviation sum
                // and denSum2 the index deviation sum. A flat equity or a single trade makes one
                // of these zero, and the method then returns 0 below.
                num = sumXY - sumY * sumX/ n;
                denSum = sumY2 - sumY*sumY/n;
                denSum2 = sumX2 - sumX*sumX/n;
            } else {
                num = 0;
                denSum = 0;
                denSum2 = 0;
            }

            if(denSum == 0 || denSum2 == 0 || n == 0) {
                return 0;
            }

            double sumNum = Math.Sqrt(denSum * denSum2);
            // korel is the Pearson correlation of index and equity, in -1..1.
            double korel = (num / sumNum);

            double recov = Math.Abs(drawdown/n);

            // Maps the mean deviation per trade into (0, 1]: 0 gives 1, 5 gives 0.5, and larger
            // deviations approach 0.
            recov = 5/(5 + recov);

            // Example: korel 0.9 and recov 0.8 give (0.9 + 1.6) / 3 ≈ 0.83.
            double sqResult = (korel + 2 * recov)/3;

            if (sqResult <= 0 || sqResult >= 1)
                sqResult = 0.01;

            // tradesCorrection is n / (n + 100), so the factor 2n / (n + 100) would reach 1 at 100
            // trades. 50 trades give 2/3, turning 0.83 into about 0.56.
            if(n > 0 && n < 100) {
                double tradesCorrection = 1 - (100/(n+100));

                sqResult *= (tradesCorrection * 2);
            }

            return round2(sqResult);
        }

    }

    public class Stagnation : DatabankColumn {
	    public Stagnation() : base(L.t("Stagnation"), "Integer", ValueTypes.Minimize, 0, 0, 10000) {
		    setTooltip(L.t("Stagnation in Days"));
		    setDependentOnTradingPeriod(true);
	    }

        /// <summary>
        /// Finds the longest stretch in which the running balance makes no new high, in calendar
        /// days. The end of each stretch can be cut at out-of-sample range edges by
        /// correctStagnationEndTime. The method writes StagnationFrom, StagnationTo and the
        /// percentage StagnationPct into stats and returns the day count.
        /// </summary>
        public override double compute(SQStats stats, StatsTypeCombination combination, OrdersList ordersList, SettingsMap settings, SQStats statsLong, SQStats statsShort) {
            // one whole-chart stagnation (from/to)
            Order stagnationOrderFrom = null;
            Order stagnationOrderTo = null;

            Order stagnationOrderFromFallback = null;
            Order stagnationOrderToFallback = null;

            long longestStagnation = 0;
            long localStagnation = 0;

            double balance = 0;
            double localMaximum = 0;

            // prevOrder marks the close of the last new high. It starts at the first order, so a
            // stagnation from the start is measured from that order's close.
            Order prevOrder = ordersList.size() > 0 ? ordersList.get(0) : null;

            bool stagnationPossible = false;

            // May be null, in which case correctStagnationEndTime returns end times unchanged.
            OutOfSample oosPeriods = (OutOfSample) settings.get("ChartOOS");

            int totalTradingDays;

            int ordersCount = ordersList.size();

            for (int i = 0; i < ordersCount; i++) {
                Order order = ordersList.get(i);
                double pl = getPLByStatsType(order, combination);

                    balance += pl;

                // While a stagnation is running, the end time is this order's close clipped by the
                // OOS ranges. A value that differs from CloseTime means a range edge cut the
                // stagnation.
                long correctedStagnationTime = (stagnationPossible && prevOrder != null) ? correctStagnationEndTime(prevOrder.CloseTime, order.CloseTime, oosPeriods, combination.getSampleType()) : order.CloseTime;

                // A stagnation ends on a new high or on a range cut. Its raw length is the
                // corrected end minus the last high's close, and only the longest is kept, with
                // its two orders. When only the cut fires, localMaximum is still set to the
                // current balance, so later highs are judged against that level.
                if (balance > localMaximum || correctedStagnationTime != order.CloseTime) {
                    if (stagnationPossible && prevOrder != null) {
                        localStagnation = correctedStagnationTime - prevOrder.CloseTime;
                        if (localStagnation > longestStagnation) {
                            stagnationOrderFrom = prevOrder;
                            stagnationOrderTo = order;
                            longestStagnation = localStagnation;
                        }
                    }

                        prevOrder = order;
                        localMaximum = balance;
                        stagnationPossible = false;
                } else {
                    // No new high and no cut: the stagnation from prevOrder continues.
                    stagnationPossible = true;
                }
                // After the loop this is the last order, used for the trading-day span and the
                // trailing stagnation.
                stagnationOrderToFallback = order;
            }

            if (ordersList.isEmpty()) {
                totalTradingDays = 0;
            } else {
                // Days from the first order's open to the last order's close; this is the divisor
                // for StagnationPct.
                totalTradingDays = SQTime.getDaysBetween(ordersList.get(0).OpenTime, stagnationOrderToFallback.CloseTime);
            }

            long stagnationDateFrom = 0;
            long stagnationDateTo = 0;

            // A stagnation still running after the last order is measured up to the last close,
            // corrected the same way, and can replace the longest one.
            if (stagnationPossible && stagnationOrderToFallback != null && prevOrder != null) {
                long stagnationFrom = prevOrder.CloseTime;
                localStagnation = correctStagnationEndTime(stagnationFrom, stagnationOrderToFallback.CloseTime, oosPeriods, combination.getSampleType()) - stagnationFrom;

                if (localStagnation > longestStagnation) {
                    stagnationOrderFrom = prevOrder;
                    stagnationOrderTo = stagnationOrderToFallback;
                    longestStagnation = localStagnation;
                }
            }

            // fallback on fail
            if (stagnationOrderFrom == null) {
                stagnationOrderFrom = stagnationOrderFromFallback;
            }

            if (stagnationOrderTo == null) {
                stagnationOrderTo = stagnationOrderToFallback;
            }

            // If no stagnation was ever recorded, stagnationOrderFrom stays null while the end
            // falls back to the last order. dateFrom then stays 0, and the result below is 0.
            if (stagnationOrderFrom != null) {
                stagnationDateFrom = stagnationOrderFrom.CloseTime;
            }
            if (stagnationOrderTo != null) {
                stagnationDateTo = correctStagnationEndTime(stagnationDateFrom, stagnationOrderTo.CloseTime, oosPeriods, combination.getSampleType());
            } else {
                stagnationDateTo = 0;
            }

            if (stagnationDateFrom != 0 && stagnationDateTo != 0) {
                // The final length is recomputed in days between the stored dates; the raw time
                // difference only chose which stagnation wins.
                longestStagnation = SQTime.getDaysBetween(stagnationDateFrom, stagnationDateTo);
            } else {
                longestStagnation = 0;
            }

            stats.set("StagnationFrom", stagnationDateFrom);
            stats.set("StagnationTo", stagnationDateTo);

            // Share of trading days, e.g. a 90-day stagnation over 360 trading days gives 25.
            // safeDivide covers zero trading days.
            double stagnationPercentOfTime = SQUtils.safeDivide(longestStagnation, totalTradingDays) * 100;

            stats.set("StagnationPct", round2(stagnationPercentOfTime));

            return (int) longestStagnation;
        }

        // semantics:
        // - sample type TEST will exclude OOS sections from beginning to exclude (start time is in OOS range) or cut to OOS range start (end time is in range only)
        // - sample type FORWARD will exclude non-OOS sections from beginning or cut to OOS range end
        private long correctStagnationEndTime(long startTime, long endTime, OutOfSample oosPeriods, sbyte sampleType) {
            // Ranges are scanned in list order and the first matching branch decides; with no
            // ranges the end time is returned unchanged. In-sample example with a range from 100
            // to 200: a stagnation from 50 to 150 ends at 100, while one from 50 to 90 is kept.
            if (oosPeriods == null) {
                return endTime;
            }

            List<OOSRange> ranges = oosPeriods.getRanges();

            for (int i = 0; i < ranges.Count; i++) {
                OOSRange range = ranges[i];

                // The in-sample type keeps a stagnation inside the in-sample part: if it starts
                // before this range ends and reaches into it, it is cut at the range start.
                if (sampleType == SampleTypes.InSample && startTime < range.dateTo) {
                    if (endTime <= range.dateFrom) {
                        break; // no correction needed
                    } else {
                        endTime = range.dateFrom;
                        break;
                    }
                } else if (sampleType == SampleTypes.OutOfSample && startTime >= range.dateFrom && startTime <= range.dateTo) {
                    if (endTime <= range.dateTo) {
                        break; // no correction needed
                    } else {
                        endTime = range.dateTo;
                        break;
                    }
                } else if (sampleType == SampleTypes.OutOfSample && startTime < range.dateFrom && i > 0) {
                    endTime = ranges[i - 1].dateTo;
                    break;
                }

            }

            return endTime;
        }
    }

    public class StagnationPct : DatabankColumn {
	    public StagnationPct() : base(L.t("% Stagnation"), "Decimal2Pct", ValueTypes.Minimize, 0, 0, 100) {
		    setTooltip(L.t("Stagnation in % from total days"));
		    setDependencies("Stagnation");
	    }

        public override double compute(SQStats stats, StatsTypeCombination combination, OrdersList ordersList, SettingsMap settings, SQStats statsLong, SQStats statsShort) {
            // Reads the StagnationPct key that Stagnation.compute writes into stats.
            return stats.getDouble("StagnationPct");
        }

    }

    public class StandardDev : DatabankColumn {
	    public StandardDev() : base("StandardDev", "Decimal2", ValueTypes.Maximize, 0, -1, 1) {
		    setTooltip(L.t("Standard Deviation of Trades"));
		    setDependencies("AvgTrade");
	    }

        /// <summary>
        /// Population standard deviation of trade PL around the stored AvgTrade: squared
        /// differences are averaged over n, not n - 1. PLs 10 and 30 with mean 20 give √((100 +
        /// 100) / 2) = 10.
        /// </summary>
        public override double compute(SQStats stats, StatsTypeCombination combination, OrdersList ordersList, SettingsMap settings, SQStats statsLong, SQStats statsShort) {
            double mean = stats.getDouble("AvgTrade");
            double stdDev = computeStdev(mean, ordersList, combination);
            return round2(stdDev);
        }

        /// <summary>
        /// The mean is taken as given rather than recomputed from these orders, and an empty list
        /// returns 0 before the division by the count.
        /// </summary>
        public double computeStdev(double mean, OrdersList ordersList, StatsTypeCombination combination) {
            if (ordersList.size() <= 0) {
                return 0;
            }

            double result = 0;
            double pl;
            int fromIndex = 0;
            int toIndex = ordersList.size();

            for (int i = fromIndex; i < toIndex; i++) {
                Order order = ordersList.get(i);
                pl = getPLByStatsType(order, combination);

                result += Math.Pow(1 * pl - mean, 2);
            }

            return Math.Sqrt(result / (toIndex - fromIndex));
        }

    }

    public class Symbol : DatabankColumn {
	    public Symbol() : base("Symbol", "Text", ValueTypes.Minimize, 0, 0, 10000) {
		    setTooltip(L.t("Symbol on which the test was made"));
		    setWidth(150);
		    printsSpecialValue(true);
	    }

        /// <summary>
        /// A symbol stored on the sub-result for resultKey takes precedence; otherwise the group's
        /// special values are read, with NOT_AVAILABLE passed as the second argument. direction,
        /// plType and sampleType are not used.
        /// </summary>
        public override string getValue(ResultsGroup results, string resultKey, sbyte direction, sbyte plType, sbyte sampleType) {
            if (results.subResult(resultKey).containsKey(SpecialValues.Symbol)) {
                return results.subResult(resultKey).getString(SpecialValues.Symbol);
            }

            return results.getspecialValues().getString(SpecialValues.Symbol, NOT_AVAILABLE);
        }

    }

    public class Symmetry : DatabankColumn {
	    public Symmetry() : base(L.t("Symmetry"), "Decimal2Pct", ValueTypes.Maximize, 0, 0, 100) {
		    setTooltip(L.t("How symmetrical is profit between Long and Short side?"));
		    setDependencies("NetProfit");
		    setDirectionRestrictions(Directions.Both);
	    }

        /// <summary>
        /// Only a both-directions combination with long and short stats present is compared; any
        /// other case returns 0.
        /// </summary>
        public override double compute(SQStats stats, StatsTypeCombination combination, OrdersList ordersList, SettingsMap settings, SQStats statsLong, SQStats statsShort) {

            if (combination.getDirection() == Directions.Both && statsLong != null && statsShort != null) {
                double longPL = statsLong.getDouble("NetProfit");
                double shortPL = statsShort.getDouble("NetProfit");

                double symmetry = computeSymmetry(longPL, shortPL);

                return round2(symmetry);
            }

            return 0;
        }

        /// <summary>
        /// When both sides have the same sign, returns the smaller absolute net profit as a
        /// percentage of the larger: 600 and 800 give 600 / 8 = 75, and -200 and -400 give 50.
        /// Opposite signs or a zero side give 0, and equal values return 100 before the ratio.
        /// </summary>
        private double computeSymmetry(double longPL, double shortPL) {
            if(longPL == 0 || shortPL == 0) {
                return 0;
            }

            if(longPL == shortPL) {
                return 100;
            }

            double max = 0;

            if( (longPL < 0 && shortPL < 0) || (longPL > 0 && shortPL > 0)) {
                max = Math.Max(Math.Abs(longPL), Math.Abs(shortPL));
                return Math.Min(Math.Abs(longPL), Math.Abs(shortPL)) / (max / 100);
            }

            return 0;
        }

    }

    public class TimeFrame : DatabankColumn {
	    public TimeFrame() : base(L.t("TimeFrame"), "Text", ValueTypes.Maximize, 0, 0, 100) {
		    setTooltip(L.t("Timeframe on which the test was made"));
		    setWidth(100);
		    printsSpecialValue(true);
	    }

	    /// <summary>
	    /// Same lookup order as Symbol: the sub-result's timeframe first, then the group's special
	    /// values.
	    /// </summary>
	    public override string getValue(ResultsGroup results, string resultKey, sbyte direction, sbyte plType, sbyte sampleType) {
		    if (results.subResult(resultKey).containsKey(SpecialValues.Timeframe)) {
			    return results.subResult(resultKey).getString(SpecialValues.Timeframe);
		    }

		    return results.getspecialValues().getString(SpecialValues.Timeframe, NOT_AVAILABLE);

	    }
    }

    public class TotalTradingDays : DatabankColumn {
	    public TotalTradingDays() : base(L.t("Total Trading Days"), "Integer", ValueTypes.Minimize, 0, 10, 1000) {
		    setPLTypeRestrictions(PlTypes.Money);
	    }

        /// <summary>
        /// Counts calendar days, and separately months and years, during which at least one trade
        /// was open, and stores the month and year counts into stats. Preset values for all three
        /// keys in settings skip the scan. An empty list or a span flagged as bad dates gives 1 for
        /// all three.
        /// </summary>
        public override double compute(SQStats stats, StatsTypeCombination combination, OrdersList ordersList, SettingsMap settings, SQStats statsLong, SQStats statsShort) {
            if (settings.containsKey("TotalTradingDays") && settings.containsKey("TotalTradingMonths") && settings.containsKey("TotalTradingYears")) {

                stats.set("TotalTradingMonths", settings.getDouble("TotalTradingMonths"));
                stats.set("TotalTradingYears", settings.getDouble("TotalTradingYears"));

                return settings.getDouble(settings.get("TotalTradingDays"), 0);
            }

            TempData tempData = new TempData(ordersList);
            if (ordersList.isEmpty() || tempData.badDatesRecognized) {
                stats.set("TotalTradingMonths", 1);
                stats.set("TotalTradingYears", 1);
                return 1;
            }

            for (int i = 0; i < ordersList.size(); i++) {
                Order order = ordersList.get(i);
                long orderOpenTime = order.OpenTime;
                long orderCloseTime = order.CloseTime;

                // Offsets are measured from the earliest open. Months are taken as 30-day blocks
                // and years as 365-day blocks of that offset, so day 61 falls in month index 2 and
                // year index 0.
                int openDayIndex = SQTime.getDaysBetween(tempData.startingDay, orderOpenTime);
                int openMonthIndex = openDayIndex / 30;
                int openYearIndex = openDayIndex / 365;

                int closeDayIndex = SQTime.getDaysBetween(tempData.startingDay, orderCloseTime);
                int closeMonthIndex = closeDayIndex / 30;
                int closeYearIndex = closeDayIndex / 365;

                // Indexes past the end of an array are clamped to its last slot, so marking never
                // writes outside the arrays.
                if (openDayIndex >= tempData.daysInTradeArray.Length) {
                    openDayIndex = tempData.daysInTradeArray.Length - 1;
                }

                if (closeDayIndex >= tempData.daysInTradeArray.Length) {
                    closeDayIndex = tempData.daysInTradeArray.Length - 1;
                }

                if (openMonthIndex >= tempData.monthsInTradeArray.Length) {
                    openMonthIndex = tempData.monthsInTradeArray.Length - 1;
                }

                if (closeMonthIndex >= tempData.monthsInTradeArray.Length) {
                    closeMonthIndex = tempData.monthsInTradeArray.Length - 1;
                }

                if (openYearIndex >= tempData.yearsInTradeArray.Length) {
                    openYearIndex = tempData.yearsInTradeArray.Length - 1;
                }

                if (closeYearIndex >= tempData.yearsInTradeArray.Length) {
                    closeYearIndex = tempData.yearsInTradeArray.Length - 1;
                }

                // Marks every slot from open to close, so an order open from day 29 to day 61
                // marks 33 days, month indexes 0 to 2 and year index 0. Overlapping orders mark
                // the same slots, so each day is counted once.
                for (int j = openDayIndex; j <= closeDayIndex; j++) {
                    tempData.daysInTradeArray[j] = true;
                }

                for (int j = openMonthIndex; j <= closeMonthIndex; j++) {
                    tempData.monthsInTradeArray[j] = true;
                }

                for (int j = openYearIndex; j <= closeYearIndex; j++) {
                    tempData.yearsInTradeArray[j] = true;
                }
            }

            stats.set("TotalTradingMonths", getCount(tempData.monthsInTradeArray));
            stats.set("TotalTradingYears", getCount(tempData.yearsInTradeArray));

            return getCount(tempData.daysInTradeArray);
        }

        /// <summary>
        /// Number of true entries, i.e. marked days, months or years.
        /// </summary>
        private int getCount(bool[] array) {
            int count = 0;
            for (int i = 0; i < array.Length; i++) {
                if (array[i]) {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// Holds the per-day, per-month and per-year flags and the earliest open time that all
        /// offsets are measured from. The arrays remain null for an empty list, which compute
        /// checks before using them.
        /// </summary>
        class TempData {
            public bool[] daysInTradeArray;
            public bool[] monthsInTradeArray;
            public bool[] yearsInTradeArray;

            public long startingDay;

            public bool badDatesRecognized = false;

            public TempData(OrdersList ordersList) {
                if (!ordersList.isEmpty()) {
                    // -1 marks a bound that is not set yet, so the first order initializes both.
                    long min = -1;
                    long max = -1;

                    for (int i = 0; i < ordersList.size(); i++) {
                        Order order = ordersList.get(i);

                        if (max == -1 || order.CloseTime > max) {
                            max = order.CloseTime;
                        }

                        if (min == -1 || order.OpenTime < min) {
                            min = order.OpenTime;
                        }
                    }

                    // Spans are inclusive at both ends, hence + 1. More than 40000 days, about 109
                    // years, is flagged as bad dates.
                    int daysCount = SQTime.getDaysBetween(min, max) + 1;
                    int monthsCount = SQTime.getMonthsBetween(min, max) + 1;
                    int yearsCount = SQTime.getYearsBetween(min, max) + 1;

                    if (daysCount > 40000) {
                        badDatesRecognized = true;
                    }

                    daysInTradeArray = new bool[daysCount];
                    monthsInTradeArray = new bool[monthsCount];
                    yearsInTradeArray = new bool[yearsCount];


                    for (int i = 0; i < daysInTradeArray.Length; i++) {
                        daysInTradeArray[i] = false;
                    }

                    for (int i = 0; i < monthsInTradeArray.Length; i++) {
                        monthsInTradeArray[i] = false;
                    }

                    for (int i = 0; i < yearsInTradeArray.Length; i++) {
                        yearsInTradeArray[i] = false;
                    }

                    startingDay = min;
                }
            }
        }
    }

    public class TotalTradingMonths : DatabankColumn {
	    public TotalTradingMonths() : base(L.t("Total Trading Months"), "Integer", ValueTypes.Minimize, 0, 10, 1000) {
		    setDependencies("TotalTradingDays");
	    }

        public override double compute(SQStats stats, StatsTypeCombination combination, OrdersList ordersList, SettingsMap settings, SQStats statsLong, SQStats statsShort) {
            // Reads the TotalTradingMonths key that TotalTradingDays.compute writes into stats.
            return stats.getDouble("TotalTradingMonths");
        }

    }

    public class TotalTradingYears : DatabankColumn {
	    public TotalTradingYears() : base(L.t("Total Trading Years"), "Integer", ValueTypes.Minimize, 0, 10, 1000) {
		    setDependencies("TotalTradingDays");
	    }

        public override double compute(SQStats stats, StatsTypeCombination combination, OrdersList ordersList, SettingsMap settings, SQStats statsLong, SQStats statsShort) {
            // Reads the TotalTradingYears key that TotalTradingDays.compute writes into stats.
            return stats.getDouble("TotalTradingYears");
        }

    }

    public class TradesSymmetry : DatabankColumn {
	    public TradesSymmetry() : base(L.t("Trades Symmetry"), "Decimal2Pct", ValueTypes.Maximize, 0, 0, 100) {
		    setTooltip(L.t("How symmetrical is number oftrades between Long and Short side?"));
		    setDependencies("NumberOfTrades");
		    setDirectionRestrictions(Directions.Both);
	    }

        public override double compute(SQStats stats, StatsTypeCombination combination, OrdersList ordersList, SettingsMap settings, SQStats statsLong, SQStats statsShort) {

            // Only a both-directions combination with long and short stats present is compared;
            // any other case returns 0.
            if (combination.getDirection() == Directions.Both && statsLong != null && statsShort != null) {
                double longTrades = statsLong.getDouble("NumberOfTrades");
                double shortTrades = statsShort.getDouble("NumberOfTrades");

                double symmetry = computeSymmetry(longTrades, shortTrades);

                return round2(symmetry);
            }

            return 0;
        }

        /// <summary>
        /// Smaller trade count as a percentage of the larger, e.g. 30 long and 40 short trades give
        /// 30 / (40 / 100) = 75. A side with no trades gives 0.
        /// </summary>
        private double computeSymmetry(double longTrades, double shortTrades) {
            if(longTrades == 0 || shortTrades == 0) {
                return 0;
            }

            if(longTrades == shortTrades) {
                return 100;
            }

            double max = Math.Max(longTrades, shortTrades);


            return Math.Min(longTrades, shortTrades) / (max / 100);
        }

    }

    public class WinLossRatio : DatabankColumn {
	    public WinLossRatio() : base("Win/Loss ratio", "Decimal2", ValueTypes.Maximize, 0, -5, 5) {
		    setDependencies("NumberOfProfits");
		    setDependencies("NumberOfLosses");
	    }

        /// <summary>
        /// Winning trades per losing trade, e.g. 30 wins and 20 losses give 1.5; safeDivide handles
        /// zero losses.
        /// </summary>
        public override double compute(SQStats stats, StatsTypeCombination combination, OrdersList ordersList, SettingsMap settings, SQStats statsLong, SQStats statsShort) {
            double winnings = stats.getDouble("NumberOfProfits");
            int looses = stats.getInt("NumberOfLosses");

            return SQUtils.round2(SQUtils.safeDivide(winnings, looses));
        }
    }

    public class WinningPct : DatabankColumn {
	    public WinningPct() : base(L.t("Winning Percent"), "Decimal2Pct", ValueTypes.Maximize, 0, -5, 5) {
		    setDependencies("NumberOfProfits");
		    setDependencies("NumberOfLosses");
	    }

        /// <summary>
        /// Winning trades as a percentage of winning plus losing trades, e.g. 30 and 20 give 60.
        /// </summary>
        public override double compute(SQStats stats, StatsTypeCombination combination, OrdersList ordersList, SettingsMap settings, SQStats statsLong, SQStats statsShort) {
            double winnings = stats.getDouble("NumberOfProfits");
            int looses = stats.getInt("NumberOfLosses");

            return SQUtils.round2(SQUtils.safeDivide(winnings, winnings + looses) * 100);
        }

    }

    public class WorstYearProfit : DatabankColumn {
	    public WorstYearProfit() : base(L.t("Worst Year Profit"), "Decimal2PL", ValueTypes.Minimize, 0, -10000, 10000) {
		    setWidth(100);
	    }

        /// <summary>
        /// Sums PL per calendar year of close time and returns the smallest yearly sum, skipping
        /// balance orders and zero-PL orders. Sums are grouped by consecutive runs of the same
        /// year, so a year that reappears after another year starts a new sum. A year totaling 500
        /// followed by one totaling -200 gives -200. An empty list leaves yearPL at 0 and returns
        /// 0.
        /// </summary>
        public override double compute(SQStats stats, StatsTypeCombination combination, OrdersList ordersList, SettingsMap settings, SQStats statsLong, SQStats statsShort) {

            int closeYear;

            int year = -1;

            double yearPL = 0;
            double minimalProfit = double.MaxValue;

            for(int i = 0; i < ordersList.size(); i++) {
                Order order = ordersList.get(i);

                if (order.isBalanceOrder())
                    continue;

                double pl = getPLByStatsType(order, combination);

                if(pl == 0) {
                    continue;
                }

                closeYear = SQTime.getYear(order.CloseTime);

                // On a year change, the finished year's sum is compared, skipping the -1
                // placeholder before the first year. The new year's sum then starts with this
                // order's PL.
                if(closeYear != year) {
                    // new year
                    if(minimalProfit > yearPL && year != -1) {
                        minimalProfit = yearPL;
                    }
                    year = closeYear;
                    yearPL = pl;
                } else {
                    yearPL += pl;
                }
            }

            // The last year is never closed by a year change, so it is compared here.
            if(minimalProfit > yearPL) {
                minimalProfit = yearPL;
            }

            return round2(minimalProfit);
        }

    }

}
