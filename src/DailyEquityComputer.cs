namespace QuantAnalyzer.Stats {
	/// <summary>
	/// Equity is computed from orders. Each day is serie start and end.
	/// 
	/// double[] dailyEquity = DailyEquityComputer.computeDailyEquity(solution.getOrderList());
	/// </summary>
	class DailyEquityComputer {

		/// <summary>
		/// Equity for orders.
		/// </summary>
		public static double[] computeDailyEquity(OrdersList orderList, sbyte resultPLType) {
			// An empty list gives an empty array. The result has one entry per calendar day from
			// the first order's day.
			if (orderList.isEmpty()) {
				return new double[0];
			}
			Order order = orderList.get(0);
			long firstTradeDateL = SQTime.getDateInSeconds(order.OpenTime);
			long currentTime = firstTradeDateL;
			double[] equity = new double[computeArraySize(orderList)];
			double currentEquity = 0;

			long time = 0;
			int currFeature = 0;
			for (int i = 0; i < orderList.size(); i++) {
				order = orderList.get(i);
				if (order.isFilledOrder()) {
					currentEquity += order.getPLByType(resultPLType);
					time = SQTime.getDateInSeconds(order.OpenTime);
					// Orders on the same day overwrite one slot, so the day keeps its last
					// cumulative equity.
					if (time == currentTime) {
						equity[currFeature] = currentEquity;
					} else {
						//orders should be ordered, so method throws exceptions on .js and Android, so it returns 0 sized array...
						if (time < currentTime) {
							// Orders out of date order give an empty array instead of a curve.
							return new double[0];
						}
						double last = equity[currFeature];
						// Gaps carry the previous day's equity forward, one day at a time.
						for (; currentTime < time; currentTime = SQTime.addDays(currentTime, 1)) {
							currFeature++;
							if (currFeature >= equity.Length) {
								return new double[0];
							}
							equity[currFeature] = last;
						}

						//tahle podminka uz tam je proto, ze je jeden order a v jednom dni jich je klidne nekolik
						equity[currFeature] = currentEquity;
					}
				}
			}

			if (currFeature < equity.Length) {
				double last = equity[currFeature];
				for (int i = currFeature + 1; i < equity.Length; i++) {
					equity[i] = last;
				}
			}

			return equity;
		}

		private static int computeArraySize(OrdersList orderList) {
			Order firstOrder = orderList.get(0);
			long lastTime = long.MinValue;
			for (int i = 0; i < orderList.size(); i++) {
				Order order = orderList.get(i);
				if (order.OpenTime > lastTime) {
					lastTime = order.OpenTime;
				}
			}
			// Two spare days beyond the span. Example: orders 5 days apart give 3+5=8 slots.
			int numOfDays = 3;
			numOfDays += (int)((lastTime - firstOrder.OpenTime) / 86400000L);
			return numOfDays;
		}

	}

}
