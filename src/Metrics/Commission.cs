/*
 * Sums the CommSwap field of every order in the list and rounds the total to two decimals.
 */
namespace QuantAnalyzer.Stats.Metrics
{
    public class Commission : DatabankColumn
    {
        public Commission()
            : base(L.t("Commission"), "Decimal2PL", ValueTypes.Minimize, 0.0, 0.0, 5.0)
        {
        }

        public override double compute(SQStats stats, StatsTypeCombination combination, OrdersList ordersList, SettingsMap settings, SQStats statsLong, SQStats statsShort)
        {
            double commission = 0;

            for (int i = 0; i < ordersList.size(); i++)
            {
                Order order = ordersList.get(i);
                // No order type is skipped, so CommSwap on balance or pending orders also counts.
                commission += order.CommSwap;
            }

            return SQUtils.round2(commission);
        }
    }
}
