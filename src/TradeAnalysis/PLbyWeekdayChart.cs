/*
 * Sums P/L by day of the week of the order time that tradePeriod selects, and draws seven bars
 * labelled through dayToString.
 */
using System;

namespace QuantAnalyzer.Stats.TradeAnalysis {
    public class PLbyWeekdayChart : TradeAnalysisChart {

        public PLbyWeekdayChart() {
            name = L.t("P/L by weekday");
        }

        public override AbstractChart draw(OrdersList orders, sbyte plType, sbyte tradePeriod) {
            BarChart chart = new BarChart();
            // Set before the null check, so the empty chart for a null list carries it too.
            chart.InvertIfNegative(true); //make bar orange color for negative values
            if (orders == null) {
                return chart;
            }

            double[] data = computeData(orders, plType, tradePeriod);
            // Bars go in slot order 0..6, and each slot index is passed to dayToString for its
            // label.
            for (int i = 0; i < data.Length; i++) {
                chart.addValue(L.t("P/L"), dayToString(i),
                    System.Convert.ToDecimal(data[i])); 
            }

            return chart;
        }

        private double[] computeData(OrdersList orders, sbyte plType, sbyte tradePeriod) {
            //xAxis 0..6 Sun-Sat
            double[] values = new double[7];
            int day;
            for (int i = 0; i < values.Length; i++) {
                values[i] = 0;
            }

            for (int i = 0; i < orders.size(); i++) {
                Order order = orders.get(i);
                // Monday 1 .. Sunday 7 becomes 1..6 and Sunday 0, the slots dayToString names.
                day = SQTime.getDayOfWeek(order.getTimeByPeriodType(tradePeriod)) % 7;
                // Every value from 1 to 7 stays inside the seven slots after % 7, so each order's
                // P/L is added somewhere.
                values[day] += order.getPLByType(plType);
            }

            return values;
        }
    }
}
