/*
 * Counts the orders for which isFilledOrder returns true. Other columns here read a stat under the
 * NumberOfTrades key.
 */
namespace QuantAnalyzer.Stats.Metrics
{
    public class NumberOfTrades : DatabankColumn
    {
        public NumberOfTrades()
            : base(L.t("# of trades"), "Integer", ValueTypes.Aproximate, 0.0, 0.0, 100.0)
        {
            setWidth(70);
            setTooltip(L.t("Number of trades"));
            setDependentOnTradingPeriod(true);
        }

        public override double compute(SQStats stats, StatsTypeCombination combination, OrdersList ordersList, SettingsMap settings, SQStats statsLong, SQStats statsShort)
        {
            int numberOfTrades = 0;
            for (int i = 0; i < ordersList.size(); i++)
            {
                Order order = ordersList.get(i);
                // Example: five orders of which three are filled give 3.
                if (order.isFilledOrder())
                    numberOfTrades++;
            }

            return numberOfTrades;
        }
    }
}
