/*
 * Adds a volume bar subchart built from order sizes. On a time axis, sizes of orders whose close
 * times share a getDateInSeconds value are summed into one bar; any other axis gives one bar per
 * order, placed at its position. While the values are added, the code notes whether any of them
 * differs from the first. The subchart is attached only for type 1, or for type 5 when the values
 * vary.
 */
using System;
using System.Collections.Generic;

namespace QuantAnalyzer.Stats
{
    public class EquityChartVolume : IEquityChartAddon
    {
        public void print(EquityChart chart, ResultsGroup resultsGroup, String resultKey, OrdersList orders, sbyte type, String domainAxisType)
        {
            SubChartDataset subchartDs;
            // -11111 means no value has been seen yet; the first value seen replaces it, and each
            // later value is compared with it to set isFluctuating.
            double currentValue = -11111;
            bool isFluctuating = false;

            if (domainAxisType.Equals("time"))
            {
                double volume;
                long xValue;
                Dictionary<long, double> xyVolumeValues = new Dictionary<long, double>();
                for (int i = 0; i < orders.size(); i++)
                {
                    Order order = orders.get(i);
                    volume = order.Size;
                    xValue = SQTime.getDateInSeconds(order.CloseTime);
                    // A day seen before gets this size added to its stored total; for example,
                    // sizes 1 and 2 closing on the same day give one bar of 3.
                    if (xyVolumeValues.ContainsKey(xValue))
                    {
                        double volumeCumulated = xyVolumeValues[xValue];
                        xyVolumeValues.Remove(xValue);
                        xyVolumeValues.Add(xValue, volumeCumulated + volume);
                    }
                    else
                    {
                        xyVolumeValues.Add(xValue, volume);
                    }
                }
                // Capacity is the number of distinct days, so each dictionary entry fills exactly
                // one slot.
                subchartDs = new SubChartDataset(xyVolumeValues.Count);

                
                // Bars are added in the dictionary's enumeration order; no sort happens here.
                foreach (KeyValuePair<long, double> entry in xyVolumeValues)
                {
                    volume = entry.Value;
                    xValue = entry.Key;

                    if (currentValue == -11111)
                    {
                        currentValue = volume;
                    }
                    else
                    {
                        if (currentValue != volume)
                        {
                            isFluctuating = true;
                        }
                    }

                    subchartDs.addValue(xValue, volume);

                }
            }
            else
            {
                subchartDs = new SubChartDataset(orders.size());

                for (int i = 0; i < orders.size(); i++)
                {
                    Order order = orders.get(i);

                    if (currentValue == -11111)
                    {
                        currentValue = order.Size;
                    }
                    else
                    {
                        if (currentValue != order.Size)
                        {
                            isFluctuating = true;
                        }
                    }

                    subchartDs.addValue(i, order.Size);

                }

            }

            // Type 1 always shows volume, and type 5 shows it only when sizes differ. Any other
            // type builds the dataset but adds nothing to the chart.
            if (type == 1 || (type == 5 && isFluctuating))
            {
                // Volume values keep 3 decimals instead of the default 2.
                subchartDs.d3Format();
                subchartDs.setName("Volume");
                subchartDs.type = "bar";
                subchartDs.color = "#61a8ff";

                SubChart volumeSubChart = new SubChart();
                volumeSubChart.name = "Volume";
                volumeSubChart.addDataset(subchartDs);
                chart.addSubChart(volumeSubChart);

            }
        }

        public string getName()
        {
            return "Volume";
        }
    }
}
