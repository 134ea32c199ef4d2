/*
 * Splits an ordered list of orders into consecutive runs that share one sample type and labels
 * each run IS or OOS. Callers can then keep just the OOS runs. Run bounds are either order times
 * converted to seconds or plain order indexes, chosen by the xaxis string, and runs come back in
 * the order of the list.
 */
using System.Collections.Generic;

namespace QuantAnalyzer.Stats
{
	internal class Periods
	{
		public const string TYPE_OOS = "OOS";
		public const string TYPE_IS = "IS";

		public virtual List<TimePeriod> getAvailablePeriods(OrdersList orders, string xaxis)
		{
			List<TimePeriod> periods = new List<TimePeriod>();
			TimePeriod last = null;

			// Each order either extends the open run to its close or ends it at its own open and
			// starts a new run. For example, with index axis and types IS, IS, OOS this gives IS
			// from 0 to 2, then OOS from 2 to 2. An empty list gives no periods.
			for (int i = 0; i < orders.size(); i++)
			{
				Order o = orders.get(i);

				if (last != null)
				{
					if (last.name == typeToString(o.SampleType))
					{
						last.to = getX(o.CloseTime, i, xaxis);
					}
					else
					{
						last.to = getX(o.OpenTime, i,xaxis);
						periods.Add(last);
						last = null;
					}
				}
				if (last == null)
				{
					last = new TimePeriod();
					last.from = getX(o.OpenTime, i, xaxis);
					last.to = getX(o.CloseTime, i,xaxis);
					last.name = typeToString(o.SampleType);
					last.note = o.Ticket + "";
				}
			}
			// The last run is never closed inside the loop, so it is added here.
			if (last != null)
			{
				periods.Add(last);
			}
			return periods;
		}

		public virtual List<TimePeriod> getOosPeriods(OrdersList orders, string xaxis)
		{
		 List<TimePeriod> oosPeriods = new List<TimePeriod>();
			List<TimePeriod> periods = getAvailablePeriods(orders,xaxis);
			for (int i = 0; i < periods.Count; i++)
			{
				TimePeriod p = periods[i];
				if (p.name.Equals(TYPE_OOS))
				{
					oosPeriods.Add(p);
				}
			}
			return oosPeriods;
		}

		/// <summary>
		/// Any xaxis other than exactly "time" ignores the timestamp and returns the order index.
		/// </summary>
		private long getX(long closeTime, int i, string xaxis)
		{
			if (xaxis.Equals("time"))
			{
				return SQTime.getDateInSeconds(closeTime);
			}
			else
			{
				return i;
			}
		}

		public virtual string typeToString(sbyte type)
		{
			switch (type)
			{
				case SampleTypes.InSample:
					return TYPE_IS;
				// Every other code is treated as out-of-sample.
				default:
					return TYPE_OOS;
			}
		}
	}

}
