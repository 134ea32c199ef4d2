/*
 * Builds equity-curve datasets for charts, with one point per trade or one per calendar day. Each
 * order adds its PL, swap and commission, each rounded to 2 decimals, to a running total. The
 * daily builders turn closing trades into a list of (day, equity) pairs and walk the days from
 * start to end, carrying the last value forward. The portfolio builders return one dataset for the
 * portfolio and one for each part result, with each part named by its key. Colors come from a
 * fixed palette by index, and from seeded random values once the palette runs out.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuantAnalyzer.Stats
{
    class EquityChartUtils
    {

        /// <summary>
        /// getColor uses this palette for indexes below its length and falls back to randomColor
        /// for higher ones.
        /// </summary>
        static readonly String[] colors = new String[] { @"#3366CC", "#980048", "#ff9062", "#007a38", "#a89f00", "#64ff88", "#ffdd6f", "#4400ae", "#415fff", "#ff4969", "#ff30ba", "#63ffba", "#884ffe", "#6d0055", "#d8a200", "#eb5200", "#56ee38", "#fff872", "#df6697", "#0243e8", "#5a7008", "#00318b", "#d7ff5b", "#dd87d7", "#d800c4", "#b3b700", "#01ba6b", "#9120d6", "#899936", "#cf0040", "#cd9eff", "#b763ff", "#00e39c", "#e6ff86", "#4f0659", "#7e9e00", "#6ed000", "#01cfa3", "#ffa84d", "#c90023", "#6a2978", "#9ae691", "#868500", "#0032ab", "#398f00", "#dac05e", "#322fd5", "#971d00", "#ff615b", "#ffdd3d", "#4c0084", "#fb73ff", "#9c4d00", "#756dc6", "#980077", "#ff487b", "#aeffa4", "#005cd2", "#ff7b36", "#02c93f", "#92c000", "#b584ff" };

        public static MainChartDataset generateDataset(OrdersList orders, String xAxisType, double initial_capital)
        {
            // A "time" axis gives one point per calendar day; any other value gives one point per
            // trade. Both paths plot cumulative PL starting from zero.
            if (xAxisType.Equals("time"))
            {
                // range[0] and range[1] are the first and last chart times; both are 0 when there
                // are no orders.
                long[] range = dateRange(orders);
                return generateDailyDataset(orders, range[0], range[1]);
            }
            else
            {
                return generateTradeDataset(orders);
            }
           
        }

        /// <summary>
        /// The first point sits at x=0 and holds initial_capital, followed by one point per order
        /// at x=1..n; the capacity of n+1 fits exactly.
        /// </summary>
        public static MainChartDataset generateTradeDataset(OrdersList orders, double initial_capital)
        {
            MainChartDataset chartDataset = new MainChartDataset(orders.size() + 1);

            double equity = initial_capital;
            chartDataset.addValue(0, initial_capital);
            for (int i = 1; i < orders.size() + 1; i++)
            {
                // Each part is rounded to cents before the sum, which is rounded again. Example:
                // PL 10.004, swap -0.006 and commission -1.5 give 10.00 - 0.01 - 1.50 = 8.49.
                equity += (Math.Round(Math.Round(orders.get(i - 1).PL, 2) + Math.Round(orders.get(i - 1).CommSwap, 2) + Math.Round(orders.get(i - 1).Commision, 2), 2));
                chartDataset.addValue(Convert.ToInt64(i), equity);
            }
            return chartDataset;
        }

        public static MainChartDataset generateTradeDataset(OrdersList orders)
        {
            if (orders.isEmpty())
            {
                // With no orders the dataset has length 0 and no points.
                return new MainChartDataset(0);
            }
            // A single order becomes a flat two-point line at x=0 and x=1, both at its rounded PL,
            // so the chart gets a segment rather than a lone point.
            if (orders.size() < 2)
            {
                MainChartDataset chartDataset = new MainChartDataset(orders.size() + 1);

                double pl = (Math.Round(Math.Round(orders.get(0).PL, 2) + Math.Round(orders.get(0).CommSwap, 2) + Math.Round(orders.get(0).Commision, 2), 2));
                chartDataset.addValue(0, pl);
                chartDataset.addValue(1, pl);

                return chartDataset;
            }
            // With two or more orders there is one point per order, at x equal to the order index,
            // holding cumulative PL from zero. Unlike the capital overload, no leading start point
            // is added.
            MainChartDataset chartDataset1 = new MainChartDataset(orders.size());

            double equity = 0;
            for (int i = 0; i < orders.size(); i++)
            {
                equity += (Math.Round(Math.Round(orders.get(i).PL, 2) + Math.Round(orders.get(i).CommSwap, 2) + Math.Round(orders.get(i).Commision, 2), 2));
                chartDataset1.addValue(Convert.ToInt64(i), equity);
            }
            return chartDataset1;
        }

        private static MainChartDataset generateDailyDataset(OrdersList orders, long timeFrom, long timeTo, double initial_capital)
        {
            // Capacity comes from getDaysBetween, and the loop below writes at most one point per
            // day.
            MainChartDataset chartDataset = new MainChartDataset(getDaysBetween(timeFrom, timeTo));

            double equity = initial_capital;

            if (orders.isEmpty())
            {
                return chartDataset;
            }

            List<Tuple<long, double>> transactions = new List<Tuple<long, double>>();
            // The day of timeFrom is seeded with initial_capital, so the first day always has a
            // value that later days can carry forward.
            transactions.Add(new Tuple<long, double>(SQTime.getDateInSeconds(timeFrom), initial_capital));
            for (int i = 1; i < orders.size() + 1; i++)
            {
                Order order = orders.get(i - 1);
                equity += (Math.Round(Math.Round(order.PL, 2) + Math.Round(order.CommSwap, 2) + Math.Round(order.Commision, 2), 2));
                long t = SQTime.getDateInSeconds(order.CloseTime);
                transactions.Add(new Tuple<long, double>(t, equity));
            }
            long time = SQTime.getDateInSeconds(timeFrom);

            // The condition is strict, unlike the do-while with <= in the three-argument overload,
            // so the walk stops before reaching a day value equal to timeTo.
            while (time < timeTo)
            {
                if (transactions.Any(m => m.Item1 == time))
                {
                    // When several orders close on the same day, FindLastIndex picks the last
                    // entry, so the day shows equity after all of that day's trades. Both Any and
                    // FindLastIndex scan every transaction for each day.
                    chartDataset.addValue(time, transactions[transactions.FindLastIndex(m => m.Item1 == time)].Item2);
                }
                else
                {
                    if (chartDataset.index < 0)
                    {
                        break;
                    }
                    // A day with no close repeats the previous point's value.
                    chartDataset.addValue(time, chartDataset.yVals[chartDataset.index]);
                }
                time = SQTime.addDays(time, 1);
            }
            return chartDataset;
        }

        /// <summary>
        /// Daily cumulative PL from zero for the range timeFrom..timeTo inclusive. Days before the
        /// first trade are plotted as 0.
        /// </summary>
        private static MainChartDataset generateDailyDataset(OrdersList orders, long timeFrom, long timeTo)
        {
            double equity = 0;
            if (orders.isEmpty())
            {
                return new MainChartDataset(getDaysBetween(timeFrom, timeTo));
            }
            if (orders.size() < 2)
            {
                // A single order gives exactly two points, its close day and the next day, both at
                // its rounded PL; timeFrom and timeTo are not used on this path.
                MainChartDataset chartDataset = new MainChartDataset(2);

                long time = SQTime.getDateInSeconds(orders.get(0).CloseTime);
                double pl = (Math.Round(Math.Round(orders.get(0).PL, 2) + Math.Round(orders.get(0).CommSwap, 2) + Math.Round(orders.get(0).Commision, 2), 2));

                chartDataset.addValue(time, pl);

                chartDataset.addValue(SQTime.addDays(time, 1), pl);

                return chartDataset;
            }
            // getDaysBetween steps from the same start with the same addDays and <= test as the
            // do-while below, so the number of loop passes equals this capacity.
            MainChartDataset chartDataset1 = new MainChartDataset(getDaysBetween(timeFrom, timeTo));

            List<Tuple<long, double>> transactions = new List<Tuple<long, double>>();
            for (int i = 0; i < orders.size(); i++)
            {
                Order order = orders.get(i);
                equity += (Math.Round(Math.Round(order.PL, 2) + Math.Round(order.CommSwap, 2) + Math.Round(order.Commision, 2), 2));
                long t = SQTime.getDateInSeconds(order.CloseTime);
                transactions.Add(new Tuple<long, double>(t, equity));
            }
            long time1 = SQTime.getDateInSeconds(timeFrom);
            // The do-while runs at least once and includes a day value equal to timeTo.
            do
            {
                if (transactions.Any(m => m.Item1 == time1))
                {
                    chartDataset1.addValue(time1, transactions[transactions.FindLastIndex(m => m.Item1 == time1)].Item2);
                }
                else
                {
                    if (chartDataset1.index < 0)
                    {
                        chartDataset1.addValue(time1, 0.0);
                    }
                    else
                    {
                        // A day with no close repeats the previous point, so the curve stays flat
                        // between trades.
                        chartDataset1.addValue(time1, chartDataset1.yVals[chartDataset1.index]);
                    }
                }
                time1 = SQTime.addDays(time1, 1);
            } while (time1 <= timeTo);

            return chartDataset1;
        }

        /// <summary>
        /// Counts days from the day containing timeFrom up to timeTo, and is always at least 1. For
        /// example, from day D to D+2 it returns 3.
        /// </summary>
        public static int getDaysBetween(long timeFrom, long timeTo)
        {
            int i = 0;
            long date = SQTime.getDateInSeconds(timeFrom);
            do
            {
                i++;
                date = SQTime.addDays(date, 1);
            } while (date <= timeTo);
            return i;
        }

        public static List<MainChartDataset> generatePortfolioDatasets(ResultsGroup resultsGroup, sbyte direction, String special)
        {
            List<MainChartDataset> evolutionCharts = new List<MainChartDataset>();
            // The full sample is taken for every key.
            OrdersList orderList = resultsGroup.orders().filter("Portfolio", direction, SampleTypes.FullSample, true);
            // The portfolio's range is reused for every part in this overload, so all daily
            // datasets cover the same days.
            long[] range = dateRange(orderList);
            // Each block runs when special is empty or names that block. Any other value returns
            // an empty list.
            if (special.Equals("") || special.Equals("Portfolio+only"))
            {
                MainChartDataset dataset = generateDailyDataset(orderList, range[0], range[1]);
                dataset.name = "Portfolio";
                dataset.title = "Portfolio";
                evolutionCharts.Add(dataset);
            }
            if (special.Equals("") || special.Equals("Portfolio+parts+only"))
            {
                foreach (String key in resultsGroup.getResultKeys())
                {
                    // Skips the portfolio itself, the CrossCheck_HigherPrecision result and keys
                    // starting with "WF:".
                    if (!key.Equals("Portfolio") && !key.Equals("CrossCheck_HigherPrecision") && !key.StartsWith("WF:"))
                    {
                        orderList = resultsGroup.orders().filter(key, direction, SampleTypes.FullSample, true);
                        MainChartDataset dataset = generateDailyDataset(orderList, range[0], range[1]);
                        dataset.name = (key);
                        dataset.title = (key);
                        evolutionCharts.Add(dataset);
                    }
                }
            }
            return evolutionCharts;
        }

        public static List<MainChartDataset> generatePortfolioDatasets(ResultsGroup resultsGroup, sbyte direction, String special, String xAxisType)
        {
            List<MainChartDataset> evolutionCharts = new List<MainChartDataset>();
            OrdersList orderList = resultsGroup.orders().filter("Portfolio", direction, SampleTypes.FullSample, true);
            long[] range = dateRange(orderList);
            if (special.Equals("") || special.Equals("Portfolio+only"))
            {
                MainChartDataset dataset;
                // A "time" axis builds a daily dataset; any other value builds a per-trade
                // dataset.
                if (xAxisType.Equals("time"))
                {
                    dataset = generateDailyDataset(orderList, range[0], range[1]);
                }
                else
                {
                    dataset = generateTradeDataset(orderList);
                }

                dataset.name = "Portfolio";
                dataset.title = "Portfolio";
                evolutionCharts.Add(dataset);
            }
            if (special.Equals("") || special.Equals("Portfolio+parts+only"))
            {
                foreach (String key in resultsGroup.getResultKeys())
                {
                    if (!key.Equals("Portfolio") && !key.Equals("CrossCheck_HigherPrecision") && !key.StartsWith("WF:"))
                    {
                        orderList = resultsGroup.orders().filter(key, direction, SampleTypes.FullSample, true);
                        // In parts-only mode each part spans its own first to last order. When
                        // both are drawn, the parts share the portfolio's range.
                        if (special.Equals("Portfolio+parts+only"))
                        {
                            range = dateRange(orderList);
                        }
                        MainChartDataset dataset;
                        if (xAxisType.Equals("time"))
                        {
                            dataset = generateDailyDataset(orderList, range[0], range[1]);
                        }
                        else
                        {
                            dataset = generateTradeDataset(orderList);
                        }
                        dataset.name = (key);
                        dataset.title = (key);
                        evolutionCharts.Add(dataset);
                    }
                }
            }
            return evolutionCharts;
        }

        /// <summary>
        /// Indexes below the palette size return a fixed color. Higher indexes get a color
        /// generated with i as the seed, so a given index maps to the same color each time.
        /// </summary>
        public static String getColor(int i)
        {
            if (i >= colors.Length)
            {
                return randomColor(i);
            }
            return colors[i];
        }

        /// <summary>
        /// Returns [start, end] taken from the first and last orders in list order; both are 0 when
        /// the list is empty. If the first order opens and closes on the same day, start is one day
        /// before its open time, so the curve begins on an earlier day with 0. Otherwise start is
        /// that order's close time.
        /// </summary>
        private static long[] dateRange(OrdersList orders)
        {
            long[] result = new long[2];
            if (orders.isEmpty())
            {
                return result;
            }
            if (SQTime.getDateInSeconds(orders.get(0).OpenTime) == SQTime.getDateInSeconds(orders.get(0).CloseTime))
            {
                result[0] = SQTime.addDays(orders.get(0).OpenTime, -1);
            }
            else
            {
                result[0] = orders.get(0).CloseTime;
            }
            result[1] = orders.get(orders.size() - 1).CloseTime;
            return result;
        }

        public static String randomColor(int seed)
        {
            Random random = new Random(seed);
            // Draws a number below 16777216 (2^24), which fits six hex digits; for example, 255
            // would format as #0000ff.
            int randomColorNum = random.Next(16777216);

            return String.Format("#{0:x6}", randomColorNum);
        }
    }
}
