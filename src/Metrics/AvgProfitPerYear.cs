/*
 * Computes average net profit per trading year by dividing the NetProfit stat by
 * TotalTradingYears. The constructor declares both as dependencies.
 */
namespace QuantAnalyzer.Stats.Metrics
{
    public class AvgProfitPerYear : DatabankColumn
    {
        public AvgProfitPerYear()
            : base(L.t("Avg. Profit Per Year"), "Decimal2PL", ValueTypes.Maximize, 0.0, 0.0, 200.0)
        {
            setDependencies("TotalTradingYears");
            setDependencies("NetProfit");
        }

        public override double compute(SQStats stats, StatsTypeCombination combination, OrdersList ordersList, SettingsMap settings, SQStats statsLong, SQStats statsShort)
        {
            double netProfit = stats.getDouble("NetProfit");
            int totalTradingYears = stats.getInt("TotalTradingYears");

            // Example: 5000 profit over 4 years gives 1250. The next line rounds the quotient to
            // two decimals.
            double ret = safeDivide(netProfit, totalTradingYears);
            return round2(ret);
        }
    }
}
