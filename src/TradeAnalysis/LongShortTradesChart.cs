/*
 * Builds a pie chart counting orders on the long side and the short side. draw takes both counts
 * from computeData and adds them as two slices.
 */
namespace QuantAnalyzer.Stats.TradeAnalysis {
    public class LongShortTradesChart : TradeAnalysisChart {

        public LongShortTradesChart() {
            name = L.t("Long vs Short trades");
        }

        public override AbstractChart draw(OrdersList orders, sbyte plType, sbyte tradePeriod) {
            PieChart chart = new PieChart();
            // A null list returns a pie with no slices.
            if (orders == null) {
                return chart;
            }

            int[] data = computeData(orders, plType);
            chart.addValue(L.t("Long trades"), data[0], ChartsConst.COLOR_BLUE);
            chart.addValue(L.t("Short trades"), data[1], ChartsConst.COLOR_RED);

            return chart;
        }

        private int[] computeData(OrdersList orders, sbyte plType) {
            int[] stats = new int[2];
            for (int i = 0; i < stats.Length; i++) {
                stats[i] = 0;
            }
            for (int i = 0; i < orders.size(); i++) {
                Order order = orders.get(i);
                // Same split as the long/short P/L bar chart: non-negative balance orders count as
                // long, and everything else, negative balance orders included, counts as short.
                // The two slices therefore add up to orders.size().
                if (order.isLongMQL4() || (order.isBalanceOrder() && order.PL >= 0)) {
                    stats[0]++;
                }
                else {
                    stats[1]++;
                }
            }
            return stats;
        }

    }
}
