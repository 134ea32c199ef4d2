namespace QuantAnalyzer.Stats.Metrics
{
    /// <summary>
    /// Column giving the annual % return (average yearly net profit as a percent of the initial
    /// capital) divided by the maximum drawdown in %.
    /// </summary>
    public class AnnualPctReturnDDRatio : DatabankColumn
    {
        public AnnualPctReturnDDRatio()
            : base(L.t("Annual % / Max DD %"), "Decimal2", ValueTypes.Maximize, 0.0, 0.0, 10.0)
        {
            setDependencies("AvgProfitPerYear");
            setDependencies("DrawdownPct");
            setTooltip(L.t("Annual % Return / Max Drawdown %"));
        }

        public override double compute(SQStats stats, StatsTypeCombination combination, OrdersList ordersList, SettingsMap settings, SQStats statsLong, SQStats statsShort)
        {
            // Falls back to 10000 when no initial capital is configured, as DrawdownPct does.
            double initialCapital = settings.getDouble(settings.get("MoneyManagement.InitialCapital"), 10000);
            double annualPctReturn = safeDivide(stats.getDouble("AvgProfitPerYear"), initialCapital) * 100;

            // For example 2000 a year on 10000 is 20 %, and with a 10 % drawdown gives 2.00.
            return round2(safeDivide(annualPctReturn, stats.getDouble("DrawdownPct")));
        }
    }
}
