/*
 * Text column that shows the group's name whatever key, direction, P/L type or sample is
 * requested.
 */
namespace QuantAnalyzer.Stats.Metrics
{
    public class ResultsName : DatabankColumn
    {
        public ResultsName() : base(L.t("Results Name"), "Text", ValueTypes.Maximize, 0.0, 0.0, 0.0) {
            setWidth(170);
        }

        public override string getValue(ResultsGroup results, string resultKey, sbyte direction, sbyte plType, sbyte sampleType)
        {
            return results.getName();
        }
    }
}
