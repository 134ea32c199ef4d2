/*
 * Names the two domain axis kinds, trade and time, and lists them in that order.
 */
using System;

namespace QuantAnalyzer.Stats {
	
	class DomainAxisType {

		public static String[] types() {
			return new string[2] { DomainAxisType.TRADE, DomainAxisType.TIME };
		}

		public const String TRADE = "trade";
		public const String TIME = "time";

	}
	
}
