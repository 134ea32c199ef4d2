/*
 * Reads the NetProfit and NumberOfTrades stats declared in the constructor and turns them into a
 * per-trade average for this databank column.
 */
namespace QuantAnalyzer.Stats.Metrics
{
    /// <summary>
    /// Column dividing the NetProfit stat by the number of trades.
    /// </summary>
    public class AvgTrade : DatabankColumn
    {
        public AvgTrade()
            : base(L.t("Avg. Trade"), "Decimal2PL", ValueTypes.Maximize, 0.0, 0.0, 200.0)
        {
            setDependencies("NumberOfTrades");
            setDependencies("NetProfit");
            setTooltip(L.t("Average Trade"));
        }

        public override double compute(SQStats stats, StatsTypeCombination combination, OrdersList ordersList, SettingsMap settings, SQStats statsLong, SQStats statsShort)
        {
            double profit = stats.getDouble("NetProfit");
            int nrTrades = stats.getInt("NumberOfTrades");

            // Rounds to four decimals, unlike the two used by round2. For example, 1000 profit
            // over 8 trades gives 125.
            return SQUtils.round(safeDivide(profit, nrTrades), 4);
        }
    }
}
