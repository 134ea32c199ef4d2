/*
 * Caches one string per result and sample type in a ResultsGroup's special values, keyed by a
 * sample prefix plus a sanitized result key. getValue serves the cached string, or computes it,
 * stores it and marks the group updated; computeForResult always recomputes the full-sample entry.
 * computeMiniEquity filters the result's orders for both directions, builds the trade equity
 * curve, reduces it with ChartOptimalizer and rescales the reduced points to integers from 0 to
 * 17.
 */
using System;
using System.Text;

namespace QuantAnalyzer.Stats
{
	internal class MiniEquityChartComputer
	{
		private const string KEY_ST_FULL = "MEC_FULL_";
		private const string KEY_ST_IS = "MEC_IS_";
		private const string KEY_ST_OOS = "MEC_OOS_";

		public static string getValue(ResultsGroup results, string resultKey, sbyte sampleType)
		{
			// A "Portfolio" key on a group whose main result has a walk-forward entry is
			// redirected to the main result key; getSpecialValuesKey and computeMiniEquity repeat
			// this so the cache key and the orders match.
			if (resultKey.Equals("Portfolio") && results.mainResult().get(SettingsKeys.WalkForwardResult) != null)
			{
				resultKey = results.getMainResultKey();
			}

			string specialValueKey = getSpecialValuesKey(results, resultKey, sampleType);
			if (results.getspecialValues().containsKey(specialValueKey))
			{
				return results.getspecialValues().getString(specialValueKey);
			}

			string value = computeMiniEquity(results, resultKey, sampleType);
			results.getspecialValues().setString(specialValueKey, value);
			// Only this caching path marks the group updated; computeForResult does not.
			results.updated = true;
			return value;
		}

		public static void computeForResult(ResultsGroup resultsGroup, string resultKey)
		{
			string specialValueKey = getSpecialValuesKey(resultsGroup, resultKey, SampleTypes.FullSample);
			string value = computeMiniEquity(resultsGroup, resultKey, SampleTypes.FullSample);
			resultsGroup.getspecialValues().setString(specialValueKey, value);
		}

		public static string getSpecialValuesKey(ResultsGroup resultsGroup, string resultKey, sbyte sampleType)
		{
			StringBuilder key = new StringBuilder();

			try
			{
				if (resultKey.Equals("Portfolio") && resultsGroup.mainResult().get(SettingsKeys.WalkForwardResult) != null)
				{
					resultKey = resultsGroup.getMainResultKey();
				}
			}
			catch (Exception e)
			{
				throw new Exception("Cannot correct resultkey", e);
			}

			// Example: "EURUSD H1 #2" becomes "EURUSD_H1___2", which gives the key
			// "MEC_FULL_EURUSD_H1___2" for the full sample.
			resultKey = correctResultKey(resultKey);
			if (sampleType == SampleTypes.InSample)
			{
				key.Append(KEY_ST_IS);
			}
			else if (sampleType == SampleTypes.OutOfSample)
			{
				key.Append(KEY_ST_OOS);
			}
			else
			{
				// Any sample type other than in-sample or out-of-sample gets the full-sample
				// prefix.
				key.Append(KEY_ST_FULL);
			}

			key.Append(resultKey);

			return key.ToString();
		}

		public static string computeMiniEquity(ResultsGroup results, string resultKey, sbyte sampleType)
		{
			try
			{
				ChartOptimalizer optimalizer = new ChartOptimalizer();

				if (resultKey.Equals("Portfolio") && results.mainResult().get(SettingsKeys.WalkForwardResult) != null)
				{
					resultKey = results.getMainResultKey();
				}

				OrdersList orders = results.orders().filter(resultKey, Directions.Both, sampleType, true);

				MainChartDataset dataset = EquityChartUtils.generateTradeDataset(orders);

				ChartOptimalizer.OptimizerResult optimizationResult = optimalizer.optimalize(false, dataset.xVals, dataset.yVals, 0, dataset.xVals.Length - 1, 50);

				int[] yInts = new int[optimizationResult.yVals.Length];

				// find max and min to rescale all values
				double min = double.MaxValue;
				double max = double.MinValue;
				int yrange = 17;
				for (int i = 0; i < optimizationResult.size(); i++)
				{
					if (optimizationResult.yVals[i] < min)
					{
						min = optimizationResult.yVals[i];
					}
					if (optimizationResult.yVals[i] > max)
					{
						max = optimizationResult.yVals[i];
					}
				}

				// rescale to int values in range (0 - yrange)
				for (int i = 0; i < optimizationResult.size(); i++)
				{
					yInts[i] = map(optimizationResult.yVals[i], min, max, 0, yrange);
				}

				return "";
			}
			catch (Exception)
			{
				// Any failure, in filtering orders or in building the chart, yields an empty
				// string.
				return "";
			}
		}

		public static int map(double num, double in_min, double in_max, double out_min, double out_max)
		{
			// Linear rescale truncated toward zero: 5 in the range 0..10 mapped to 0..17 gives
			// 8.5, returned as 8.
			return (int)(((num - in_min) * (out_max - out_min) / (in_max - in_min)) + out_min);
		}

		private static string correctResultKey(string resultKey)
		{
			// Characters other than letters, digits and spaces become two underscores, and then
			// each run of whitespace becomes one underscore.
			return System.Text.RegularExpressions.Regex.Replace(System.Text.RegularExpressions.Regex.Replace(resultKey, @"[^\dA-Za-z ]", "__"), @"\s+", "_");
		}
	}
}
