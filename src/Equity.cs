/*
 * Adds an overlay to an EquityChart that already holds a main dataset: either the worst daily
 * equity or cumulative MAE and MFE curves, and only for both directions on the full sample. Each
 * overlay is built either per day, over the date range of the chart's first dataset, or per trade,
 * with one point per order. parseDateRange fills the timeFrom, timeTo and daysCount fields that
 * the per-day builders read, so it runs first on that path. Failures inside either overlay are
 * rethrown wrapped in a new Exception.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace QuantAnalyzer.Stats
{
	public class Equity
	{
		/// <summary>
		/// Set by parseDateRange and read by maemfeByTime and dailyEquityByTime.
		/// </summary>
		private long timeFrom;
		private long timeTo;
		private int daysCount;

		public void print(EquityChart chart, OrdersList orders, ResultsGroup resultsGroup, string xaxis, string resultkey, sbyte direction, sbyte sampleType, string equityType)
		{
			// Only the combined view (both directions, full sample) gets an overlay; any other
			// combination returns without drawing.
			if (direction != Directions.Both || sampleType != SampleTypes.FullSample)
			{
				return;
			}

			// Any other equityType value leaves the chart unchanged.
			if (equityType.Equals("daily"))
			{
				printDailyEquity(chart, orders, resultsGroup, xaxis, resultkey, direction, sampleType);
			}
			else if (equityType.Equals("maemfe"))
			{
				printMaemfe(chart, orders, resultsGroup, xaxis, resultkey, direction, sampleType);
			}
		}

		private void printMaemfe(EquityChart chart, OrdersList orders, ResultsGroup resultsGroup, string xaxis, string resultkey, sbyte direction, sbyte sampleType)
		{
			try
			{
				MainChartDataset datasetMAE = null;
				MainChartDataset datasetMFE = null;

				// if orders do not contain MAE/MFE, return
				if (!containsMaemfe(orders))
				{
					return;
				}

				// Any xaxis other than "time" indexes points by trade number.
				if (xaxis.Equals("time"))
				{
					// find out range of X vals
					parseDateRange(chart);
					datasetMAE = new MainChartDataset(daysCount);
					datasetMFE = new MainChartDataset(daysCount);
					maemfeByTime(datasetMAE, datasetMFE, orders);
				}
				else
				{
					datasetMAE = new MainChartDataset(orders.size());
					datasetMFE = new MainChartDataset(orders.size());
					maemfeByTrades(datasetMAE, datasetMFE, orders);
				}

				datasetMAE.title = "MAE";
				datasetMAE.color = "red";
				chart.addMainChartDataset(datasetMAE);

				datasetMFE.title = "MFE";
				datasetMFE.color = "green";
				chart.addMainChartDataset(datasetMFE);
			}
			catch (Exception e)
			{
				throw new Exception("Error while rendering Daily Equity curve. Exc.", e);
			}
		}

		private bool containsMaemfe(OrdersList orders)
		{
			// Returns at the first order with a nonzero MAE or MFE; an empty list gives false, so
			// nothing is drawn.
			for (int i = 0; i < orders.size(); i++)
			{
				Order order = orders.get(i);
				if (order.MAE != 0 || order.MFE != 0)
				{
					return true;
				}
			}
			return false;
		}

		private void maemfeByTrades(MainChartDataset datasetMAE, MainChartDataset datasetMFE, OrdersList orders)
		{
			double profitSum = 0;
			for (int j = 0; j < orders.size(); j++)
			{
				Order order = orders.get(j);
				// MAE is subtracted from and MFE added to the balance before this trade: with PL
				// 10, MAE 3 and MFE 4 on the first order, point 0 is -3 and 4, and the next order
				// starts from 10.
				datasetMAE.addValue(j, profitSum + (order.MAE * -1));
				datasetMFE.addValue(j, profitSum + order.MFE);
				profitSum += order.PL;
			}
		}

		private void maemfeByTime(MainChartDataset datasetMAE, MainChartDataset datasetMFE, OrdersList orders)
		{
			Hashtable valuesBalance = new Hashtable();
			Hashtable valuesMAE = new Hashtable();
			Hashtable valuesMFE = new Hashtable();

			double profitSum = 0;

			for (int i = 0; i < orders.size(); i++)
			{
				Order order = orders.get(i);
				profitSum += order.PL;
				long date = SQTime.getDateInSeconds(order.CloseTime);

				// Both excursion tables gain a day together, so checking one is enough; orders
				// closing on the same day have their excursions summed.
				if (!valuesMAE.ContainsKey(date))
				{
					valuesMAE.Add(date, 0f);
					valuesMFE.Add(date, 0f);
				}

				valuesBalance[date] = profitSum;
				// Entries are boxed floats, so the unboxing cast must be exactly float;
				// valuesBalance holds doubles, matching the double cast further down.
				valuesMAE[date] = (float)valuesMAE[date] + (order.MAE * -1f);
				valuesMFE[date] = (float)valuesMFE[date] + order.MFE;
			}

			// Days without trades repeat the previous point, and days before the first trade plot
			// 0. The loop runs at least once, even if timeTo is before timeFrom.
			long dateX = SQTime.getDateInSeconds(timeFrom);
			double profitLast = 0;

			do
			{
				// comparing date
				if (valuesBalance.ContainsKey(dateX))
				{
					// A trading day's excursions are offset from the balance at the end of the
					// previous trading day, and then profitLast moves to this day's closing
					// balance.
					datasetMAE.addValue(dateX, profitLast + ((float)valuesMAE[dateX]));
					datasetMFE.addValue(dateX, profitLast + ((float)valuesMFE[dateX]));
					profitLast = (double)valuesBalance[dateX];
				}
				else if (datasetMAE.index < 0)
				{
					// isn't set to any value, so set it to the 0
					datasetMAE.addValue(dateX, 0);
					datasetMFE.addValue(dateX, 0);
				}
				else
				{
					// Days without trades repeat the last added point.
					datasetMAE.addValue(dateX, datasetMAE.yVals[datasetMAE.index]);
					datasetMFE.addValue(dateX, datasetMFE.yVals[datasetMFE.index]);
				}

				// timeTo is compared as stored, not truncated to the start of a day.
				dateX = SQTime.addDays(dateX, 1);
			} while (dateX <= timeTo);
		}


		private void printDailyEquity(EquityChart chart, OrdersList orders, ResultsGroup resultsGroup, string xaxis, string resultkey, sbyte direction, sbyte sampleType)
		{
			try
			{
				// Maps each day to a double; with fewer than five days nothing is drawn.
				Hashtable dailyEquity = resultsGroup.subResult(resultkey).getWorstDailyEquity();
				if (dailyEquity == null || dailyEquity.Count < 5)
				{
					return;
				}

				MainChartDataset dataset = null;

				if (xaxis.Equals("time"))
				{
					// find out range of X vals
					parseDateRange(chart);
					dataset = new MainChartDataset(daysCount);
					dailyEquityByTime(dataset, dailyEquity);
				}
				else
				{
					dataset = new MainChartDataset(orders.size());
					dailyEquityByTrades(dataset, dailyEquity, orders);
				}

				dataset.title = "Daily Equity";
				dataset.color = "red";
				chart.addMainChartDataset(dataset);
			}
			catch (Exception exc)
			{
				throw new Exception("Error while rendering Daily Equity curve. Exc.", exc);
			}
		}

		private void dailyEquityByTrades(MainChartDataset dataset, Hashtable map, OrdersList orders)
		{
			double equity;
			double min = double.MaxValue;
			for (int i = 0; i < orders.size(); i++)
			{
				Order order = orders.get(i);

				// A double.MaxValue result means no day matched, and the previous order's value is
				// reused; if this happens on the first order, min is still double.MaxValue and
				// that value is plotted.
				equity = getWorstEquity(order.OpenTime, order.CloseTime, map);

				if (equity == double.MaxValue)
				{
					equity = min;
				}
				else
				{
					min = equity;
				}

				dataset.addValue(i, equity);
			}
		}

		/// <summary>
		/// Returns the lowest daily equity from the open day through the close, or
		/// double.MaxValue when no day matches.
		/// </summary>
		private double getWorstEquity(long openTime, long closeTime, Hashtable map)
		{
			double worstEquity = double.MaxValue;

			bool first = true;

			// Steps one day at a time from the start of the open day through every day start up to
			// closeTime; the body runs at least once.
			long date = SQTime.getDateInSeconds(openTime);

			do
			{
				if (map.ContainsKey(date))
				{
					if (first || (double)map[date] < worstEquity)
					{
						worstEquity = (double)map[date];
						first = false;
					}
				}

				date = SQTime.addDays(date, 1);
			} while (date <= closeTime);

			return worstEquity;
		}

		private void dailyEquityByTime(MainChartDataset dataset, Hashtable map)
		{
			long dateX = SQTime.getDateInSeconds(timeFrom);
			double min = double.MaxValue;

			do
			{
				if (map.ContainsKey(dateX))
				{
					double equity = (double)map[dateX];

					// A stored double.MaxValue is replaced by the last real value seen.
					if (equity == double.MaxValue)
					{
						equity = min;
					}
					else
					{
						min = equity;
					}

					dataset.addValue(dateX, equity);
				}
				else if (dataset.index < 0)
				{
					// isn't set to any value, so set it to the 0
					dataset.addValue(dateX, 0);
				}
				else
				{
					dataset.addValue(dateX, dataset.yVals[dataset.index]);
				}

				dateX = SQTime.addDays(dateX, 1);
			} while (dateX <= timeTo);
		}

		private void parseDateRange(EquityChart chart)
		{
			List<MainChartDataset> datasets = chart.getMainChartDatasets();
			if (!datasets.Any())
			{
				throw new Exception("Cannot get start-end time for computing daily equity.");
			}
			// The first dataset's first and last x values set the range, and daysCount sizes the
			// per-day datasets.
			MainChartDataset dataset = datasets[0];
			timeFrom = dataset.xVals[0];
			timeTo = dataset.xVals[dataset.xVals.Length - 1];

			daysCount = EquityChartUtils.getDaysBetween(timeFrom, timeTo);
		}
	}
}
