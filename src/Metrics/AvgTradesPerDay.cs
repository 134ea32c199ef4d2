/*
 * Computes how many trades fall on each trading day from the NumberOfTrades and TotalTradingDays
 * stats. The column is marked Minimize.
 */
namespace QuantAnalyzer.Stats.Metrics
{
    public class AvgTradesPerDay : DatabankColumn
    {
        public AvgTradesPerDay()
            : base(L.t("Avg. Trades Per Day"), "Decimal2", ValueTypes.Minimize, 0.0, 0.0, 200.0)
        {
            setDependencies("TotalTradingDays");
            setDependencies("NumberOfTrades");
        }

        public override double compute(SQStats stats, StatsTypeCombination combination, OrdersList ordersList, SettingsMap settings, SQStats statsLong, SQStats statsShort)
        {
            int numberOfTrades = stats.getInt("NumberOfTrades");
            int totalTradingDays = stats.getInt("TotalTradingDays");

            // Example: 40 trades over 20 trading days gives 2, rounded to two decimals.
            return round2(safeDivide(numberOfTrades, totalTradingDays));
        }
    }
}
