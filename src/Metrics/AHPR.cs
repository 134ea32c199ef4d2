namespace QuantAnalyzer.Stats.Metrics
{
    /// <summary>
    /// Column giving the arithmetic mean of the trades' percent returns.
    /// </summary>
    public class AHPR : DatabankColumn
    {
        public AHPR()
            : base(L.t("AHPR"), "Decimal2", ValueTypes.Maximize, 0.0, 0.0, 1.0)
        {
            setTooltip(L.t("Average Holding Period Return"));
        }

        public override double compute(SQStats stats, StatsTypeCombination combination, OrdersList ordersList, SettingsMap settings, SQStats statsLong, SQStats statsShort)
        {
            double sum = 0;
            for (int i = 0; i < ordersList.size(); i++)
            {
                sum += ordersList.get(i).PctPL;
            }

            // For example returns of 1 %, 2 % and -0.5 % give 0.83.
            return round2(safeDivide(sum, ordersList.size()));
        }
    }
}
