/*
 * Counts orders by day of the week of the time that tradePeriod selects, and draws seven bars
 * labelled through dayToString.
 */
using System;

namespace QuantAnalyzer.Stats.TradeAnalysis {
    public class TradesByWeekdayChart:TradeAnalysisChart {

        public TradesByWeekdayChart(){
            name = L.t("Trades by weekday");
        }

        public override AbstractChart draw(OrdersList orders,sbyte plType,sbyte tradePeriod){
            BarChart chart = new BarChart();
            if(orders==null){
                return chart;
            }
            
            int[] data = computeData(orders,plType,tradePeriod);
            for(int i=0;i<data.GetLength(0);i++){
                // Bars go in slot order 0..6, and each slot index is passed to dayToString for its
                // label.
                chart.addValue(L.t("Trades"),dayToString(i),System.Convert.ToDecimal(data[i]));
                
            }

            return chart;
        }

        private int[] computeData(OrdersList orders,sbyte plType,sbyte tradePeriod){
            //xAxis 0..6 Sun-Sat
            int[] values = new int[7];
            int day;

            for(int i=0;i<values.GetLength(0);i++){
                values[i] = 0;
            }

            for(int i=0;i<orders.size();i++){
                // Monday 1 .. Sunday 7 becomes 1..6 and Sunday 0, the slots dayToString names.
                day = SQTime.getDayOfWeek(orders.get(i).getTimeByPeriodType(tradePeriod)) % 7;
                // Every order lands in exactly one slot, so the seven counts sum to orders.size().
                values[day]++;
                
            }

            return values;
        }
    }
}
