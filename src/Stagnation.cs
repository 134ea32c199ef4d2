/*
 * Marks a result's longest stagnation period on an equity chart as a shaded area labelled with its
 * length in days. The length and bounds come from the full-sample stats of the result. They become
 * chart x positions: scaled by 1000 on a time axis, or order indexes otherwise. Any exception is
 * written to a log file instead of being thrown.
 */
using System;
using System.IO;

namespace QuantAnalyzer.Stats
{
    public class Stagnation
    {
        public void print(EquityChart chart, ResultsGroup resultsGroup, string resultkey, OrdersList orders,
            sbyte direction, sbyte plType, sbyte sampleType, string xaxis)
        {

            try
            {
                // Results whose key starts with "WF" get no marker.
                if(resultkey.StartsWith("WF"))
                {
                    return; //not ready yet for walkforward
                }
                var r = resultsGroup.subResult(resultkey);
                // Stagnation stats are always read for SampleTypes.FullSample, whatever sampleType was
                // passed.
                int stgValue = r.stats(direction, plType, SampleTypes.FullSample).getInt("Stagnation");
                long from = r.stats(direction, plType, SampleTypes.FullSample).getLong("StagnationFrom");
                long to = r.stats(direction, plType, SampleTypes.FullSample).getLong("StagnationTo");
                // A length of 0 means there is no stagnation to draw.
                if (stgValue == 0)
                {
                    return;
                }
                long fx = -1;
                long tx = -1;
                if (xaxis.Equals("time"))
                {
                    // Scaled by 1000 to match the time axis, where YearMarkers also multiplies
                    // CloseTime by 1000.
                    fx = from*1000;
                    tx = to*1000;
                }
                else
                {
                    // fx becomes the first order closing at or after from, and tx the last index
                    // closing at or before to. Example: close times 10, 20, 30, 40 with from 15
                    // and to 35 give fx 1 and tx 2. Either stays -1 when no order qualifies.
                    for (int i = 0; i < orders.size(); i++)
                    {
                        if (orders.get(i).CloseTime >= from && fx == -1)
                        {
                            fx = i;
                        }
                        if (orders.get(i).CloseTime <= to)
                        {
                            tx = i;
                        }
                    }
                }

                printMarker(chart, fx, tx, stgValue);
            }
            catch (Exception ex)
            {
                string[] content = {ex.Message, ex.StackTrace, ex.Source};
                // Overwrites the log with the message, stack trace and source of this exception
                // only.
                System.IO.File.WriteAllLines("C:\\MTQuantAnalyzer\\Logs\\error.log", content);
            }
        }

        /// <summary>
        /// Adds a red-tinted area from from to to, with its label placed at the bottom.
        /// </summary>
        private void printMarker(EquityChart chart, long from, long to, int period)
        {
            var area = new AreaFill();
            area.text = "Max stagnation: " + period + " days";
            area.verticalAlign = "bottom";
            area.color = "#FFC0C0";
            area.textColor = "#FF0000";
            area.xFrom = from;
            area.xTo = to;
            chart.addArea(area);
        }
    }
}
