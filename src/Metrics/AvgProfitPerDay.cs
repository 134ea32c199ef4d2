namespace QuantAnalyzer.Stats.Metrics
{
    /// <summary>
    /// Column showing net profit spread evenly over the trading days.
    /// </summary>
    public class AvgProfitPerDay : DatabankColumn
    {
        public AvgProfitPerDay()
            : base(L.t("Avg. Profit Per Day"), "Decimal2PL", ValueTypes.Maximize, 0.0, 0.0, 200.0)
        {
            setDependencies("TotalTradingDays");
            setDependencies("NetProfit");
        }

        public override double compute(SQStats stats, StatsTypeCombination combination, OrdersList ordersList, SettingsMap settings, SQStats statsLong, SQStats statsShort)
        {
            double netProfit = stats.getDouble("NetProfit");
            int totalTradingDays = stats.getInt("TotalTradingDays");

            // For example 300 over 30 days gives 10.00.
            return round2(safeDivide(netProfit, totalTradingDays));
        }
    }
}
