/*
 * Builds a pie chart of how many orders made a profit against how many made a loss, judged by the
 * P/L measure that plType selects.
 */
namespace QuantAnalyzer.Stats.TradeAnalysis {
    public class PLChart : TradeAnalysisChart {

        public PLChart(){
            name = L.t("Profit/Loss");
        }

        public override AbstractChart draw(OrdersList orders,sbyte plType,sbyte tradePeriod){
            PieChart chart = new PieChart();
            if(orders==null){
                return chart;
            }
            
            int[] data = computeData(orders,plType);
            chart.addValue(L.t("Profit"),data[0],ChartsConst.COLOR_GREEN);
            chart.addValue(L.t("Loss"),data[1],ChartsConst.COLOR_RED);

            return chart;
        }

        private int[] computeData(OrdersList orders,sbyte plType){
            int[] values = new int[2];
            for(int i=0;i<values.Length;i++){
                values[i] = 0;
            }
            for(int i=0;i<orders.size();i++){
                // Zero P/L counts as profit, so the two counts always add up to orders.size(). The
                // win/loss bar charts use > 0 instead and put zeros with the losers.
                if(orders.get(i).getPLByType(plType) >= 0){
                    values[0]++;
                }else{
                    values[1]++;
                }
            }
            return values;
        }


    }
}
