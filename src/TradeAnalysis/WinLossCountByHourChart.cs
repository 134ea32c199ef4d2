/*
 * Counts winning and losing orders for each hour of day and draws them as two bar categories per
 * hour. computeData fills a 24 by 2 array, with column 0 for winners and column 1 for losers. draw
 * reads each row into the winners and losers categories at x = hour.
 */
using System;

namespace QuantAnalyzer.Stats.TradeAnalysis {
    public class WinLossCountByHourChart : TradeAnalysisChart {

        public WinLossCountByHourChart(){
            name = L.t("Wins/Losses by hour");
        }

        public override AbstractChart draw(OrdersList orders,sbyte plType,sbyte tradePeriod){
            BarChart chart = new BarChart();
            // Colours are set before the null check, so even the empty chart for a null list has
            // them.
            chart.setCategoryColor("winners",ChartsConst.COLOR_GREEN);
            chart.setCategoryColor("losers",ChartsConst.COLOR_RED);
            if(orders==null){
                return chart;
            }
            
            int[,] data = computeData(orders,plType,tradePeriod);
            for(int i=0;i<data.GetLength(0);i++){
                // The row index is the hour itself, so the x axis runs 0..23.
                chart.addValue("winners",i,System.Convert.ToDecimal(data[i,0]));
                chart.addValue("losers",i,System.Convert.ToDecimal(data[i,1]));
                
            }

            return chart;
        }

        private int[,] computeData(OrdersList orders,sbyte plType,sbyte tradePeriod){
            //xAxis 0..23 hour of day
            int[,] values = new int[24,2];
            int time;

            for(int i=0;i<values.GetLength(0);i++){
                values[i,0] = 0;
                values[i,1] = 0;
            }

            for(int i=0;i<orders.size();i++){
                Order order = orders.get(i);
                time = SQTime.getHour(order.getTimeByPeriodType(tradePeriod)); // hour can be 0 to 23
                // Only P/L above zero counts as a win; zero P/L goes to the losers column, unlike
                // in the profit/loss pie charts.
                if(order.getPLByType(plType) > 0){
                    // An hour outside 0..23 would throw IndexOutOfRangeException.
                    values[time,0]++;
                }else{
                    values[time,1]++;
                }    
            }

            return values;
        }
    }
}
