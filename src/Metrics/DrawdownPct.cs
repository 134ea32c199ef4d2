/*
 * Computes the maximum drawdown as a percentage of the running peak capital. It replays order P/L
 * from the initial capital and stores each order's money drawdown in DD and its percentage in
 * PctDD. It then returns the deepest PctDD as a positive number; an empty list returns 0.
 */
using System;

namespace QuantAnalyzer.Stats.Metrics
{
    public class DrawdownPct : DatabankColumn
    {

        public DrawdownPct() : base(L.t("Max DD %"), "Decimal2Pct", ValueTypes.Minimize, 0.0, 0.0, 100.0)
        {
            setTooltip(L.t("Max Drawdown in %"));
        }

        public override double compute(SQStats stats, StatsTypeCombination combination, OrdersList ordersList, SettingsMap settings, SQStats statsLong, SQStats statsShort)
        {
            double peak = settings.getDouble(settings.get("MoneyManagement.InitialCapital"), 10000);
            double maxPctDD = 0;
            double capital = peak;
            double pctCapital = 0;
            for (int i = 0; i < ordersList.size(); i++)
            {
                Order order = ordersList.get(i);
                capital += order.PL;
                pctCapital += order.PctPL;

                order.DD = (float)specialSubtraction(peak, capital);
                // The peak used here is the one before this order updates it. Example: peak 10500
                // and capital 9700 give DD -800 and PctDD -800 / 105, about -7.62.
                order.PctDD = (float)this.getPercentageDD(order.DD, peak);

                if (capital > peak)
                    peak = capital;

                if (pctCapital > maxPctDD)
                    maxPctDD = pctCapital;
            }

            double minDD = 99999999d;
            for (int i = 0; i < ordersList.size(); i++)
            {
                Order order = ordersList.get(i);
                if (order.PctDD < minDD)
                    minDD = order.PctDD;
            }

            if (ordersList.size() == 0)
                return 0;
            return round2(Math.Abs(minDD));
        }

        private double specialSubtraction(double peak, double equity)
        {
            double res = peak - equity;
            if (res < 0)
                res = 0;

            return -res;
        }

        /// <summary>
        /// Expresses a non-positive drawdown as a percentage of equity, and returns -1 when equity
        /// is zero or negative.
        /// </summary>
        private double getPercentageDD(double pl, double equity)
        {
            if (equity <= 0 || pl > equity)
                return -1;

            return pl / (equity / 100.0);
        }
    }
}
