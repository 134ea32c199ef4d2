/*
 * Holds chart definitions; the seven-argument constructor stores one ChartDef built from its
 * arguments as the main chart.
 */
using System;
using System.Collections.Generic;

namespace QuantAnalyzer.Stats {

	class ChartSetup {

		private List<ChartDef> charts = new List<ChartDef>();

		public ChartSetup() {

		}

		public ChartSetup(string connectionName, string symbol, String timeframe, long dateFrom, long dateTo, double symbolSpread, string session) {
			ChartDef master = new ChartDef(connectionName, symbol, timeframe, dateFrom, dateTo, symbolSpread, session);
			charts.Add(master);
		}

		/// <summary>
		/// After the empty constructor the list is empty and this throws.
		/// </summary>
		public ChartDef getMainChart() {
			return charts[0];
		}

	}

}
