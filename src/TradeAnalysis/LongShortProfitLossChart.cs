/*
 * Builds a two-bar chart of summed P/L for the long side and the short side of an order list. draw
 * gets both totals from one pass of computeData and adds them as two values of the same PL series.
 */
using System;

namespace QuantAnalyzer.Stats.TradeAnalysis {
    public class LongShortProfitLossChart : TradeAnalysisChart {

        public LongShortProfitLossChart() {
            name = L.t("Long vs Short P/L");
        }

        public override AbstractChart draw(OrdersList orders, sbyte plType, sbyte tradePeriod) {
            BarChart chart = new BarChart();
            // A null list gives a chart with no bars, while an empty list gives two bars of 0.
            if (orders == null) {
                return chart;
            }

            double[] data = computeData(orders, plType);
            chart.addValue("PL", L.t("Long P/L"), System.Convert.ToDecimal(data[0])); 
            chart.addValue("PL", L.t("Short P/L"), System.Convert.ToDecimal(data[1]));

            chart.InvertIfNegative(true); //make bar orange color for negative values
            
            return chart;
        }

        private double[] computeData(OrdersList orders, sbyte plType) {
            double[] stats = new double[2];
            for (int i = 0; i < stats.Length; i++) {
                stats[i] = 0;
            }
            for (int i = 0; i < orders.size(); i++) {
                Order order = orders.get(i);
                // Balance orders with non-negative PL join the long total, and every other order,
                // negative balance orders included, joins the short total. The test reads raw PL,
                // but the sum uses getPLByType(plType).
                if (order.isLongMQL4() || (order.isBalanceOrder() && order.PL >= 0)) {
                    stats[0] += order.getPLByType(plType);
                }
                else {
                    stats[1] += order.getPLByType(plType);
                }

            }
            return stats;
        }


    }
}
