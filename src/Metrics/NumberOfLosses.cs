/*
 * Counts non-pending orders whose PL is zero or negative.
 */
namespace QuantAnalyzer.Stats.Metrics
{
    public class NumberOfLosses : DatabankColumn
    {
        public NumberOfLosses()
            : base(L.t("# of losses"), "Integer", ValueTypes.Minimize, 0.0, 0.0, 100.0)
        {
            setTooltip(L.t("Number of losses"));
            setWidth(70);
            setDependentOnTradingPeriod(true);
        }

        public override double compute(SQStats stats, StatsTypeCombination combination, OrdersList ordersList, SettingsMap settings, SQStats statsLong, SQStats statsShort)
        {
            int numberOfLosses = 0;
            for (int i = 0; i < ordersList.size(); i++)
            {
                Order order = ordersList.get(i);
                // Break-even orders count as losses here, while NumberOfProfits needs PL above
                // zero. Example: PL -5, 0, 12 on non-pending orders give 2.
                if ((order.PL <= 0.0) && (!order.isPendingOrder()))
                    numberOfLosses++;
            }
            return numberOfLosses;
        }
    }
}
