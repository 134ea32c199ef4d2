using System;

namespace QuantAnalyzer.Stats.TradeAnalysis
{
    /// <summary>
    /// Wins/Losses profit by month chart
    /// </summary>
    public class WinLossPLByMonthChart : TradeAnalysisChart
    {
        public WinLossPLByMonthChart()
        {
            name = L.t("Wins/Losses Profit by month");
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

            // With no orders the caller still gets a colored, empty chart rather than null.
            if (orders == null)
            {
                return br;
            }

            double[,] tab = computeData(orders, plType, tradePeriod);

            //add in chart data
            for (int i = 0; i < tab.GetLength(0); i++)
            {
                // Labels come from monthToString with the 0-based row index, so it must use the
                // same 0..11 numbering as computeData.
                br.addValue("winners", monthToString(i), Convert.ToDecimal(tab[i, 0]));
                br.addValue("losers", monthToString(i), Convert.ToDecimal(tab[i, 1]));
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
            // One row per month; column 0 holds winning totals, column 1 losing totals as positive
            // values.
            double[,] tab = new double[12, 2]; // months X [0]->Profits [1]->Losses

            for (int i = 0; i < tab.GetLength(0); i++)
            {
                //reset month
                tab[i, 0] = 0;
                tab[i, 1] = 0;
            }

            //for each order
            for (int i = 0; i < orders.size(); i++)
            {
                Order order = orders.get(i);

                // SQTime.getMonth is treated as 1-based, so subtracting one maps January to row 0
                // and December to row 11; any other range throws IndexOutOfRangeException.
                int month = SQTime.getMonth(order.getTimeByPeriodType(tradePeriod)) - 1;
                double pl = order.getPLByType(plType);

                // Zero P/L goes to the losers branch but adds nothing; losses are summed as
                // magnitudes, so -40 and -60 in one month give 100.
                if (pl > 0)
                {
                    //profit
                    tab[month, 0] += pl;
                }
                else
                {
                    //loss
                    tab[month, 1] += Math.Abs(pl);
                }
            }

            return tab;
        }
    }
}
