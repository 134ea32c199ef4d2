/*
 * Editable text column whose cell content is built by MiniEquityChartComputer from the result key
 * and sample type. Direction and P/L type are not passed on.
 */
namespace QuantAnalyzer.Stats.Metrics
{
    public class MiniEquityChart : DatabankColumn
    {
        public MiniEquityChart()
            : base(L.t("Mini equity chart"), "Text", ValueTypes.Minimize, 0.0, 0.0, 0.0)
        {
            setWidth(150);
            setEditable(true);
        }

        public override string getValue(ResultsGroup results, string resultKey, sbyte direction, sbyte plType, sbyte sampleType)
        {
            return MiniEquityChartComputer.getValue(results, resultKey, sampleType);
        }
    }
}
