/*
 * Shows the number of trades minus the strategy complexity, clamped at zero. The trade count comes
 * from the in-sample, money, both-directions stats of the chosen sub-result. Complexity is
 * resolved the same way the Complexity column does it.
 */
namespace QuantAnalyzer.Stats.Metrics
{
    public class DegreesOfFreedom : DatabankColumn
    {
        public DegreesOfFreedom()
            : base(L.t("Degrees of freedom"), "Integer", ValueTypes.Minimize, 0.0, 0.0, 100.0)
        {

        }

        public override string getValue(ResultsGroup results, string resultKey, sbyte direction, sbyte plType, sbyte sampleType)
        {
            int complexity = getComplexity(results, resultKey);
            int numOfTrades = getNumberOfTrades(results, resultKey);
            // Example: 50 trades with complexity 8 give 42. 5 trades with complexity 8 give -3,
            // which the next check raises to 0.
            int dof = numOfTrades - complexity;
            if (dof < 0) {
                dof = 0;
            }

            return dof.ToString();
        }

        private int getNumberOfTrades(ResultsGroup results, string resultKey) {
            // Reads the trade count from the in-sample money stats of both directions. If those
            // stats are missing, the count is 0.
            SQStats stats = results.subResult(resultKey).stats(Directions.Both, PlTypes.Money, SampleTypes.InSample);

            if (stats != null)
            {
                return stats.getInt("NumberOfTrades", 0);
            }

            return 0;
        }

        /// <summary>
        /// Prefers the sub-result's own complexity and falls back to the group-level value, with 0
        /// as the default.
        /// </summary>
        private int getComplexity(ResultsGroup results, string resultKey)
        {
            if (results.subResult(resultKey).containsKey(SpecialValues.Complexity))
                return results.subResult(resultKey).getInt(SpecialValues.Complexity);

            return results.getspecialValues().getInt(SpecialValues.Complexity, 0);
        }
    }
}
