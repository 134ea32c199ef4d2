/*
 * Sums P/L by calendar month of the order time that tradePeriod selects, and draws twelve bars
 * labelled through monthToString.
 */
using System;

namespace QuantAnalyzer.Stats.TradeAnalysis {
    public class PLbyMonthChart : TradeAnalysisChart {

        public PLbyMonthChart(){
            name = L.t("P/L by month");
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
                // The 0-based slot index goes to monthToString for the label, and every month gets
                // a bar, even with no orders.
                chart.addValue(L.t("P/L"),monthToString(i),System.Convert.ToDecimal(data[i]));
            }

            return chart;
        }

        private double[] computeData(OrdersList orders,sbyte plType,sbyte tradePeriod){
            //xAxis 0..11 Jan-Dec
            double[] values = new double[12];
            int month;
            for(int i=0;i<values.Length;i++){
                values[i] = 0;
            }

            for(int i=0;i<orders.size();i++){
                Order order = orders.get(i);
                month = SQTime.getMonth(order.getTimeByPeriodType(tradePeriod))-1; // month variable can be 0..11
                // Example: an order whose getMonth gives 3 adds its P/L to slot 2.
                values[month] += order.getPLByType(plType);
            }

            return values;
        }

    }
}
