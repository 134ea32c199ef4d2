/*
 * Adds a drawdown bar subchart to an equity chart, with one bar per order placed at its close time
 * or at its position. Type 0 adds nothing, and type 111 is drawn as type 1 with the Y title
 * hidden. A single result plots each order's stored drawdown. A portfolio rebuilds a running
 * equity and peak from the sub-result's initial capital. Any exception is written to a log file
 * and not rethrown.
 */
using System;

namespace QuantAnalyzer.Stats
{
    public class EquityChartDrawdown : IEquityChartAddon
    {
        public void print(EquityChart chart, ResultsGroup resultsGroup, String resultKey, OrdersList orders, sbyte type, String domainAxisType)
        {
            try
            {
                // Type 0 leaves the chart without a drawdown subchart.
                if (type == 0)
                {
                    return;
                }
                SubChart drawdownSubchart = new SubChart();
                drawdownSubchart.name = ("Drawdown (" + PlTypes.print(type) + ")");

                // The name above is still built from 111; from here on the code handles the value
                // as type 1.
                if (type == 111)
                {
                    drawdownSubchart.hideYTitle = true;
                    type = 1;
                }

                // Capacity equals the order count, and both branches below add exactly one value
                // per order.
                SubChartDataset subchartDs = new SubChartDataset(orders.size());
                subchartDs.setName("Drawdown");
                subchartDs.type = "bar";
                subchartDs.color = "#ff6961";

                drawdownSubchart.addDataset(subchartDs);

                Order order;
                // Single results use each order's own stored drawdown. A portfolio and its parts
                // share the Order objects, so they recompute it from their own starting capital.
                if (!resultsGroup.isPortfolio())
                {
                    for (int i = 0; i < orders.size(); i++)
                    {
                        order = orders.get(i);
                        // A time axis places each bar at the order's close time; any other axis
                        // type uses the order's position i.
                        if (domainAxisType.Equals("time"))
                        {
                            subchartDs.addValue(order.CloseTime, order.getDDByType(type));
                        }
                        else
                        {
                            subchartDs.addValue(Convert.ToInt64(i), order.getDDByType(type));
                        }

                    }
                }
                else
                {
                    //spocitat DD pomoci equity prihazene v MM, plus se ji updatuje podle toho jak se menil peak
                    SettingsMap settings = resultsGroup.subResult(resultKey).getSettings();
                    double peak;
                    // equity and peak both start at the initial capital, with 10000 passed to
                    // getDouble as the fallback value.
                    double equity = peak = settings.getDouble(settings.get("MoneyManagement.InitialCapital"), 10000);
                    double dd;
                    for (int i = 0; i < orders.size(); i++)
                    {
                        order = orders.get(i);

                        // Pips track drawdown in pips, percent as a percent of peak, and any other
                        // value in money.
                        if(type == PlTypes.Pips)
                        {
                            equity += order.PipsPL;

                            dd = specialSubtraction(peak, equity);


                        }
                        else if(type == PlTypes.Percent)
                        {
                            equity += order.PL;

                            dd = specialSubtraction(peak, equity);
                            // Example: peak 10000 and equity 9500 give dd -500, then -500 / (10000
                            // / 100) = -5, so the bar shows -5 percent.
                            dd = getPercentageDD(dd, peak);
                        }
                        else
                        {
                            equity += order.PL;

                            dd = specialSubtraction(peak, equity);
                        }


                        if (domainAxisType.Equals("time"))
                        {
                            subchartDs.addValue(order.CloseTime, dd);
                        }
                        else
                        {
                            subchartDs.addValue(Convert.ToInt64(i), dd);
                        }

                        // The peak rises only after the point is recorded, so an order that
                        // reaches a new high plots 0, and later drops are measured from that high.
                        if (equity > peak)
                        {
                            peak = equity;
                        }

                        
                    }
                }
                chart.addSubChart(drawdownSubchart);
            }
            catch (Exception e)
            {
                // Source, message, stack trace and target method go to a fixed log path, which
                // replaces that file's previous contents; the chart then has no drawdown subchart.
                var result = new string[4] {
                e.Source.ToString (),
                e.Message.ToString (),e.StackTrace.ToString (),e.TargetSite.ToString ()};
                System.IO.File.WriteAllLines(@"C:\MTQuantAnalyzer\Logs\error.log", result);
            }
        }

        public string getName()
        {
            return "Drawdown";
        }

        /// <summary>
        /// Returns drawdown as a value of zero or below: peak 10000 and equity 9700 give -300, and
        /// equity above the peak gives 0.
        /// </summary>
        private static double specialSubtraction(double peak, double equity)
        {
            double result = peak - equity;
            if (result < 0)
            {
                result = 0;
            }
            return -1 * result;
        }

        /// <summary>
        /// Turns a money drawdown into a percent of the peak, which is passed in as equity. A peak
        /// of zero or below, or a pl above the peak, returns -1.
        /// </summary>
        private double getPercentageDD(double pl, double equity)
        {
            if(equity <= 0 || pl > equity)
            {
                return -1;
            }
            return pl / (equity / 100);
        }
    }
}
