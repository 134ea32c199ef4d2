/*
 * Computes the maximum drawdown in pips by accumulating each order's PipsPL from zero. Each
 * order's drawdown below the running pip peak is stored in PipsDD, and the deepest one is returned
 * as a positive value.
 */
using System;
using System.Linq;

namespace QuantAnalyzer.Stats.Metrics
{
    public class DrawdownPips : DatabankColumn
    {
        public DrawdownPips() : base(L.t("Max DD pips"), "Decimal2Pips", ValueTypes.Minimize, 0.0, 0.0, 1000.0)
        {
            setTooltip(L.t("Max Drawdown in pips"));
            setDependentOnTradingPeriod(true);
        }

        public override double compute(SQStats stats, StatsTypeCombination combination, OrdersList ordersList, SettingsMap settings, SQStats statsLong, SQStats statsShort)
        {
            double peak = 0;
            double equity = 0;
            for (int i = 0; i < ordersList.size(); i++)
            {
                Order order = ordersList.get(i);
                equity += order.PipsPL;

                // Example: PipsPL +30, -50, +10 gives equity 30, -20, -10 and PipsDD 0, -50, -40,
                // so the result is 50.
                order.PipsDD = (float)specialSubtraction(peak, equity);

                if (equity > peak)
                    peak = equity;
            }

            double maxDD = 99999999d;
            for (int i = 0; i < ordersList.size(); i++)
            {
                Order order = ordersList.get(i);
                maxDD = Math.Min(maxDD, order.PipsDD);
            }

            // Checked after the scan, so an empty list returns 0 instead of the sentinel.
            if (ordersList.size() == 0)
                return 0;
            return round2(Math.Abs(maxDD));
        }

        private double specialSubtraction(double peak, double equity)
        {
            double res = peak - equity;
            if (res < 0)
                res = 0;

            return -res;
        }
    }
}
