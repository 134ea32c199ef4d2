namespace QuantAnalyzer
{
    /// <summary>
    /// Defines the parts of the data a strategy is evaluated on.
    /// </summary>
    public class SampleTypes
    {
        /// <summary>
        /// FullSample is sbyte.MaxValue, well apart from the in-sample and out-of-sample codes.
        /// </summary>
        public const sbyte FullSample = 127;
        public const sbyte InSample = 10;
        public const sbyte OutOfSample = 20;

        /// <summary>
        /// Callers that loop over this array see the full sample first.
        /// </summary>
        public static sbyte[] types() {
            return new sbyte[] { FullSample, InSample, OutOfSample };
        }

        public static string typeToString(sbyte type) {
            if (type == SampleTypes.InSample) {
                return "IS";
            }
            if (type == SampleTypes.OutOfSample) {
                return "OOS";
            }
            // Any code that is neither IS nor OOS prints as the full sample, including invalid
            // ones.
            return "Full Sample";
        }
    }
}
