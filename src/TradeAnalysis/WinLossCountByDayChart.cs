/*
 * Counts winning and losing orders for each day of the month and draws them as two bar categories
 * per day. computeData fills a 31 by 2 array, with column 0 for winners and column 1 for losers.
 * draw reads each row into the winners and losers categories at x = day.
 */
using System;

namespace QuantAnalyzer.Stats.TradeAnalysis {
    public class WinLossCountByDayChart : TradeAnalysisChart {

        public WinLossCountByDayChart(){
            name = L.t("Wins/Losses by day");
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
                // Row i holds day i + 1.
                chart.addValue("winners",i+1,System.Convert.ToDecimal(data[i,0]));
                chart.addValue("losers",i+1,System.Convert.ToDecimal(data[i,1]));
                
            }

            return chart;
        }

        private int[,] computeData(OrdersList orders,sbyte plType,sbyte tradePeriod){
            //xAxis 0..30 day.of.month
            int[,] values = new int[31,2];
            int day;

            for(int i=0;i<values.GetLength(0);i++){
                values[i,0] = 0;
                values[i,1] = 0;
            }

            for(int i=0;i<orders.size();i++){
                Order order = orders.get(i);
                day = SQTime.getDay(order.getTimeByPeriodType(tradePeriod)); //day can be 1 to 31
                // Only P/L above zero counts as a win, so an order with zero P/L is counted as a
                // loser, unlike in the profit/loss pie charts.
                if(order.getPLByType(plType) > 0){
                    // Day d uses row d - 1; a day outside 1..31 would throw
                    // IndexOutOfRangeException.
                    values[day-1,0]++;
                }else{
                    values[day-1,1]++;
                }    
            }

            return values;
        }
    }
}
