/*
 * Computes the maximum money drawdown by replaying order P/L on top of the initial capital. Each
 * order's drawdown is written into its DD field as a non-positive number, and the deepest one is
 * returned as a positive value. The DD values stay on the orders after the call.
 */
using System;

namespace QuantAnalyzer.Stats.Metrics
{
    public class Drawdown : DatabankColumn
    {
        public Drawdown() : base(L.t("Drawdown"), "Decimal2PL", ValueTypes.Minimize, 0.0, 0.0, 10000.0)
        {
            setDependentOnTradingPeriod(true);
        }

        public override double compute(SQStats stats, StatsTypeCombination combination, OrdersList ordersList, SettingsMap settings, SQStats statsLong, SQStats statsShort)
        {
            double peak;
            double capital = peak = settings.getDouble(settings.get("MoneyManagement.InitialCapital"), 10000);
            for (int i = 0; i < ordersList.size(); i++)
            {
                Order order = ordersList.get(i);
                capital += order.PL;

                // DD is measured against the peak before this order. If capital is at or above
                // that peak, the value is zero.
                order.DD = Convert.ToSingle(specialSubtraction(peak, capital));

                if (capital > peak) peak = capital;
            }

            // Example: capital 10000 with P/L +500, -800, +200 gives DD 0, -800 and -600. The
            // minimum is -800, so the result is 800.
            double minDD = 99999999d;
            for (int i = 0; i < ordersList.size(); i++)
            {
                Order order = ordersList.get(i);
                if (order.DD < minDD) minDD = order.DD;
            }

            // An empty list would leave minDD at its sentinel, so this check returns 0 instead.
            if (ordersList.size() == 0) return 0;
            return round2(Math.Abs(minDD));
        }

        /// <summary>
        /// Returns the shortfall of equity below the peak as a negative number, or zero when equity
        /// is not below the peak.
        /// </summary>
        private static double specialSubtraction(double peak, double equity)
        {
            double res = peak - equity;
            if (res < 0d)
            {
                res = 0d;
            }
            return (-res);
        }

        public override CustomCellFormat getCustomFormat(sbyte direction, sbyte plType, sbyte sampleType, string value, ResultsGroup rg)
        {
            CustomCellFormat cellFormat = base.getCustomFormat(direction, plType, sampleType, value, rg);
            cellFormat.textStyle = "value-negative";
            return cellFormat;
        }
    }
}
