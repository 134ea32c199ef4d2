namespace QuantAnalyzer.Stats.Metrics
{
    /// <summary>
    /// Column giving gross loss divided by the number of losing trades.
    /// </summary>
    public class AvgLoss : DatabankColumn
    {
        public AvgLoss()
            : base(L.t("Avg. Loss"), "Decimal2PL", ValueTypes.Minimize, 0.0, -200.0, 0.0)
        {
            setDependencies("NumberOfLosses");
            setDependencies("GrossLoss");
            setTooltip(L.t("Average Losing Trade"));
        }

        public override double compute(SQStats stats, StatsTypeCombination combination, OrdersList ordersList, SettingsMap settings, SQStats statsLong, SQStats statsShort)
        {
            double loss = stats.getDouble("GrossLoss");
            int nrLossTrades = stats.getInt("NumberOfLosses");

            // For example a gross loss of -600 over 3 losers gives -200.00.
            return round2(safeDivide(loss, nrLossTrades));
        }
    }
}
