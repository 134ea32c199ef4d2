/*
 * Divides the NumberOfTrades stat by TotalTradingMonths to give trades per month. The value type
 * is set to Minimize, and both inputs are declared as dependencies.
 */
namespace QuantAnalyzer.Stats.Metrics
{
    public class AvgTradesPerMonth : DatabankColumn
    {
        public AvgTradesPerMonth()
            : base(L.t("Avg. Trades Per Month"), "Decimal2", ValueTypes.Minimize, 0.0, 0.0, 1000.0)
        {
            setDependencies("NumberOfTrades");
            setDependencies("TotalTradingMonths");
        }

        public override double compute(SQStats stats, StatsTypeCombination combination, OrdersList ordersList, SettingsMap settings, SQStats statsLong, SQStats statsShort)
        {
            int numberOfTrades = stats.getInt("NumberOfTrades");
            int totalTradingMonths = stats.getInt("TotalTradingMonths");

            // Example: 60 trades over 12 months gives 5 after safeDivide and two-decimal rounding.
            return round2(safeDivide(numberOfTrades, totalTradingMonths));
        }
    }
}
