/*
 * Static helpers for decimal rounding, division by a near-zero value, shallow copies of Hashtable
 * and ArrayList contents, reading text files, stripping a byte order mark, pulling digits out of
 * text, converting lists to arrays and searching sbyte arrays.
 */
using System;

namespace QuantAnalyzer
{
    public class SQUtils
    {
        public const double p6 = 1000000;
        public const double p7 = 10000000;
        public const double roundingCorrection = 1e-10;
        /// <summary>
        /// Adds 1e-10, scales by 10^decimals, applies Math.Round (to even at exact halves) and
        /// scales back. Example: 2.675 is stored slightly below that value, the correction lifts
        /// it, 267.50000001 rounds to 268, and round(2.675, 2) gives 2.68.
        /// </summary>
        public static double round(double value, int decimals) {
            // Zero returns exactly 0 without the correction; otherwise round(0, 10) would give
            // 1e-10, because 1e-10 times 1e10 rounds to 1.
            if (value == 0)
            {
                return 0;
            }
            double decimalPlaces = 0;
			value += roundingCorrection;
			switch (decimals) {
            case 1:
                decimalPlaces = 10;
                break;
            case 2:
                decimalPlaces = 100;
                break;
            case 3:
                decimalPlaces = 1000;
                break;
            case 4:
                decimalPlaces = 10000;
                break;
            case 5:
                decimalPlaces = 100000;
                break;
            case 6:
                decimalPlaces = p6;
                break;
            case 7:
                decimalPlaces = p7;
                break;
            case 8:
                decimalPlaces = 100000000;
                break;
            // Any other count, including 0 and negative values, uses Math.Pow: round(1234, -2)
            // scales to 12.34, rounds to 12 and returns 1200.
            default:
                decimalPlaces = Math.Pow(10, decimals);
                break;

            }
			value *= decimalPlaces;
			return Math.Round(value) / decimalPlaces;
		}

        /// <summary>
        /// Formats with the current culture, unlike AbstractChart.d2, which forces a dot as the
        /// decimal separator.
        /// </summary>
        public static String d2(double value) { 
            return value.ToString("0.##");
        }

		public static double round2(double value)
		{
		   return round(value, 2);
        }

        /// <summary>
        /// A divisor whose magnitude is below 1e-14 returns 0 instead of a huge or infinite
        /// quotient.
        /// </summary>
        public static double safeDivide(double f1, double f2)
        {
            if (f2 == 0 || Math.Abs(f2) < 0.00000000000001)
            {
                return 0;
            }
			return f1 / f2;
		}

        /// <summary>
        /// Builds a new Hashtable with the same keys, which must all be strings. ArrayList values
        /// are copied recursively through cloneArrayList, and every other value, including null, is
        /// stored as the same reference.
        /// </summary>
        public static System.Collections.Hashtable cloneHashMap(System.Collections.Hashtable map)
        {
            System.Collections.Hashtable result = new System.Collections.Hashtable();
            foreach (String key in map.Keys)
            {
                object item = map[key];
                if (item is null)
                {
                    result.Add(key, null);
                }
                else
                {
                    object cloneItem = cloneObject(item);
                    if (!(cloneItem is null)) result.Add(key, cloneItem);
                }
            }
            return result;
        }

        public static object cloneObject(Object value)
        {
            if (value is string || value is sbyte || value is short || value is int || value is long || value is float || value is double || value is bool || value is char)
            {
            return value;
            }
            if (value is System.Collections.ArrayList)
            {
            return cloneArrayList((System.Collections.ArrayList)value);
            }
            return value;
        }

        public static System.Collections.ArrayList cloneArrayList(System.Collections.ArrayList list)
        {
            System.Collections.ArrayList result = new System.Collections.ArrayList();
            foreach (object value in list)
            {
                if (value is null)
                {
                    result.Add(null);
                }
                else
                {
                    object cloneValue = cloneObject(value);
                    if (!(cloneValue is null) ) result.Add(cloneValue);
                }
            }
            return result;
        }

        /// <summary>
        /// Reads the whole file as UTF-8; any I/O exception reaches the caller.
        /// </summary>
        public static String fileToString(String filepath)
        {
            String s = null;
            try
            {
                s = System.IO.File.ReadAllText(filepath, System.Text.Encoding.UTF8);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return s;
        }

        /// <summary>
        /// Strips a single leading U+FEFF character.
        /// </summary>
        public static String removeUTF8BOM(String s)
        {
            if (s.StartsWith("\xFEFF"))
            {
                s = s.Substring(1);
            }
            return s;
        }

        /// <summary>
        /// Keeps only digits, minus signs and dots, so "EUR -1,234.5" gives "-1234.5"; digits from
        /// separate numbers are joined, so "1 of 2" gives "12".
        /// </summary>
        public static String extractNumber(String input)
        {
            return System.Text.RegularExpressions.Regex.Replace(input, @"[^\d\-.]", String.Empty);
        }

        public static double[] listToDoubleArray(System.Collections.Generic.List<double> valueList)
        {
            double[] array = new double[valueList.Count];
            for (int i = 0; i < valueList.Count; i++)
            {
                array[i] = valueList[i];
            }
            return array;
        }

        public static String[] listToStringArray(System.Collections.Generic.List<string> valueList)
        {
            String[] array = new String[valueList.Count];
            for (int i = 0; i < valueList.Count; i++)
            {
                array[i] = valueList[i];
            }
            return array;
        }

        /// <summary>
        /// Linear scan; an empty array returns false.
        /// </summary>
        public static Boolean isInByteArray(sbyte value, sbyte[] array)
        {
            for (int i = 0; i < array.Length; i++)
            {
                if (array[i] == value) {
                    return true;
                }
            }
            return false;
        }
    }
}
