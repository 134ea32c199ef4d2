/*
 * Divides the NumberOfTrades stat by TotalTradingYears to give trades per year. Both inputs are
 * read from the stats map and declared as dependencies.
 */
namespace QuantAnalyzer.Stats.Metrics
{
    public class AvgTradesPerYear : DatabankColumn
    {
        public AvgTradesPerYear()
            : base(L.t("Avg. Trades Per Year"), "Decimal2", ValueTypes.Minimize, 0.0, 0.0, 2000.0)
        {
            setDependencies("NumberOfTrades");
            setDependencies("TotalTradingYears");
        }

        public override double compute(SQStats stats, StatsTypeCombination combination, OrdersList ordersList, SettingsMap settings, SQStats statsLong, SQStats statsShort)
        {
            int numberOfTrades = stats.getInt("NumberOfTrades");
            int totalTradingYears = stats.getInt("TotalTradingYears");

            // Example: 120 trades over 3 years gives 40, rounded to two decimals.
            return round2(safeDivide(numberOfTrades, totalTradingYears));
        }
    }
}
