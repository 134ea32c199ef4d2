/*
 * Counts long orders by profit and loss for a two-slice pie chart. computeData walks the list,
 * skips every order that isLongMQL4 rejects, and splits the rest by the sign of the P/L that
 * plType selects.
 */
namespace QuantAnalyzer.Stats.TradeAnalysis {
    /// <summary>
    /// Pie chart of profit against loss counts of the long trades.
    /// </summary>
    public class PLLongChart : TradeAnalysisChart {

        public PLLongChart(){
            name = L.t("Long Profit/Loss");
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
                // Only isLongMQL4 decides; balance orders get no special case here, unlike in the
                // long/short charts.
                if(!orders.get(i).isLongMQL4()) continue;
                // Zero P/L counts as profit, so the slices add up to the number of long orders.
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
