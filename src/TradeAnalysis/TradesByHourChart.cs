/*
 * Counts orders by hour of day of the time that tradePeriod selects, and draws 24 bars.
 */
namespace QuantAnalyzer.Stats.TradeAnalysis {
    public class TradesByHourChart:TradeAnalysisChart {

        public TradesByHourChart(){
            name = L.t("Trades by hour");
        }

        public override AbstractChart draw(OrdersList orders,sbyte plType,sbyte tradePeriod){
            BarChart chart = new BarChart();
            if(orders==null){
                return chart;
            }
            
            int[] data = computeData(orders,plType,tradePeriod);
            for(int i=0;i<data.GetLength(0);i++){
                // The x value is the slot index itself, so hours run 0..23, and empty hours still
                // get a 0 bar.
                chart.addValue(L.t("Trades"),i,(decimal)data[i]);  
            }

            return chart;
        }

        private int[] computeData(OrdersList orders,sbyte plType,sbyte tradePeriod){
            //xAxis 0..23
            int[] values = new int[24];
            int time;

            for(int i=0;i<values.GetLength(0);i++){
                values[i] = 0;
            }

            for(int i=0;i<orders.size();i++){
                time = SQTime.getHour(orders.get(i).getTimeByPeriodType(tradePeriod)); // hour variable can be 0..23
                // Each order adds one to its hour's slot; an hour outside 0..23 would throw
                // IndexOutOfRangeException.
                values[time]++;
                
            }

            return values;
        }
    }
}
