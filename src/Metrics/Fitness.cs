namespace QuantAnalyzer.Stats.Metrics
{
    /// <summary>
    /// Column that always shows the value from the Portfolio sub-result.
    /// </summary>
    public class Fitness : DatabankColumn
    {
        public Fitness()
            : base(L.t("Fitness"), "Decimal2", ValueTypes.Maximize, 0.0, 0.0, 1.0)
        {
            setTooltip(L.t("Fitness rank"));
            setWidth(45);
        }

        public override string getValue(ResultsGroup results, string resultKey, sbyte direction, sbyte plType, sbyte sampleType)
        {
            // Ignores the requested key, direction and P/L type, and uses the portfolio, both
            // directions and money.
            return base.getValue(results, "Portfolio", Directions.Both, PlTypes.Money, sampleType);
        }
    }
}
