/*
 * Static key names for a result group's special values. Each goes through string.Intern, which
 * returns the same instance as the already interned literal.
 */
namespace QuantAnalyzer.Stats
{
	internal class SpecialValues
	{
		public static string Symbol = string.Intern("Symbol");
		public static string HistoryFrom = string.Intern("HistoryFrom");
		public static string HistoryTo = string.Intern("HistoryTo");
		public static string Timeframe = string.Intern("Timeframe");
		public static string BacktestDuration = string.Intern("BacktestDuration");
		public static string LastModified = string.Intern("LastModified");
		public static string Fingerprint = string.Intern("Fingerprint");
		/// <summary>
		/// The field name differs from its key value, "Passed".
		/// </summary>
		public static string FiltersResultPassed = string.Intern("Passed");
		public static string FiltersResultFailedReason = string.Intern("FiltersResultFailedReason");
		public static string Note = string.Intern("Note");
		public static string Complexity = string.Intern("Complexity");
	}
}
