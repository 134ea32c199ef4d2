/*
 * Builds one five-column summary row (year label, net profit, profit factor, trade count, win
 * percentage) for the orders of one year, or of every year. One pass over the orders picks each
 * order's time by trade period and its profit by PL type. It adds to the total, the net profit and
 * separate win and loss sums. The ratios are then worked out from those sums and formatted as
 * strings.
 */
using System.Collections.Generic;

namespace QuantAnalyzer.Stats
{
    public static class AnnualStatsComputer
    {
        /// <summary>
        /// Passing 0 as the year turns off the year filter: every order counts and the row is
        /// labelled "All".
        /// </summary>
        public static int YEAR_ALL = 0;
        public static string twoDFormat = "0.00";

        public static List<string> compute(int year, OrdersList orders, sbyte plType, sbyte tradePeriod)
        {
            List<string> arr = new List<string>();
            int total = 0;
            double profit = 0;
            double profitPos = 0;
            double profitNeg = 0;
            double pf = 0;
            int profitPosC = 0;
            int profitNegC = 0;
            double percentWin = 0;
            double pl = 0;
            {
                for (int i = 0; i < orders.size(); i++)
                {
                    Order order = orders.get(i);
                    var time = order.getTimeByPeriodType(tradePeriod);
                    if (year == YEAR_ALL || SQTime.getYear(time) == year)
                    {
                        total++;
                        pl = order.getPLByType(plType);
                        profit += pl;
                        // Trades with zero profit count in the total but as neither a win nor a
                        // loss. With 3 wins, 1 loss and 2 flat trades, percentWin is 3/4*100 = 75.
                        if (pl > 0)
                        {
                            profitPosC++;
                            profitPos += System.Math.Abs(pl);
                        }
                        else if (pl < 0)
                        {
                            profitNegC++;
                            profitNeg += System.Math.Abs(pl);
                        }
                        
                    }
                }
            }
            if (total == 0)
            {
                percentWin = 0;
            }
            else
            {
                percentWin = SQUtils.safeDivide(profitPosC, profitPosC + profitNegC)*100;
            }

            if (total == 0)
            {
                pf = 0;
            }

            if (profitPos == 0)
            {
                pf = 0;
            }


            // With no losses the factor is capped at 5 when there are more than 10 trades and
            // some profit, otherwise 0.
            if (profitNeg == 0)
            {
                if (total > 10 && profitPos > 0)
                {
                    pf = 5;
                }
                else
                {
                    pf = 0;
                }
            }
            else
            {
                // Example: wins summing to 300 and losses summing to 150 give a factor of 2.
                pf = profitPos/profitNeg;
            }

            arr.Add(year == YEAR_ALL ? "All" : year + "");
            arr.Add(PlTypes.printPL(profit, plType));
            // The profit factor is formatted with SQUtils.d2, while profit and percentage go
            // through PlTypes.printPL.
            arr.Add(SQUtils.d2(pf));
            arr.Add(total + "");
            // printPL with the percent type adds the percent sign.
            arr.Add(PlTypes.printPL(percentWin, PlTypes.Percent));

            return arr;
        }
    }
}
