namespace QuantAnalyzer
{
    /// <summary>
    /// Defines which time of a trade assigns it to a period.
    /// </summary>
    public class TradingPeriodTypes
    {
        /// <summary>
        /// These two values say whether a trade falls into a period by when it opened or when it
        /// closed.
        /// </summary>
        public const sbyte OpenTime = 1;
        public const sbyte CloseTime = 2;
    }
}
