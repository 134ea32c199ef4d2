namespace QuantAnalyzer.Stats.Metrics
{
    /// <summary>
    /// Column giving the average length of the runs of consecutive orders with P/L below zero.
    /// </summary>
    public class AvgConsecLosses : DatabankColumn
    {
        public AvgConsecLosses()
            : base(L.t("Avg. Consec. Losses"), "Decimal2", ValueTypes.Minimize, 0.0, 0.0, 20.0)
        {
            setTooltip(L.t("Average Consecutive Losses"));
        }

        public override double compute(SQStats stats, StatsTypeCombination combination, OrdersList ordersList, SettingsMap settings, SQStats statsLong, SQStats statsShort)
        {
            int losses = 0;
            int runs = 0;
            for (int i = 0; i < ordersList.size(); i++)
            {
                // A loss as MaxConsecLosses counts it; a run starts at a loss after anything else.
                // For example -, -, +, - gives runs of 2 and 1, so 1.5.
                if (ordersList.get(i).PL < 0)
                {
                    losses++;
                    if (i == 0 || ordersList.get(i - 1).PL >= 0) runs++;
                }
            }

            return round2(safeDivide(losses, runs));
        }
    }
}
