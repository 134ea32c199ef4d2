/*
 * Splits a time span into consecutive calendar buckets used to compare order lists. TimePeriod is
 * one bucket, a millisecond span with a value, and TimePeriods is a list of them with a deep
 * clone. CorrelationLib finds the joint span of two order lists, aligns its start with
 * getCorrectPeriod, steps through it with increasePeriod in computePeriods and labels buckets with
 * printPeriod. SQTimeOld wraps a DateTime read and written as milliseconds since 1970, and
 * CorrelationPeriodTypes holds the codes those methods switch on.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace QuantAnalyzer.Stats {
	
	class TimePeriod {

		public long from;
		public long to;

		public double value;
		public string name;
		public string note;

		public TimePeriod() {
			
		}
		public TimePeriod(long from, long to) {
			this.from = from;
			this.to = to;
		}
		public TimePeriod(long from, long to, string name) {
			this.from = from;
			this.to = to;
			this.name = name;
		}
		/// <summary>
		/// Copies only the span; value, name and note start empty, unlike clone.
		/// </summary>
		public TimePeriod(TimePeriod p) {
			this.from = p.from;
			this.to = p.to;
		}
		public TimePeriod clone() {
			return new TimePeriod() {
				from = this.from,
				to = this.to,
				value = this.value,
				name = this.name,
				note = this.note
			};
		}

	}

	class TimePeriods : List<TimePeriod> {

		public TimePeriods() {

		}

		public TimePeriods clone() {
			TimePeriods cloned = new TimePeriods();
			foreach(TimePeriod period in this) {
				cloned.Add(period.clone());
			}
			return cloned;
		}

	}
		
	class CorrelationLib {

		/// <summary>
		/// Returns the union of both lists' spans: the earliest open and the latest close. An
		/// empty list's -1 is no open.
		/// </summary>
		public static TimePeriod getPeriod(OrdersList orderList1, OrdersList orderList2) {
			TimePeriod period1 = getPeriod(orderList1);
			TimePeriod period2 = getPeriod(orderList2);
			long smaller;
			// For opens 100 and 50 and closes 500 and 300 the result is 50 to 500; if both lists
			// are empty, from stays -1.
			if (period1.from != -1 && (period2.from == -1 || period1.from < period2.from)) {
				smaller = period1.from;
			} else{
				smaller = period2.from;
			}
			long bigger;
			if (period1.to > period2.to) {
				bigger = period1.to;
			} else{
				bigger = period2.to;
			}

			return new TimePeriod(smaller, bigger);
		}

		/// <summary>
		/// Scans every order for the earliest OpenTime and latest CloseTime; both stay -1 for an
		/// empty list.
		/// </summary>
		private static TimePeriod getPeriod(OrdersList orderList) {
			long open = -1;
			long close = -1;
			for (int i = 0; i < orderList.size(); i++) {
				Order order = orderList.get(i);
				if (open == -1 || open > order.OpenTime) {
					open = order.OpenTime;
				}
				if (close < order.CloseTime) {
					close = order.CloseTime;
				}
			}
			return new TimePeriod(open, close);
		}

		/// <summary>
		/// Each bucket spans one step and ends where the next begins. The loop adds at least one
		/// bucket and continues while the next start is not after to, so for DAY, from 10:30 on day
		/// 1 and to 08:00 on day 3 give three buckets. correlationPeriod must be one of the four
		/// codes; any other leaves the step at zero.
		/// </summary>
		public static TimePeriods computePeriods(int correlationPeriod, long from, long to) {
			TimePeriods timePeriods = new TimePeriods();
			SQTimeOld dateFrom = new SQTimeOld();
			SQTimeOld dateTo = new SQTimeOld();
			from = getCorrectPeriod(from, correlationPeriod);
			dateFrom = new SQTimeOld(from);
			do {
				dateTo.set(dateFrom.getMilis());
				increasePeriod(dateTo, correlationPeriod);
				timePeriods.Add(new TimePeriod(dateFrom.getMilis(), dateTo.getMilis()));
				dateFrom.set(dateTo.getMilis());
			} while (dateFrom.getMilis() <= to);
			return timePeriods;
		}

		private static void increasePeriod(SQTimeOld datetime, int correlationPeriod) {
			switch(correlationPeriod) {
				case CorrelationPeriodTypes.HOUR:
					datetime.addHours(1);
					break;
				case CorrelationPeriodTypes.DAY:
					datetime.addDays(1);
					break;
				case CorrelationPeriodTypes.WEEK:
					datetime.addWeeks(1);
					break;
				// Bucket starts fall on day 1 after alignment, so AddMonths never has to clamp a
				// day.
				case CorrelationPeriodTypes.MONTH:
					datetime.addMonths(1);
					break;
			}
		}

		/// <summary>
		/// Truncates ms to the start of its hour, day, Monday-based week or month; an unknown
		/// period returns the time unchanged.
		/// </summary>
		public static long getCorrectPeriod(long ms, int period) {
			SQTimeOld date = new SQTimeOld(ms);
			switch(period) {
				case CorrelationPeriodTypes.HOUR:
					date.setMinute(0);
					date.setSecond(0);
					date.setMiliSeconds(0);
					break;
				case CorrelationPeriodTypes.DAY:
					date.setHour(0);
					date.setMinute(0);
					date.setSecond(0);
					date.setMiliSeconds(0);
					break;
				case CorrelationPeriodTypes.WEEK:
					// Goes back to the Monday of the same week; a Sunday moves back six days.
					date.setDayOfWeek(SQTimeOld.MONDAY);
					date.setHour(0);
					date.setMinute(0);
					date.setSecond(0);
					date.setMiliSeconds(0);
					break;
				case CorrelationPeriodTypes.MONTH:
					date.setDayOfMonth(1);
					date.setHour(0);
					date.setMinute(0);
					date.setSecond(0);
					date.setMiliSeconds(0);
					break;
			}
			return date.getMilis();
		}

		/// <summary>
		/// Keys each bucket by its boxed from time; Hashtable.Add throws ArgumentException if two
		/// buckets share a start.
		/// </summary>
		public static Hashtable getPeriodsAsHashMap(TimePeriods timePeriods, int period) {
			Hashtable periodHash = new Hashtable();
			foreach (TimePeriod p in timePeriods) {
				periodHash.Add(p.from, p);
			}
			return periodHash;
		}

		/// <summary>
		/// Hour labels append the unpadded hour, as in "... 9:00"; month labels use the 1-based
		/// month, as "&lt;year&gt; month 3"; week labels add one to getWeekOfYear; DAY and unknown
		/// codes give the short date, whose format follows the current culture.
		/// </summary>
		public static String printPeriod(long time, int correlationPeriod) {
			SQTimeOld date = new SQTimeOld(time);
			if (correlationPeriod == CorrelationPeriodTypes.HOUR) {
				return date.toDateString() + " " + date.getHour() + ":00";
			} else if (correlationPeriod == CorrelationPeriodTypes.MONTH) {
				return date.getFullYear() + " month " + (date.getMonthOriginal());
			} else if (correlationPeriod == CorrelationPeriodTypes.WEEK) {
				return date.getFullYear() + " week " + (date.getWeekOfYear() + 1);
			}
			return date.toDateString();
		}

	}

	class SQTimeOld {

		public const int MONDAY = 1;
		public const int TUESDAY = 2;
		public const int WEDNESDAY = 3;
		public const int THURSDAY = 4;
		public const int FRIDAY = 5;
		public const int SATURDAY = 6;
		public const int SUNDAY = 7;

		public static String shortDateFormat = "dd.MM.yyyy";
		public static String longDateFormat = "dd.MM.yyyy HH:mm:ss";

		/// <summary>
		/// Kind is Unspecified and set does no zone conversion, so hours and days are those of the
		/// raw count from 1970.
		/// </summary>
		private System.DateTime dateTime;

		public SQTimeOld() {

		}

		public SQTimeOld(long milis) {
			set(milis);
		}

		/// <summary>
		/// For 3,600,000 ms this adds 36,000,000,000 ticks, one hour past the 1970 origin; getMilis
		/// reverses it exactly since only whole milliseconds are stored. Values outside DateTime's
		/// range throw.
		/// </summary>
		public void set(long millis) {
			long tickOffset = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified).Ticks;
			dateTime = new System.DateTime(tickOffset + millis * TimeSpan.TicksPerMillisecond, DateTimeKind.Unspecified);
		}

		public long getMilis() {
			long tickOffset = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified).Ticks;
			return (dateTime.Ticks - tickOffset) / TimeSpan.TicksPerMillisecond;
		}

		/// <summary>
		/// Each setter rebuilds the DateTime from its fields, so an invalid value, such as day 31
		/// in a 30-day month, throws ArgumentOutOfRangeException.
		/// </summary>
		public void setMiliSeconds(int value) {
			dateTime = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second, value, DateTimeKind.Unspecified);
		}

		public void setSecond(int value) {
			dateTime = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, value, dateTime.Millisecond, DateTimeKind.Unspecified);
		}

		public void setMinute(int value) {
			dateTime = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, value, dateTime.Second, dateTime.Millisecond, DateTimeKind.Unspecified);
		}

		public void setHour(int value) {
			dateTime = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, value, dateTime.Minute, dateTime.Second, dateTime.Millisecond, DateTimeKind.Unspecified);
		}


		public void setDayOfMonth(int value) {
			dateTime = new DateTime(dateTime.Year, dateTime.Month, value, dateTime.Hour, dateTime.Minute, dateTime.Second, dateTime.Millisecond, DateTimeKind.Unspecified);
		}

		/// <summary>
		/// Maps .NET's Sunday-first numbering to 1–7 with Sunday as 7, then moves within the
		/// Monday-to-Sunday week: Wednesday (3) with MONDAY (1) adds -2 days.
		/// </summary>
		public void setDayOfWeek(int value) {
			int currentDay = dateTime.DayOfWeek == DayOfWeek.Sunday ? SUNDAY : (int)dateTime.DayOfWeek;
			dateTime = dateTime.AddDays(value - currentDay);
		}

		public void addHours(int value) {
			dateTime = dateTime.AddHours(value);
		}

		public void addDays(int value) {
			dateTime = dateTime.AddDays(value);
		}

		public void addMinutes(int value) {
			dateTime = dateTime.AddMinutes(value);
		}

		public void addSeconds(int value) {
			dateTime = dateTime.AddSeconds(value);
		}

		public void addWeeks(int value) {
			dateTime = (dateTime.AddDays(value * 7));
		}

		public void addMonths(int value) {
			dateTime = (dateTime.AddMonths(value));
		}

		public String toDateString() {
			return dateTime.ToShortDateString();
		}

		public int getHour() {
			return dateTime.Hour;
		}

		public int getFullYear() {
			return dateTime.Year;
		}

		public int getMonthOriginal() {
			return dateTime.Month;
		}

		/// <summary>
		/// en-US calendar with the FirstDay rule and Monday first: week 1 is the partial week
		/// holding the year's first day, and later weeks start on Mondays.
		/// </summary>
		public int getWeekOfYear() {
			return new System.Globalization.CultureInfo("en-US").
				Calendar.GetWeekOfYear(dateTime, System.Globalization.CalendarWeekRule.FirstDay, System.DayOfWeek.Monday);
		}

	}

	class CorrelationPeriodTypes {

		public const int HOUR = 5;
		public const int DAY = 10;
		public const int WEEK = 20;
		public const int MONTH = 30;

		/// <summary>
		/// Display name for a code; any other value gives "?".
		/// </summary>
		public static String toString(int period) {
			switch (period) {
			case HOUR:
				return "Hour";
			case DAY:
				return "Day";
			case WEEK:
				return "Week";
			case MONTH:
				return "Month";
			default:
				return "?";
			}
		}

	}
	
}
