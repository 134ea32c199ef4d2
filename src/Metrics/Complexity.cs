/*
 * Shows a result's complexity as an integer string. It takes the value from the selected
 * sub-result if that holds one, and otherwise from the group's special values.
 */
namespace QuantAnalyzer.Stats.Metrics
{
    public class Complexity : DatabankColumn
    {
        public Complexity()
            : base(L.t("Complexity"), "Integer", ValueTypes.Minimize, 0.0, 0.0, 100.0)
        {
            
        }

        public override string getValue(ResultsGroup results, string resultKey, sbyte direction, sbyte plType, sbyte sampleType)
        {
            if (results.subResult(resultKey).containsKey(SpecialValues.Complexity))
                return results.subResult(resultKey).getInt(SpecialValues.Complexity).ToString();

            // Fallback for sub-results without their own value, with 0 passed as the default.
            return results.getspecialValues().getInt(SpecialValues.Complexity, 0).ToString();
        }
    }
}
