/*
 * Shows the backtest duration in seconds as text, read from the group's special values rather than
 * computed from orders.
 */
namespace QuantAnalyzer.Stats.Metrics
{
    public class BacktestDuration : DatabankColumn
    {
        public BacktestDuration()
            : base(L.t("Backtest Duration (s)"), "Text", ValueTypes.Minimize, 0.0, 0.0, 200.0)
        {
           setTooltip(L.t("Backtest duration in seconds"));
        }

        public override string getValue(ResultsGroup results, string resultKey, sbyte direction, sbyte plType, sbyte sampleType)
        {
            // Ignores key, direction, P/L type and sample, and passes 0 as the default for a
            // missing value.
            return results.getspecialValues().getDouble(SpecialValues.BacktestDuration, 0).ToString();
        }
    }
}
