/*
 * Holds one out-of-sample window with bounds in seconds, tests an order's open time against it,
 * and prints the bounds as day.month.year.
 */
namespace QuantAnalyzer.Stats
{
	internal class OOSRange
	{
		public long dateFrom; // seconds
		public long dateTo; // seconds

		public OOSRange()
		{
		}

		public OOSRange(long dateFrom, long dateTo)
		{
			this.dateFrom = dateFrom;
			this.dateTo = dateTo;
		}

		public bool isOOS(Order order)
		{
			// A zero bound disables the window.
			if (dateFrom != 0 && dateTo != 0)
			{
				// dateFrom is exclusive and dateTo is inclusive.
				if (dateFrom < order.OpenTime && order.OpenTime <= dateTo)
				{
					return true;
				}
			}
			return false;
		}

		private string timeToString(long time)
		{
			return SQTime.toString(time, "dd.MM.yyyy");
		}

		private long stringToTime(string date)
		{
			return SQTime.parseToSeconds(date, "dd.MM.yyyy");
		}

		public string toString()
		{
			return timeToString(dateFrom) + " - " + timeToString(dateTo);
		}
	}
}
