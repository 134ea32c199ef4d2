/*
 * Counts winning and losing orders for each day of the week and draws them as two bar categories
 * per day. computeData fills a 7 by 2 array, with column 0 for winners and column 1 for losers.
 * draw labels each row through dayToString.
 */
using System;

namespace QuantAnalyzer.Stats.TradeAnalysis {
    public class WinLossCountByWeekdayChart : TradeAnalysisChart {

        public WinLossCountByWeekdayChart(){
            name = L.t("Wins/Losses by weekday");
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
                // Rows go in order 0..6, and the row index is passed to dayToString for both
                // categories.
                chart.addValue("winners",dayToString(i),System.Convert.ToDecimal(data[i,0]));
                chart.addValue("losers",dayToString(i),System.Convert.ToDecimal(data[i,1]));
                
            }

            return chart;
        }

        private int[,] computeData(OrdersList orders,sbyte plType,sbyte tradePeriod){
            //xAxis 0..6 weekday
            int[,] values = new int[7,2];
            int day;

            for(int i=0;i<values.GetLength(0);i++){
                values[i,0] = 0;
                values[i,1] = 0;
            }

            for(int i=0;i<orders.size();i++){
                Order order = orders.get(i);
                // Monday 1 .. Sunday 7 becomes 1..6 and Sunday 0, the rows dayToString names.
                day = SQTime.getDayOfWeek(order.getTimeByPeriodType(tradePeriod)) % 7;
                // Only P/L above zero counts as a win; zero P/L goes to the losers column. Every
                // value 1..7 stays in range after % 7, so each order is counted once.
                if(order.getPLByType(plType) > 0){
                    values[day,0]++;
                }else{
                    values[day,1]++;
                }    
            }

            return values;
        }
    }
}
