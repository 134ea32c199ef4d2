/*
 * Counts orders that are pending and closed with a P/L of exactly zero, which is this column's
 * measure of canceled trades.
 */
namespace QuantAnalyzer.Stats.Metrics
{
    public class NumberOfCanceled : DatabankColumn
    {
        public NumberOfCanceled()
            : base(L.t("# of canceled"), "Integer", ValueTypes.Aproximate, 0.0, 0.0, 100.0)
        {
            setTooltip(L.t("Number of canceled trades"));
            setWidth(70);
        }

        public override double compute(SQStats stats, StatsTypeCombination combination, OrdersList ordersList, SettingsMap settings, SQStats statsLong, SQStats statsShort)
        {
            int nrTrades = 0;
            for (int i = 0; i < ordersList.size(); i++)
            {
                Order order = ordersList.get(i);
                // Example: three pending orders with PL 0, 0 and 15 give 2. Non-pending orders
                // never count here.
                if ((order.isPendingOrder()) && (order.PL == 0.0))
                    nrTrades++;
            }
            return nrTrades;
        }
    }
}
