/*
 * Estimates the share of calendar days spent in a position. It splits the main chart's history
 * range into whole days and marks, in a boolean array, each day covered by an order. It returns
 * the marked fraction times 100. A missing chart setup or main chart, or any exception, gives 0.
 */
using System;
using System.Linq;

namespace QuantAnalyzer.Stats.Metrics
{
    public class Exposure : DatabankColumn
    {
        /// <summary>
        /// Milliseconds per day, 86,400,000. The chart history bounds and order times are divided
        /// by it.
        /// </summary>
        private readonly int millisInDay = 24 * 60 * 60 * 1000;

        public Exposure()
            : base(L.t("Exposure"), "Decimal2Pct", ValueTypes.Minimize, 0.0, 0.0, 100.0)
        {
            setTooltip(L.t("Exposure = # bars in all positions / total # bars in the sample"));
            setPLTypeRestrictions(PlTypes.Money);
        }

        public override double compute(SQStats stats, StatsTypeCombination combination, OrdersList ordersList, SettingsMap settings, SQStats statsLong, SQStats statsShort)
        {
            try
            {
                // count total number of days in the sample
                ChartSetup chartSetup = (ChartSetup)settings.get("BacktestChart");
                if (chartSetup == null)
                    return 0;

                ChartDef chart = chartSetup.getMainChart();
                if (chart == null)
                    return 0;
                long from = chart.getHistoryFrom();
                long to = chart.getHistoryTo();
                // Example: a 10-day history range gives 10 slots. An order opening 2.5 days in and
                // lasting 3.5 days gets fromDay 2 and nrDays 3, marking days 2, 3 and 4.
                int totalBars = (int)((to - from) / millisInDay);
                bool[] daysArray = new bool[totalBars];
                // count total number of days spent in positions
                for (int i = 0; i < ordersList.size(); i++)
                {
                    Order order = ordersList.get(i);
                    // Zero-length orders are skipped. The bounds check ignores orders that start
                    // before the range or whose last day reaches its end.
                    if (order.OpenTime == order.CloseTime) continue;
                    int nrDays = (int)((order.CloseTime - order.OpenTime) / millisInDay);
                    int fromDay = (int)((order.OpenTime - from) / millisInDay);
                    if ((fromDay >= 0) && (nrDays >= 0) && (fromDay + nrDays < daysArray.Length))
                    {
                        for (int j = fromDay; j < fromDay + nrDays; j++)
                            daysArray[j] = true;
                    }
                }

                // Days covered by overlapping orders count once, because the array only holds
                // flags.
                double daysInMarket = 0;
                for (int i = 0; i < daysArray.Length; i++)
                {
                    daysInMarket += daysArray[i] ? 1 : 0;
                }

                return round2(SQUtils.safeDivide(daysInMarket, daysArray.Length) * 100);
            }
            catch (Exception)
            {
                return 0;
            }
        }
    }
}
