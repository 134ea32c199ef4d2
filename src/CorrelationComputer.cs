/*
 * Measures how closely two order lists move together: it splits their joint time span into
 * calendar buckets, lets a CorrelationType fill one value per bucket for each list, and returns
 * the Pearson coefficient of the paired values. The bucket labels and both value series stay in
 * the public fields for drawing a graph. calculateSimilarity is a separate score for two
 * equal-length series.
 */
using System.Collections.Generic;

namespace QuantAnalyzer.Stats {
	
	class CorrelationComputer {

		public const int ERROR_VALUE = -99;

		/// <summary>
		/// Set by computeCorrelation to the bucket labels and the values of list one and list two,
		/// all the same length and order; they stay null if it fails before assigning them.
		/// </summary>
		public string[] periods;
		public double[] values1;
		public double[] values2;

		public double computeCorrelation(int correlationPeriod, CorrelationType correlationType, bool addEmptyPeriods, OrdersList orderList1, OrdersList orderList2) {
			try {
				periods = null;
				values1 = null;
				values2 = null;
				if (orderList1 == null || orderList2 == null || orderList1.size() == 0 || orderList2.size() == 0) {
					return ERROR_VALUE;
				}

				//create periods
				TimePeriod period = CorrelationLib.getPeriod(orderList1, orderList2);
				TimePeriods timePeriods = CorrelationLib.computePeriods(correlationPeriod, period.from, period.to);
				TimePeriods timePeriods1 = timePeriods;
				// The second list gets its own bucket objects, so filling it can't overwrite the
				// first list's values; both keep the same count and order.
				TimePeriods timePeriods2 = timePeriods.clone();

				//compute date for correlation graph
				CorrelationType correlationType1 = correlationType.getClone();
				correlationType1.computePeriods(orderList1, timePeriods1, correlationPeriod);
				correlationType1.computePeriods(orderList2, timePeriods2, correlationPeriod);

				List<double> valuesArrL = new List<double>();
				List<double> valuesArrLine = new List<double>();
				List<string> periodsL = new List<string>();
				TimePeriod timePeriod1;
				TimePeriod timePeriod2;
				for (int i = 0; i < timePeriods1.Count; i++) {
					timePeriod1 = timePeriods1[i];
					timePeriod2 = timePeriods2[i];
					// Buckets where both values are 0 are dropped unless addEmptyPeriods is set; a
					// kept bucket keeps both values, so the pairs stay aligned.
					if (addEmptyPeriods || timePeriod1.value != 0 || timePeriod2.value != 0) {
						valuesArrL.Add(timePeriod1.value);
						valuesArrLine.Add(timePeriod2.value);
						periodsL.Add(CorrelationLib.printPeriod(timePeriod1.from, correlationPeriod));
					}
				}

				values1 = SQUtils.listToDoubleArray(valuesArrL);
				values2 = SQUtils.listToDoubleArray(valuesArrLine);
				periods = SQUtils.listToStringArray(periodsL);

				return calculateCorrelation(values1, values2);
			} catch (System.Exception) {
				return ERROR_VALUE;
			}
		}

		/// <summary>
		/// Pearson coefficient from running sums. For A = {1,2,3} and B = {2,4,6}: numerator 28 -
		/// 6*12/3 = 4, denominators 14 - 36/3 = 2 and 56 - 144/3 = 8, so 4 / sqrt(16) = 1. valuesB
		/// must be at least as long as valuesA.
		/// </summary>
		public static double calculateCorrelation(double[] valuesA, double[] valuesB) {
			double Sxy = 0.0;
			double Sx = 0.0;
			double Sx2 = 0.0;
			double Sy = 0.0;
			double Sy2 = 0.0;
			double n = 0;

			double a;
			double b;
			for (int i = 0; i < valuesA.Length; i++) {
				a = valuesA[i];
				b = valuesB[i];

				Sxy += a * b;
				Sx += a;
				Sx2 += a * a;
				Sy += b;
				Sy2 += b * b;
				n++;
			}

			double numerator = 0.0;
			double denominator1 = 0.0;
			double denominator2 = 0.0;
			if (n > 0) {
				numerator = (Sxy - (Sx * Sy) / n);
				denominator1 = (Sx2 - ((Sx * Sx) / n));
				denominator2 = (Sy2 - ((Sy * Sy) / n));
			}

			// Empty input or a constant series, whose denominator is 0, ends here.
			if (valuesA.Length == 0 || denominator1 == 0 || denominator2 == 0 || n == 0) {
				//DO NOT RETURN 0, the grid is not sorting by 0 correlated lines...
				return 1;
			}

			double result = (numerator / System.Math.Sqrt(denominator1 * denominator2));
			return result;
		}

		/// <summary>
		/// Returns 1 minus the mean absolute gap between the series, scaled by their joint range.
		/// For trades {0,10} and line {0,5}: range 10, scaled gaps 0 and 0.5, so 1 - 0.5/2 = 0.75.
		/// If every value is equal the range is 0 and the result is NaN.
		/// </summary>
		public static double calculateSimilarity(double[] trades, double[] line) {
			double similar = 0;

			double min = double.MaxValue;
			double max = double.MinValue;
			for (int i = 0; i < trades.Length; i++) {
				if (trades[i] < min) {
					min = trades[i];
				}
				if (line[i] < min) {
					min = line[i];
				}

				if (trades[i] > max) {
					max = trades[i];
				}
				if (line[i] > max) {
					max = line[i];
				}
			}

			double diff = max - min;

			for (int i = 0; i < trades.Length; i++) {
				double currentSimilar = System.Math.Abs(trades[i] - line[i]);
				currentSimilar = currentSimilar / diff;
				similar += currentSimilar;
			}

			return 1 - (similar / trades.Length);
		}


	}
	
}
