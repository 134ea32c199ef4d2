using System;

namespace QuantAnalyzer.Stats.TradeAnalysis
{
    /// <summary>
    /// Wins/Losses profit by hour chart
    /// </summary>
    public class WinLossPLByHourChart : TradeAnalysisChart
    {
        public WinLossPLByHourChart()
        {
            name = L.t("Wins/Losses Profit by hour");
        }

        /// <summary>
        /// Draws this chart type based on the orders list
        /// </summary>
        /// <param name="orders">the orders</param>
        public override AbstractChart draw(OrdersList orders, sbyte plType, sbyte tradePeriod)
        {
            BarChart br = new BarChart();

            br.setCategoryColor("winners", ChartsConst.COLOR_GREEN);
            br.setCategoryColor("losers", ChartsConst.COLOR_RED);

            // A null list still yields an empty chart with both series colors set, never null.
            if (orders == null)
            {
                return br;
            }

            // Rows come back in hour order, so the category key i is the hour of day itself.
            double[,] tab = computeData(orders, plType, tradePeriod);

            //add in chart data
            for (int i = 0; i < tab.GetLength(0); i++)
            {
                br.addValue("winners", i, Convert.ToDecimal(tab[i, 0]));
                br.addValue("losers", i, Convert.ToDecimal(tab[i, 1]));
            }

            return br;
        }


        /// <summary>
        /// Computes the data 
        /// </summary>
        /// <param name="orders">orders</param>
        /// <param name="plType">profit type</param>
        /// <returns>the data</returns>
        private double[,] computeData(OrdersList orders, sbyte plType, sbyte tradePeriod)
        {
            // Losses are stored as positive magnitudes, e.g. trades of +50, -20 and -30 in one
            // hour give row [50, 50].
            double[,] tab = new double[24, 2]; // hours X [0]->Profits [1]->Losses

            for (int i = 0; i < tab.GetLength(0); i++)
            {
                //reset hour
                tab[i, 0] = 0;
                tab[i, 1] = 0;
            }

            //for each order
            for (int i = 0; i < orders.size(); i++)
            {
                Order order = orders.get(i);

                // SQTime.getHour is used directly as the row index, so it must return 0..23 or the
                // array write throws IndexOutOfRangeException.
                int hour = SQTime.getHour(order.getTimeByPeriodType(tradePeriod));
                double pl = order.getPLByType(plType);

                // Only strictly positive P/L counts as a win; a zero P/L trade lands in the losers
                // column but adds nothing, since Math.Abs(0) is 0.
                if (pl > 0)
                {
                    //profit
                    tab[hour, 0] += pl;
                }
                else
                {
                    //loss
                    tab[hour, 1] += Math.Abs(pl);
                }
            }

            return tab;
        }
    }
}
