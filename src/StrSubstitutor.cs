/*
 * Replaces ${key} placeholders in a string with dictionary values, one entry at a time.
 */
using System;
using System.Collections.Generic;

namespace QuantAnalyzer.Stats
{
	public class StrSubstitutor
	{
		private Dictionary<string, string> map;

		public StrSubstitutor(Dictionary<string, string> map)
		{
			this.map = map;
		}

		public static string replace(string str, Dictionary<string, string> map)
		{
			string result = str;
			foreach (KeyValuePair<string, string> entry in map)
			{
				// "Pair ${symbol}" with symbol mapped to "EURUSD" gives "Pair EURUSD"; a value
				// containing a placeholder can be replaced by a later entry.
				result = result.Replace("${" + entry.Key + "}", entry.Value);
			}
			return result;
		}
	}
}
