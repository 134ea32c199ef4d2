using System;

namespace QuantAnalyzer.Stats.TradeAnalysis
{
    /// <summary>
    /// Wins/Losses profit by weekday chart
    /// </summary>
    public class WinLossPLByWeekdayChart : TradeAnalysisChart
    {
        public WinLossPLByWeekdayChart()
        {
            name = L.t("Wins/Losses Profit by weekday");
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

            // A null list returns an empty but colored chart instead of null.
            if (orders == null)
            {
                return br;
            }

            double[,] tab = computeData(orders, plType, tradePeriod);

            //add in chart data
            for (int i = 0; i < tab.GetLength(0); i++)
            {
                // dayToString names the rows: 0 Sunday .. 6 Saturday.
                br.addValue("winners", dayToString(i), Convert.ToDecimal(tab[i, 0]));
                br.addValue("losers", dayToString(i), Convert.ToDecimal(tab[i, 1]));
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
            // Seven rows, one per weekday; column 0 sums wins, column 1 sums loss magnitudes.
            double[,] tab = new double[7, 2]; // days X [0]->Profits [1]->Losses

            for (int i = 0; i < tab.GetLength(0); i++)
            {
                //reset day type
                tab[i, 0] = 0;
                tab[i, 1] = 0;
            }

            //for each order
            for (int i = 0; i < orders.size(); i++)
            {
                Order order = orders.get(i);

                // Monday 1 .. Sunday 7 becomes 1..6 and Sunday 0, the rows dayToString names.
                int day = SQTime.getDayOfWeek(order.getTimeByPeriodType(tradePeriod)) % 7;
                double pl = order.getPLByType(plType);

                // A zero P/L trade falls into losers but changes no total; losses of -10 and -15
                // on one day give 25.
                if (pl > 0)
                {
                    //profit
                    tab[day, 0] += pl;
                }
                else
                {
                    //loss
                    tab[day, 1] += Math.Abs(pl);
                }
            }

            return tab;
        }
    }
}
