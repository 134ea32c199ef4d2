/*
 * Sums P/L over duration buckets from calculateTimeDurationScale and draws one bar per bucket,
 * labelled with the bucket's ToString. computeData stores the scale in timeDurationList, and draw
 * reads it for the labels. computeData must therefore run before the labelling loop.
 */
using System;
using System.Collections.Generic;
using QuantAnalyzer.Stats;

namespace QuantAnalyzer.Stats.TradeAnalysis {
    
    public class PLbyTradeDurationChart : TradeAnalysisChart {
        /// <summary>
        /// Replaced on each computeData call and holds the scale of the last list drawn. It stays
        /// null until draw first runs with a non-null list.
        /// </summary>
        private List<TimeDuration> timeDurationList;

        public PLbyTradeDurationChart() {
            name = L.t("P/L by trade duration");
        }

        public override AbstractChart draw(OrdersList orders, sbyte plType, sbyte tradePeriod) {
            BarChart chart = new BarChart();
            chart.InvertIfNegative(true); //make bar orange color for negative values
            if (orders == null) {
                return chart;
            }

            double[] data = computeData(orders, plType, tradePeriod);
            for (int i = 0; i < data.Length; i++) {
                chart.addValue(L.t("P/L"), timeDurationList[i].ToString(), System.Convert.ToDecimal(data[i]));
            }

            return chart;
        }

        private double[] computeData(OrdersList orders, sbyte plType, sbyte tradePeriod) {
            timeDurationList = calculateTimeDurationScale(orders);
            double[] values = new double[timeDurationList.Count];

            for (int i = 0; i < values.Length; i++) {
                values[i] = 0;
            }

            for (int i = 0; i < orders.size(); i++) {
                Order order = orders.get(i);
                for (int j = 0; j < timeDurationList.Count; j++) {
                    // Each order goes to the first bucket in list order whose seconds exceeds its
                    // Duration. With bounds 60 and 3600, for example, a 90-second order lands in
                    // the second bucket. An order not below any bound adds to no bucket.
                    if (order.Duration < timeDurationList[j].seconds) {
                        values[j] += order.getPLByType(plType);
                        break;
                    }
                }
            }

            return values;
        }

    }
}
