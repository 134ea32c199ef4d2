/*
 * Sums P/L by day of the month and draws one bar per day. tradePeriod picks which order time is
 * read, and plType picks which P/L measure is summed.
 */
using System;

namespace QuantAnalyzer.Stats.TradeAnalysis {
    public class PLbyDayChart : TradeAnalysisChart  {

        public PLbyDayChart(){
            name = L.t("P/L by day");
        }
        
        public override AbstractChart draw(OrdersList orders,sbyte plType,sbyte tradePeriod){
            BarChart chart = new BarChart();
            // Set before the null check, so even the empty chart returned for a null list carries
            // this setting.
            chart.InvertIfNegative(true); //make bar orange color for negative value
            if(orders==null){
                return chart;
            }
            
            double[] data = computeData(orders,plType,tradePeriod);
            for(int i=0;i<data.Length;i++){
                // All 31 days get a bar, including days with no orders.
                chart.addValue(L.t("P/L"),(i+1),System.Convert.ToDecimal(data[i])); // day starts with 1
            }

            return chart;
        }

        private double[] computeData(OrdersList orders,sbyte plType,sbyte tradePeriod){
            //xAxis 1..31
            double[] values = new double[31];
            int day;
            for(int i=0;i<values.Length;i++){
                values[i] = 0;
            }

            for(int i=0;i<orders.size();i++){
                Order order = orders.get(i);
                day = SQTime.getDay(order.getTimeByPeriodType(tradePeriod));
                // Day d goes to slot d - 1. For example, orders on day 1 with P/L 10 and -4 leave
                // values[0] = 6. A day outside 1..31 would throw IndexOutOfRangeException.
                values[day-1] += order.getPLByType(plType);
            }

            return values;
        }
    }
}
