/*
 * Holds out-of-sample windows; an order counts as out-of-sample when any window contains its open
 * time, so an empty list marks no order.
 */
using System.Collections.Generic;

namespace QuantAnalyzer.Stats
{
	internal class OutOfSample
	{
		private List<OOSRange> ranges = new List<OOSRange>();

		public void addRange(long dateFrom, long dateTo)
		{
			OOSRange range = new OOSRange(dateFrom, dateTo);
			ranges.Add(range);
		}

		public bool isOOS(Order order)
		{
			for (int i = 0; i < ranges.Count; i++)
			{
				if (ranges[i].isOOS(order))
				{
					return true;
				}
			}
			return false;
		}

		public List<OOSRange> getRanges()
		{
			// Returns the live list, so changes made by callers affect isOOS.
			return ranges;
		}

		public void clear()
		{
			ranges.Clear();
		}

		public void addRange(OOSRange oosRange)
		{
			this.ranges.Add(oosRange);
		}

		public string toString()
		{
			string rangesStr = "";
			for (int i = 0; i < ranges.Count; i++)
			{
				OOSRange oosRange = ranges[i];
				if (i > 0)
				{
					rangesStr += ", ";
				}
				// Entries are labeled oos0, oos1 and so on, and separated by commas.
				rangesStr += "oos" + i + ": " + oosRange.toString();
			}
			return rangesStr;
		}
	}
}
