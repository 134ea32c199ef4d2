namespace QuantAnalyzer.Stats.Metrics
{
    /// <summary>
    /// Column giving the average length of the runs of consecutive orders with P/L above zero.
    /// </summary>
    public class AvgConsecWins : DatabankColumn
    {
        public AvgConsecWins()
            : base(L.t("Avg. Consec. Wins"), "Decimal2", ValueTypes.Maximize, 0.0, 0.0, 20.0)
        {
            setTooltip(L.t("Average Consecutive Wins"));
        }

        public override double compute(SQStats stats, StatsTypeCombination combination, OrdersList ordersList, SettingsMap settings, SQStats statsLong, SQStats statsShort)
        {
            int wins = 0;
            int runs = 0;
            for (int i = 0; i < ordersList.size(); i++)
            {
                // A win as MaxConsecWins counts it; a run starts at a win after anything else.
                // For example +, +, -, + gives runs of 2 and 1, so 1.5.
                if (ordersList.get(i).PL > 0)
                {
                    wins++;
                    if (i == 0 || ordersList.get(i - 1).PL <= 0) runs++;
                }
            }

            return round2(safeDivide(wins, runs));
        }
    }
}
