/*
 * Counts orders per duration bucket from calculateTimeDurationScale and draws one bar per bucket,
 * labelled with the bucket's ToString. computeData stores the scale in timeDurationList, which
 * draw reads for the labels. computeData must therefore run first.
 */
using System;
using System.Collections.Generic;
using QuantAnalyzer.Stats;

namespace QuantAnalyzer.Stats.TradeAnalysis {
    public class TradesByDurationChart : TradeAnalysisChart {
        /// <summary>
        /// Replaced on each computeData call and holds the scale of the last list drawn. It stays
        /// null until draw first runs with a non-null list.
        /// </summary>
        private List<TimeDuration> timeDurationList;

        public TradesByDurationChart(){
            name = L.t("Trades by duration");
        }

        public override AbstractChart draw(OrdersList orders,sbyte plType,sbyte tradePeriod){
            BarChart chart = new BarChart();
            if(orders==null){
                return chart;
            }

            int[] data = computeData(orders,plType);
            for(int i=0;i<data.GetLength(0);i++){
                chart.addValue(L.t("Trades"),timeDurationList[i].ToString(),System.Convert.ToDecimal(data[i]));  
            }
                       
            return chart;
        }

        private int[] computeData(OrdersList orders,sbyte plType){
            timeDurationList = calculateTimeDurationScale(orders);
            int[] values = new int[timeDurationList.Count];

            for(int i=0;i<values.GetLength(0);i++){
                values[i] = 0;
            }

            for(int i=0;i<orders.size();i++){
                Order order = orders.get(i);
                
                for(int t=0; t < timeDurationList.Count; t++){
                    // Each order counts in the first bucket in list order whose seconds exceeds
                    // its Duration. An order not below any bound is not counted, so the bars can
                    // sum to less than orders.size().
                    if(order.Duration < timeDurationList[t].seconds) {
                        values[t]++;
                        break;
                    }
                }
                
            }

            return values;
        }
    }
}
