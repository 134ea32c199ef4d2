/*
 * Computes average net profit per trading month from two stats, NetProfit and TotalTradingMonths,
 * which the constructor declares as dependencies.
 */
namespace QuantAnalyzer.Stats.Metrics
{
    public class AvgProfitPerMonth : DatabankColumn
    {
        public AvgProfitPerMonth()
            : base(L.t("Avg. Profit Per Month"), "Decimal2PL", ValueTypes.Maximize, 0.0, 0.0, 200.0)
        {
            setDependencies("TotalTradingMonths");
            setDependencies("NetProfit");
        }

        public override double compute(SQStats stats, StatsTypeCombination combination, OrdersList ordersList, SettingsMap settings, SQStats statsLong, SQStats statsShort)
        {
            double netProfit = stats.getDouble("NetProfit");
            int totalTradingMonths = stats.getInt("TotalTradingMonths");

            // safeDivide does the division, then the result is rounded to two decimals. For
            // example, 1200 profit over 12 months gives 100.
            return round2(safeDivide(netProfit, totalTradingMonths));
        }
    }
}
