/*
 * Counts orders with PL above zero, without checking order type, and returns the count as a
 * double.
 */
using System;

namespace QuantAnalyzer.Stats.Metrics
{
    public class NumberOfProfits : DatabankColumn
    {
        public NumberOfProfits()
            : base(L.t("# of profits"), "Integer", ValueTypes.Maximize, 0.0, 0.0, 100.0)
        {
            setTooltip(L.t("Number of profits"));
            setWidth(70);
            setDependentOnTradingPeriod(true);
        }

        public override double compute(SQStats stats, StatsTypeCombination combination, OrdersList ordersList, SettingsMap settings, SQStats statsLong, SQStats statsShort)
        {
            int numberOfTrades = 0;
            for (int i = 0; i < ordersList.size(); i++)
            {
                Order order = ordersList.get(i);
                // Example: PL 10, 0, -3, 7 give 2. A zero PL is never counted here.
                if (order.PL > 0.0)
                    numberOfTrades++;
            }
            return Convert.ToDouble(numberOfTrades);
        }
    }
}
