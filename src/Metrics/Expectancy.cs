/*
 * Computes average net profit per trade from the NetProfit and NumberOfTrades stats, reading the
 * trade count as a double. The result is rounded to two decimals.
 */
namespace QuantAnalyzer.Stats.Metrics
{
    public class Expectancy : DatabankColumn
    {
        public Expectancy()
            : base(L.t("Expectancy"), "Decimal2", ValueTypes.Maximize, 0.0, 0.0, 40.0)
        {
            setDependencies("NetProfit");
            setDependencies("NumberOfTrades");
        }

        public override double compute(SQStats stats, StatsTypeCombination combination, OrdersList ordersList, SettingsMap settings, SQStats statsLong, SQStats statsShort)
        {
            double netProfit = stats.getDouble("NetProfit");
            double numberOfTrades = stats.getDouble("NumberOfTrades");

            // Example: 1000 profit over 8 trades gives 125.
            return round2(safeDivide(netProfit, numberOfTrades));
        }
    }
}
