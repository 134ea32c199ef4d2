/*
 * Counts winning and losing orders for each calendar month and draws them as two bar categories
 * per month. computeData fills a 12 by 2 array, with column 0 for winners and column 1 for losers.
 * draw labels each row through monthToString.
 */
using System;

namespace QuantAnalyzer.Stats.TradeAnalysis {
    public class WinLossCountByMonthChart : TradeAnalysisChart {

        public WinLossCountByMonthChart(){
            name = L.t("Wins/Losses by month");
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
                // The 0-based row index goes to monthToString for both categories, so each month's
                // winners and losers share a label.
                chart.addValue("winners",monthToString(i),System.Convert.ToDecimal(data[i,0]));
                chart.addValue("losers",monthToString(i),System.Convert.ToDecimal(data[i,1])); 
            }

            return chart;
        }

        private int[,] computeData(OrdersList orders,sbyte plType,sbyte tradePeriod){
            //xAxis 0..11 Jan-Dec
            int[,] values = new int[12,2];
            int month;

            for(int i=0;i<values.GetLength(0);i++){
                values[i,0] = 0;
                values[i,1] = 0;
            }

            for(int i=0;i<orders.size();i++){
                Order order = orders.get(i);
                month = SQTime.getMonth(order.getTimeByPeriodType(tradePeriod))-1; // month can be 0 to 11
                // Only P/L above zero counts as a win; zero P/L goes to the losers column. For
                // example, an order whose getMonth gives 3 with P/L 0 adds one to values[2,1].
                if(order.getPLByType(plType) > 0){
                    values[month,0]++;
                }else{
                    values[month,1]++;
                }    
            }

            return values;
        }
    }
}
