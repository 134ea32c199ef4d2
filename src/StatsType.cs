namespace QuantAnalyzer.Stats
{
	/// <summary>
	/// The stats type the analyzer's views show.
	/// </summary>
	public class StatsType
	{
		/// <summary>
		/// The windows show money, as the equity chart's "Equity ($)".
		/// </summary>
		public const sbyte PLType = PlTypes.Money;
	}
}
