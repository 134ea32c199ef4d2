using System;
using System.Collections.Generic;

namespace QuantAnalyzer.Stats
{
	/// <summary>
	/// Fills each order's derived fields in list order, so balances accumulate in the order the
	/// list holds.
	/// </summary>
	internal class OrderPLComputer : IOrderComputer
	{
		public void compute(OrdersList orders, SettingsMap settings, SymbolsMap symbolsMap) {
			this.init(orders, settings, symbolsMap);
			// Starting capital defaults to 10000; commission and swap are added to PL unless the
			// setting is false.
			double num = settings.getDouble(settings.get("MoneyManagement.InitialCapital"), 10000.0);
			bool @bool = settings.getBoolean(settings.get("AddCommissionSwapToPL"), true);
			float num2 = 0f;
			InstrumentInfo instrumentInfo = symbolsMap.getDefaultInstrumentInfo();
			for (int i = 0; i < orders.size(); i++)
			{
				Order order = orders.get(i);
				InstrumentInfo instrumentInfo2;
				if (instrumentInfo != null)
				{
					instrumentInfo2 = instrumentInfo;
				}
				else
				{
					SymbolInfo symbolInfo = BrowserForm.user_settings["tradesBySymbols"] ? symbolsMap.get(order.Symbol) : (BrowserForm.user_settings["tradesByMagicNumbers"] ? symbolsMap.get(order.MagicNumber.ToString()) : symbolsMap.get(order.Comment));
					if (symbolInfo == null)
					{
						instrumentInfo2 = null;
					}
					else
					{
						instrumentInfo2 = symbolInfo.InstrumentInfo();
					}
				}
				// Order types 6 and above get no pips PL and do not move the running balance or
				// cumulative percentage below.
				if (order.OrderType >= 6)
				{
					order.PipsPL = 0f;
				}
				else
				{
					order.PipsPL = (float)this.computeOrderPLInTicks(order, order.SymboltickSize);
				}
				if (order.PL == Order.PL_NOT_DEFINED)
				{
					order.PL = 0.0;
				}
				// The CommSwapApplied flag keeps repeated runs over the same orders from adding
				// commission and swap twice.
				if (@bool && !order.CommSwapApplied)
				{
					order.PL += Math.Round(Math.Round(order.CommSwap, 2) + Math.Round(order.Commision, 2), 2);
					order.CommSwapApplied = true;
				}
				// Percentage uses the balance before this order; the sign flips below force it to
				// match the PL sign.
				order.PctPL = (float)this.getPercentagePL(order.PL, num);
				if (order.PL > 0.0 && (double)order.PctPL < 0.0)
				{
					order.PctPL = -order.PctPL;
				}
				if (order.PL < 0.0 && (double)order.PctPL > 0.0)
				{
					order.PctPL = -order.PctPL;
				}
				if (order.OrderType < 6)
				{
					num += order.PL;
				}
				order.AccountBalance = num;
				if (order.OrderType < 6)
				{
					num2 += order.PctPL;
				}
				order.PctAccountBalance = num2;
				long num3 = order.CloseTime - order.OpenTime;
				// Duration is clamped to int.MaxValue so long spans do not wrap negative.
				order.Duration = (int)((num3 >= 2147483647L) ? 2147483647L : num3);
				if (instrumentInfo2 != null)
				{
					// Excursions stay untouched when no instrument info is found for the order.
					order.MAE = (float)(order.Size * order.PipsMAE * instrumentInfo2.pointValue * instrumentInfo2.tickSize);
					order.MFE = (float)(order.Size * order.PipsMFE * instrumentInfo2.pointValue * instrumentInfo2.tickSize);
					order.PctMAE = (float)this.getPercentagePL((double)order.MAE, num);
					order.PctMFE = (float)this.getPercentagePL((double)order.MFE, num);
				}
			}
			this.endCompute(orders, settings, symbolsMap);
		}
		private void init(OrdersList orders, SettingsMap settings, SymbolsMap symbolsMap)
		{
			for (int i = 0; i < orders.size(); i++)
			{
				Order order = orders.get(i);
				if (order.OrderType < 6)
				{
					// Counts the enabled grouping options other than filterBalanceOrders; unless
					// exactly one is on, the whole symbol check stops.
					byte b = 0;
					foreach (KeyValuePair<string, bool> keyValuePair in BrowserForm.user_settings)
					{
						if (!keyValuePair.Key.Equals("filterBalanceOrders"))
						{
							b += Convert.ToByte(keyValuePair.Value);
						}
					}
					if (b > 1 || b <= 0)
						break;
						string symbol = BrowserForm.user_settings["tradesBySymbols"] ? order.Symbol : (BrowserForm.user_settings["tradesByMagicNumbers"] ? order.MagicNumber.ToString() : order.Comment);
						if (!String.IsNullOrWhiteSpace(symbol) && !symbolsMap.contains(symbol))
						{
							// An order whose grouping key is blank is let through; a non-blank key
							// missing from the map aborts the computation.
							throw new Exception("Symbol info data not found for symbol: '" + symbol + "' for order " + order.toString());
						}
				}
			}
		}
		public double computeOrderPLInMoney(Order order, double tickSize, double pointValue) {
			return order.PipsPL * order.Size * pointValue * tickSize;
		}
		public double computeOrderPLInTicks(Order order, double tickSize) {
			double result;
			if (OrderTypes.isLongOrderMQL4(order.OrderType)) {
				result = (order.ClosePrice - order.OpenPrice) / tickSize;
			} else {
				if (OrderTypes.isShortOrderMQL4(order.OrderType)) {
					result = (order.OpenPrice - order.ClosePrice) / tickSize;
				} else {
					result = 0.0;
				}
			}
			return result;
		}
		private double getPercentagePL(double pl, double accountSize) {
			double result;
			if (accountSize == 0.0) {
				result = pl;
			} else {
				// PL as a percent of the balance, so PL 100 on 10000 gives 1.0; a zero balance
				// returns PL unchanged.
				result = 100.0 * pl / accountSize;
			}
			return result;
		}
		private void endCompute(OrdersList ordersList, SettingsMap settings, SymbolsMap symbolsMap) {
			float num = 1f;
			float num2 = 0f;
			float num3 = 0f;
			for (int i = 0; i < ordersList.size(); i++)
			{
				Order order = ordersList.get(i);
				if (order.OrderType < 6)
				{
					// Compounds percentages: num is the growth factor, num3 the cumulative
					// percent; +10% then +10% gives 10 then 11 (21 total).
					num3 = ((num = (1f + order.PctPL / 100f) * num) - 1f) * 100f;
					order.PctPL_TWR = num3 - num2;
					num2 = num3;
					order.PL = SQUtils.round2(order.PL);
					order.PipsPL = (float)SQUtils.round2((double)order.PipsPL);
				}
			}
		}
	}
}
