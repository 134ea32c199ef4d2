/*
 * Sums P/L by hour of day of the order time that tradePeriod selects, and draws one bar per hour
 * in a fixed 24-slot layout.
 */
using System;

namespace QuantAnalyzer.Stats.TradeAnalysis {
    public class PLbyHourChart : TradeAnalysisChart  {

        public PLbyHourChart(){
            name = L.t("P/L by hour");
        }

        public override AbstractChart draw(OrdersList orders,sbyte plType,sbyte tradePeriod){
            BarChart chart = new BarChart();
            // Set before the null check, so the empty chart for a null list carries it too.
            chart.InvertIfNegative(true); //make bar orange color for negative value
            if(orders==null){
                return chart;
            }
            
            double[] data = computeData(orders,plType,tradePeriod);
            for(int i=0;i<data.Length;i++){
                // All 24 hours get a bar, zeros included.
                chart.addValue(L.t("P/L"),i,System.Convert.ToDecimal(data[i]));// hour stats starts with 0
            }

            return chart;
        }

        private double[] computeData(OrdersList orders,sbyte plType,sbyte tradePeriod){
            //xAxis 0..23
            double[] values = new double[24];
            int time;

            for(int i=0;i<values.Length;i++){
                values[i] = 0;
            }

            for(int i=0;i<orders.size();i++){
                Order order = orders.get(i);
                //Compute hour of day only! of openTime or closeTime
                time = SQTime.getHour(order.getTimeByPeriodType(tradePeriod));
                // Hour h indexes slot h directly. For example, P/L 7 and -2 in hour 9 give
                // values[9] = 5. An hour outside 0..23 would throw IndexOutOfRangeException.
                values[time] += order.getPLByType(plType);
            }

            return values;
        }
    }
}
