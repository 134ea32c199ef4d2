/*
 * Counts orders by day of the month of the time that tradePeriod selects, and draws 31 bars for
 * days 1 to 31.
 */
namespace QuantAnalyzer.Stats.TradeAnalysis {
    public class TradesByDayChart:TradeAnalysisChart {

        public TradesByDayChart(){
            name = L.t("Trades by day");
        }

        public override AbstractChart draw(OrdersList orders,sbyte plType,sbyte tradePeriod){
            BarChart chart = new BarChart();
            if(orders==null){
                return chart;
            }
            
            int[] data = computeData(orders,plType,tradePeriod);
            for(int i=0;i<data.GetLength(0);i++){
                // The x value is i + 1, so bars read as days 1..31, and days with no orders still
                // get a 0 bar.
                chart.addValue(L.t("Trades"),i+1,(decimal)data[i]);  
            }

            return chart;
        }

        private int[] computeData(OrdersList orders,sbyte plType,sbyte tradePeriod){
            //xAxis 1..31
            int[] values = new int[31];
            int day;
            for(int i=0;i<values.GetLength(0);i++){
                values[i] = 0;
            }

            for(int i=0;i<orders.size();i++){
                day = SQTime.getDay(orders.get(i).getTimeByPeriodType(tradePeriod)); // day variable can be 1..31
                // Day d increments slot d - 1; a day outside 1..31 would throw
                // IndexOutOfRangeException.
                values[day-1]++;
            }

            return values;
        }
    }
}
