/*
 * Pairs a symbol name with an instrument name and a private copy of its InstrumentInfo.
 */
namespace QuantAnalyzer.Stats
{
	public class SymbolInfo
	{
		private string symbolName;
		private int symbolHash;
		private string instrumentName; // DAX40, EUR/USD
		private InstrumentInfo instrumentInfo;

		public SymbolInfo(string symbolName, string instrumentName, InstrumentInfo instrumentInfo)
		{
			this.symbolName = symbolName;
			// Computed once here; a null symbolName throws a NullReferenceException.
			this.symbolHash = symbolName.GetHashCode();
			this.instrumentName = instrumentName;
			// getClone goes through this constructor, so each clone copies InstrumentInfo again;
			// InstrumentInfo() returns this stored copy itself.
			this.instrumentInfo = instrumentInfo.clone();
		}

		public string Symbol()
		{
			return symbolName;
		}

		public string Instrument()
		{
			return instrumentName;
		}

		public InstrumentInfo InstrumentInfo()
		{
			return instrumentInfo;
		}

		public SymbolInfo getClone()
		{
			return new SymbolInfo(symbolName, instrumentName, instrumentInfo);
		}
	}
}
