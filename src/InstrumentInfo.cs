/*
 * Holds the trading settings of one instrument, such as tick size and value, spread, decimals and
 * data range, plus descriptive text.
 */
using System;

namespace QuantAnalyzer.Stats {
	
	/// <summary>
	/// InstrumentInfo is describing instrument configuration
	/// </summary>
	public class InstrumentInfo {

		public String connection;
		public String instrument;
		public String description;
		public double tickSize;
		public double tickStep;
		public double tickValueInMoney;
		public String filename;
		public long dateFrom;
		public long dateTo;
		public int rows;
		public int totalDays;
		public double defaultSpread; // in points
		public int decimals;
		public string timeframe;
		public double pointValue;
		public int dataType;
		public bool recognizedFromOrders;
		public String alias;
		public String exchange;
		public String country;
		public String sector;
		public String commissions;

		/// <summary>
		/// Copies all 22 fields one by one; only immutable strings are shared, so changes to the
		/// clone never reach the original. DataInfo.clone relies on it for symbolInfo, so a new
		/// field must be added here as well.
		/// </summary>
		public InstrumentInfo clone() {
			return new InstrumentInfo() {
				connection = connection,
				instrument = instrument,
				description = description,
				tickSize = tickSize,
				tickStep = tickStep,
				tickValueInMoney = tickValueInMoney,
				filename = filename,
				dateFrom = dateFrom,
				dateTo = dateTo,
				rows = rows,
				totalDays = totalDays,
				defaultSpread = defaultSpread,
				decimals = decimals,
				timeframe = timeframe,
				commissions = commissions,
				pointValue = pointValue,
				dataType = dataType,
				recognizedFromOrders = recognizedFromOrders,
				alias = alias,
				exchange = exchange,
				country = country,
				sector = sector
			};
		}

	}
	
}
