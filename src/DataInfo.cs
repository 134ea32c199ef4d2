/*
 * Carries the settings of one data source: connection, symbol, timeframe, date range, size figures
 * and instrument details.
 */
using System;

namespace QuantAnalyzer.Stats {

	/// <summary>
	/// DataInfo is a setup about data from one data-source: symbol (DATA) + metatrader period
	/// </summary>
	class DataInfo {
		public String connection;
		public String symbol;
		public String instrument;
		public String timeframe;
		public String filename;
		public long dateFrom;
		public long dateTo;
		public int rows;
		public long secondsRecords;
		public int totalDays;
		public int barTimeType;
		public InstrumentInfo symbolInfo;
		public int decimals;
		public String timezone;
		public int source;
		public String uSymbol;
		public String uSymbolName;
		public bool removeWeekends;

		/// <summary>
		/// Copies every field; symbolInfo gets its own InstrumentInfo copy, so edits to it on the
		/// clone leave the original alone, while strings are shared as they cannot change. A new
		/// field must be added here too or clones lose it.
		/// </summary>
		public DataInfo clone() {
			return new DataInfo() {
				connection = connection,
				symbol = symbol,
				instrument = instrument,
				timeframe = timeframe,
				filename = filename,
				dateFrom = dateFrom,
				dateTo = dateTo,
				rows = rows,
				secondsRecords = secondsRecords,
				totalDays = totalDays,
				barTimeType = barTimeType,
				symbolInfo = symbolInfo != null ? symbolInfo.clone() : null,
				decimals = decimals,
				timezone = timezone,
				source = source,
				uSymbol = uSymbol,
				uSymbolName = uSymbolName,
				removeWeekends = removeWeekends
			};
		}

	}
	
}
