/*
 * Fills derived fields on each order of an OrdersList in place. init first checks that every
 * trade's grouping key has symbol info; the key is the symbol, magic number or comment, as chosen
 * by BrowserForm.user_settings. One pass then sets pips PL, money PL with commission and swap,
 * percent PL, running balance, cumulative percent, duration and MAE/MFE. endCompute then compounds
 * the percent PLs into time-weighted values and rounds PL. Rows whose type is OP_BALANCE or higher
 * are left out of balance and compounding, and the order sequence matters because balance
 * accumulates.
 */
using System;
using System.Collections.Generic;

namespace QuantAnalyzer.Stats
{
	internal class OrderPLComputer : IOrderComputer
	{
		public void compute(OrdersList orders, SettingsMap settings, SymbolsMap symbolsMap) {
			this.init(orders, settings, symbolsMap);
			double accountBalance = settings.getDouble(settings.get("MoneyManagement.InitialCapital"), 10000.0);
			bool addCommSwapToPL = settings.getBoolean(settings.get("AddCommissionSwapToPL"), true);
			float pctAccountBalance = 0f;
			InstrumentInfo defaultInstrumentInfo = symbolsMap.getDefaultInstrumentInfo();
			for (int i = 0; i < orders.size(); i++)
			{
				Order order = orders.get(i);
				InstrumentInfo instrumentInfo;
				// When a default instrument info is present it is used for every order, and the
				// per-order lookup is skipped.
				if (defaultInstrumentInfo != null)
				{
					instrumentInfo = defaultInstrumentInfo;
				}
				else
				{
					SymbolInfo symbolInfo = BrowserForm.user_settings["tradesBySymbols"] ? symbolsMap.get(order.Symbol) : (BrowserForm.user_settings["tradesByMagicNumbers"] ? symbolsMap.get(order.MagicNumber.ToString()) : symbolsMap.get(order.Comment));
					if (symbolInfo == null)
					{
						instrumentInfo = null;
					}
					else
					{
						instrumentInfo = symbolInfo.InstrumentInfo();
					}
				}
				// Balance, credit and rebate rows get no pips PL and do not move the running
				// balance or cumulative percentage below.
				if (order.OrderType >= OrderTypes.OP_BALANCE)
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
				// CommSwapApplied keeps a second compute run from adding commission again. Each
				// part is rounded to two places before the sum is rounded: CommSwap -1.234 and
				// Commision -0.5 give -1.73.
				if (addCommSwapToPL && !order.CommSwapApplied)
				{
					order.PL += Math.Round(Math.Round(order.CommSwap, 2) + Math.Round(order.Commision, 2), 2);
					order.CommSwapApplied = true;
				}
				// Percent is taken against the balance before this order's PL is added. With a
				// negative balance the sign would flip, so the next lines force it to match PL: PL
				// 50 on -1000 gives -5, then 5.
				order.PctPL = (float)this.getPercentagePL(order.PL, accountBalance);
				if (order.PL > 0.0 && order.PctPL < 0.0)
				{
					order.PctPL = -order.PctPL;
				}
				if (order.PL < 0.0 && order.PctPL > 0.0)
				{
					order.PctPL = -order.PctPL;
				}
				if (order.OrderType < OrderTypes.OP_BALANCE)
				{
					accountBalance += order.PL;
				}
				order.AccountBalance = accountBalance;
				if (order.OrderType < OrderTypes.OP_BALANCE)
				{
					pctAccountBalance += order.PctPL;
				}
				order.PctAccountBalance = pctAccountBalance;
				long duration = order.CloseTime - order.OpenTime;
				order.Duration = (int)((duration >= int.MaxValue) ? int.MaxValue : duration);
				if (instrumentInfo != null)
				{
					// Money MAE/MFE is size times pips times pointValue times tickSize, and the
					// percent versions use the balance after this order; orders without instrument
					// info keep whatever MAE/MFE they had.
					order.MAE = (float)(order.Size * order.PipsMAE * instrumentInfo.pointValue * instrumentInfo.tickSize);
					order.MFE = (float)(order.Size * order.PipsMFE * instrumentInfo.pointValue * instrumentInfo.tickSize);
					order.PctMAE = (float)this.getPercentagePL(order.MAE, accountBalance);
					order.PctMFE = (float)this.getPercentagePL(order.MFE, accountBalance);
				}
			}
			this.endCompute(orders, settings, symbolsMap);
		}
		private void init(OrdersList orders, SettingsMap settings, SymbolsMap symbolsMap)
		{
			for (int i = 0; i < orders.size(); i++)
			{
				Order order = orders.get(i);
				if (order.OrderType < OrderTypes.OP_BALANCE)
				{
					byte groupings = 0;
					foreach (KeyValuePair<string, bool> setting in BrowserForm.user_settings)
					{
						if (!setting.Key.Equals("filterBalanceOrders"))
						{
							groupings += Convert.ToByte(setting.Value);
						}
					}
					// Unless exactly one grouping setting other than filterBalanceOrders is true,
					// the loop stops at the first trade and no order is checked.
					if (groupings > 1 || groupings <= 0)
						break;
						string symbol = BrowserForm.user_settings["tradesBySymbols"] ? order.Symbol : (BrowserForm.user_settings["tradesByMagicNumbers"] ? order.MagicNumber.ToString() : order.Comment);
						if (!String.IsNullOrWhiteSpace(symbol) && !symbolsMap.contains(symbol))
						{
							throw new Exception("Symbol info data not found for symbol: '" + symbol + "' for order " + order.toString());
						}
				}
			}
		}
		public double computeOrderPLInMoney(Order order, double tickSize, double pointValue) {
			return order.PipsPL * order.Size * pointValue * tickSize;
		}
		/// <summary>
		/// A long trade opened at 1.1000 and closed at 1.1050 with tick size 0.0001 gives 50; short
		/// trades reverse the difference and other types give 0.
		/// </summary>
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
			// Has to run after the first pass, since it reads the PctPL values set there.
			float growth = 1f;
			float previousPct = 0f;
			float cumulativePct = 0f;
			for (int i = 0; i < ordersList.size(); i++)
			{
				Order order = ordersList.get(i);
				if (order.OrderType < OrderTypes.OP_BALANCE)
				{
					// Compounds percentages: growth is the growth factor, cumulativePct the
					// cumulative percent; +10% then +10% gives 10 then 11 (21 total).
					cumulativePct = ((growth = (1f + order.PctPL / 100f) * growth) - 1f) * 100f;
					order.PctPL_TWR = cumulativePct - previousPct;
					previousPct = cumulativePct;
					order.PL = SQUtils.round2(order.PL);
					order.PipsPL = (float)SQUtils.round2(order.PipsPL);
				}
			}
		}
	}
}
