/*
 * Sums P/L separately for winning and losing orders on each day of the month, and draws both as
 * bar categories per day. computeData fills a 31 by 2 array, with column 0 for winners' profit and
 * column 1 for the size of losers' losses. draw reads each row at x = day.
 */
using System;

namespace QuantAnalyzer.Stats.TradeAnalysis {
    public class WinLossPLByDayChart : TradeAnalysisChart {

        public WinLossPLByDayChart(){
            name = L.t("Wins/Losses Profit by day");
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
            
            double[,] data = computeData(orders,plType,tradePeriod);
            for(int i=0;i<data.GetLength(0);i++){
                // Row i holds day i + 1.
                chart.addValue("winners",i+1,System.Convert.ToDecimal(data[i,0]));
                chart.addValue("losers",i+1,System.Convert.ToDecimal(data[i,1]));
                
            }

            return chart;
        }

        private double[,] computeData(OrdersList orders,sbyte plType,sbyte tradePeriod){
            //xAxis 0..30 day.of.month
            double[,] values = new double[31,2];
            int day;
            double profit;

            for(int i=0;i<values.GetLength(0);i++){
                values[i,0] = 0;
                values[i,1] = 0;
            }

            for(int i=0;i<orders.size();i++){
                Order order = orders.get(i);
                day = SQTime.getDay(order.getTimeByPeriodType(tradePeriod)); //day can be 1 to 31
                profit = order.getPLByType(plType);
                // Only P/L above zero goes to the winners column; a zero P/L takes the other
                // branch but adds nothing.
                if(profit > 0){
                    values[day-1,0] += profit;
                }else{
                    // Losses are stored as absolute values, so both columns stay non-negative. For
                    // example, losses of -30 and -20 on day 5 give values[4,1] = 50.
                    values[day-1,1] += Math.Abs(profit);
                }    
            }

            return values;
        }
    }
}
