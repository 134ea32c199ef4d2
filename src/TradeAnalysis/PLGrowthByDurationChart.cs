/*
 * Plots each order as a point of duration against P/L, with losing orders in one series and all
 * others in another. The chart and both series are built once in the constructor and kept in
 * fields. draw clears the series, refills them from the rows computeData returns, and returns the
 * same chart object every time.
 */
using System;
using System.Collections.Generic;

namespace QuantAnalyzer.Stats.TradeAnalysis {
    public class PLGrowthByDurationChart : TradeAnalysisChart {
        /// <summary>
        /// Shared across draw calls, so a chart returned earlier changes when draw runs again.
        /// </summary>
        private ScatterChart chart;
        TimeSeries winSeries;
        TimeSeries lossSeries;

        public PLGrowthByDurationChart() {
            name = L.t("P/L Growth by duration");
            chart = new ScatterChart();
            chart.xAxisTicksDurationInMS = true;

            winSeries = new TimeSeries("winners");
            winSeries.color = ChartsConst.COLOR_GREEN;
            chart.addSeries(winSeries);

            lossSeries = new TimeSeries("losers");
            lossSeries.color = ChartsConst.COLOR_RED;
            chart.addSeries(lossSeries);
        }

        public override AbstractChart draw(OrdersList orders, sbyte plType, sbyte tradePeriod) {

            // Clearing happens before the null check, so a null list leaves an empty chart rather
            // than the previous points.
            lossSeries.clear();
            winSeries.clear();
            if(orders==null){
                return chart;
            }

            List<double[]> data = computeData(orders,plType);
            for(int i=0;i<data.Count;i++){
                double[] stat = data[i];
                // Only negative P/L counts as a loss; a point with zero P/L goes to the winners
                // series.
                if(stat[1]<0){
                    // The cast to long drops any fractional part of the duration.
                    lossSeries.addValue((long)stat[0],System.Convert.ToDecimal(stat[1]));
                }else{
                    winSeries.addValue((long)stat[0],System.Convert.ToDecimal(stat[1]));
                }
            }

            return chart;

        }

        private List<double[]> computeData(OrdersList orders,sbyte plType){
            List<double[]> data = new List<double[]>();
            Order order;
            double[] row;

            for(int i=0;i<orders.size();i++){
                order = orders.get(i);
                // Each row holds the duration at index 0 and the P/L at index 1, the layout draw
                // reads back.
                row = new double[2];
                row[0] = order.Duration;
                row[1] = order.getPLByType(plType);
                data.Add(row);
            }
            return data;
        }
    }
}
