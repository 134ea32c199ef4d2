/*
 * Counts orders by calendar month of the time that tradePeriod selects, and draws twelve bars
 * labelled through monthToString.
 */
using System;

namespace QuantAnalyzer.Stats.TradeAnalysis {
    public class TradesByMonthChart : TradeAnalysisChart {

        public TradesByMonthChart(){
            name = L.t("Trades by month");
        }

        public override AbstractChart draw(OrdersList orders,sbyte plType,sbyte tradePeriod){
            BarChart chart = new BarChart();
            if(orders==null){
                return chart;
            }
            
            int[] data = computeData(orders,plType,tradePeriod);
            for(int i=0;i<data.GetLength(0);i++){
                // The 0-based slot index goes to monthToString for the label, and every month gets
                // a bar, even with zero orders.
                chart.addValue(L.t("Trades"),monthToString(i),System.Convert.ToDecimal(data[i]));
                
            }

            return chart;
        }

        private int[] computeData(OrdersList orders,sbyte plType,sbyte tradePeriod){
            //xAxis 0..11 Jan-Dec
            int[] values = new int[12];
            int month;

            for(int i=0;i<values.GetLength(0);i++){
                values[i] = 0;
            }

            for(int i=0;i<orders.size();i++){
                month = SQTime.getMonth(orders.get(i).getTimeByPeriodType(tradePeriod))-1; // month variable can be 0..11
                // Example: an order whose getMonth gives 12 counts in slot 11.
                values[month]++;
                
            }

            return values;
        }
    }
}
