/*
 * Converts between second counts and DateTime for formatting, reading calendar fields, replacing
 * time fields, calendar arithmetic and measuring differences. Most methods rebuild a DateTime as
 * the 1970 base ticks plus seconds times TicksPerSecond and work on it. They convert back by
 * subtracting the base and dividing ticks by TicksPerSecond, which drops any fraction of a second.
 * A count outside DateTime's range makes the constructor throw ArgumentOutOfRangeException.
 * setTime and the correctDay methods chain the single-field setters, each of which round-trips
 * through seconds.
 */
using System;

using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;

using System.Globalization;

namespace QuantAnalyzer
{
	/// <summary>
	/// Helpers that treat a long as whole seconds since 1970-01-01 with DateTimeKind.Unspecified,
	/// so no time-zone shift is applied anywhere; results are seconds unless noted.
	/// </summary>
	public class SQTime
	{

		/// <summary>
		/// Day numbers returned by getDayOfWeek, Monday 1 to Sunday 7, unlike DayOfWeek where
		/// Sunday is 0.
		/// </summary>
		public const int MONDAY = 1;
		public const int TUESDAY = 2;
		public const int WEDNESDAY =3 ;
		public const int THURSDAY = 4;
		public const int FRIDAY = 5;
		public const int SATURDAY = 6;
		public const int SUNDAY = 7;
		
		/// <summary>
		/// Tries an exact parse with the pattern and, on any failure, reads the string as a plain
		/// second count, so "86400" with pattern "yyyy.MM.dd" gives 86400; a string that is neither
		/// makes Convert.ToInt64 throw.
		/// </summary>
		public static long parseTime(string strDate, string sformat) {
		    try {
		        return parseToSeconds(strDate, sformat);
		    } catch (Exception) {
		        return Convert.ToInt64(strDate);
		    }
		}
		
		public static string toDateMinuteString(long datetime) {

			DateTime dt1970base = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified);
			// For example, 86400 seconds becomes "1970.01.02 00:00"; a negative count gives a time
			// before 1970.
			DateTime dt = new DateTime(dt1970base.Ticks + datetime * TimeSpan.TicksPerSecond, DateTimeKind.Unspecified);

			return dt.ToString("yyyy.MM.dd HH:mm");
		}
		
		public static string toResultsViewString(long datetime) {

			DateTime dt1970base = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified);
			DateTime dt = new DateTime(dt1970base.Ticks + datetime * TimeSpan.TicksPerSecond, DateTimeKind.Unspecified);

			// For example, 90061 gives "02.01.1970 01:01:01".
			return dt.ToString("dd.MM.yyyy HH:mm:ss");
		}
		
		public static string toResultsView2String(long datetime) {

			DateTime dt1970base = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified);
			DateTime dt = new DateTime(dt1970base.Ticks + datetime * TimeSpan.TicksPerSecond, DateTimeKind.Unspecified);

			return dt.ToString("yyyy-MM-dd HH:mm:ss");
		}

		public static string toResultsView3String(long datetime)
		{

			DateTime dt1970base = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified);
			// This method adds datetime as raw 100-nanosecond ticks rather than seconds, so
			// 10,000,000 gives 1970-01-01 00:00:01.
			DateTime dt = new DateTime(dt1970base.Ticks + datetime, DateTimeKind.Unspecified);

			return dt.ToString("yyyy-MM-dd HH:mm:ss");
		}
		
		public static string toMainViewString(long datetime) {
			
			DateTime dt1970base = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified);
			DateTime dt = new DateTime(dt1970base.Ticks + datetime * TimeSpan.TicksPerSecond, DateTimeKind.Unspecified);

			return dt.ToString("dd.MM.yyyy");
		}

		public static string toEquityViewString(long datetime)
		{

			DateTime dt1970base = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified);
			DateTime dt = new DateTime(dt1970base.Ticks + datetime * TimeSpan.TicksPerSecond, DateTimeKind.Unspecified);

			return dt.ToString("yyyy-MM-dd");
		}

		public static string toDifferenceViewString(TimeSpan t)
		{
			// Spans under one second or over 365 days print "0s", so the TimeSpan.MaxValue from
			// getTimeSpanBetween prints "0s" too. Otherwise 3725 seconds print "1h 2m 5s" and
			// 90061 seconds print "1d 1h 1m 1s".
			if (t.TotalSeconds < 1 || t.TotalDays > 365)
				return "0s";
			else if (t.TotalDays < 1)
			{
				if (t.TotalHours < 1)
				{
					if (t.TotalHours < 1)
					{
						if (t.TotalMinutes < 1)
						{
							return t.Seconds + "s";
						}
						else
						{
							return t.Minutes + "m " + t.Seconds + "s";
						}
					}
					else
					{
						return t.Minutes + "m " + t.Seconds + "s";
					}
				}
				else
				{
					return t.Hours + "h " + t.Minutes + "m " + t.Seconds + "s";
				}
			}
			else
			{ 
				return t.Days + "d " + t.Hours + "h " + t.Minutes + "m " + t.Seconds+ "s";
			}
		}

		public static long getDateInSeconds(long datetime) {

			var dt1970base = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified);
			var dt = new DateTime(dt1970base.Ticks + datetime * TimeSpan.TicksPerSecond, DateTimeKind.Unspecified);

			// Truncates to midnight of the same day: 90000 (1970-01-02 01:00) gives 86400.
			DateTime dtFirstSecond = new DateTime(dt.Year, dt.Month, dt.Day, 0, 0, 0, 0, dt.Kind);
			 
			return (dtFirstSecond.Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified)).Ticks / TimeSpan.TicksPerSecond);
		}
		
		/// <summary>
		/// Unlike getDateInSeconds, this returns milliseconds since 1970 for January 1 of the year, so
		/// mixing it with second-based values is off by a factor of 1000.
		/// </summary>
		public static long getYearInMs(long datetime) {

			DateTime dt1970base = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified);
			DateTime dt = new DateTime(dt1970base.Ticks + datetime * TimeSpan.TicksPerSecond, DateTimeKind.Unspecified);

			// Any instant in 1971 gives 365 × 86400000 = 31536000000.
			DateTime dtFirstMiliSecond = new DateTime(dt.Year, 1, 1, 0, 0, 0, 0, dt.Kind);
			
			return (dtFirstMiliSecond.Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified)).Ticks / TimeSpan.TicksPerMillisecond);
		}
		
		/// <summary>
		/// dtf is a .NET standard or custom format string, applied with the current culture.
		/// </summary>
		public static String toString(long datetime, String dtf) {

			DateTime dt1970base = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified);
			DateTime time = new DateTime(dt1970base.Ticks + datetime * TimeSpan.TicksPerSecond, DateTimeKind.Unspecified);
			
			return time.ToString(dtf);
		}
		
		public static long parseToSeconds(String strDateTime, String pattern) {
			// ParseExact uses the invariant culture and throws FormatException when the string
			// does not match, which parseTime relies on. Division truncates toward zero, so half a
			// second before 1970 gives 0.
			return (DateTime.ParseExact(strDateTime, pattern, CultureInfo.InvariantCulture).Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified)).Ticks / TimeSpan.TicksPerSecond);
		}
		
		public static  int getYear(long datetime) {

			DateTime dt1970base = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified);
			var dt = new DateTime(dt1970base.Ticks + datetime * TimeSpan.TicksPerSecond, DateTimeKind.Unspecified);

			// 31536000 (365 days) gives 1971.
			return dt.Year;
		}

		public static int getHour(long datetime) {
			DateTime dt1970base = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified);
		    
			// Negative counts give times before 1970, so -1 gives hour 23.
			DateTime dt = new DateTime(dt1970base.Ticks + datetime * TimeSpan.TicksPerSecond, DateTimeKind.Unspecified);

			return dt.Hour;
		}
		
		public static int getDay(long datetime) {
			DateTime dt1970base = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified);
		    
			var dt = new DateTime(dt1970base.Ticks + datetime * TimeSpan.TicksPerSecond, DateTimeKind.Unspecified);

			return dt.Day;
		}
		
		public static int getMonth(long datetime) {
			DateTime dt1970base = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified);
			 
			DateTime dt = new DateTime(dt1970base.Ticks + datetime * TimeSpan.TicksPerSecond, DateTimeKind.Unspecified);

			return dt.Month;
		}

		/// <summary>
		/// Runs the five-argument setTime; since setMiliSeconds returns whole seconds, 86400
		/// (1970-01-02) gives 172799, that day at 23:59:59.
		/// </summary>
		public static long correctDayEnd(long date) {
			return setTime(date, 23, 59, 59, 999);
		}
		
		/// <summary>
		/// For example, 90000 (1970-01-02 01:00) gives 86400.
		/// </summary>
		public static long correctDayStart(long date) {
			return setTime(date, 0,0,0, 0);
		}
		
		/// <summary>
		/// Hour, then minute, then second are replaced, each through a full round trip to seconds;
		/// a value out of its field's range throws ArgumentOutOfRangeException from the DateTime
		/// constructor.
		/// </summary>
		public static long setTime(long datetime, int hour, int minute, int second) {
			datetime = setHour(datetime, hour);
			datetime = setMinute(datetime, minute);
			datetime = setSecond(datetime, second);

			return datetime;
		}
		
		public static long setTime(long datetime, int hour, int minute, int second, int miliseconds) {
			datetime = setHour(datetime, hour);
			datetime = setMinute(datetime, minute);
			datetime = setSecond(datetime, second);
			datetime = setMiliSeconds(datetime, miliseconds);

			return datetime;
		}
		
		
		/// <summary>
		/// value must lie between 0 and 999 or the DateTime constructor throws; the result is again
		/// a whole second count.
		/// </summary>
		public static long setMiliSeconds(long datetime, int value) {
			
			DateTime dt1970base = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified);
			DateTime dt = new DateTime(dt1970base.Ticks + datetime * TimeSpan.TicksPerSecond, DateTimeKind.Unspecified);
			
			DateTime newDate = new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second, value, DateTimeKind.Unspecified);
			
			return (newDate.Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified)).Ticks / TimeSpan.TicksPerSecond);
			
		}
		
		public static long setSecond(long datetime, int value) {

			DateTime dt1970base = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified);
			DateTime dt = new DateTime(dt1970base.Ticks + datetime * TimeSpan.TicksPerSecond, DateTimeKind.Unspecified);

			// dt.Millisecond is always 0 here because dt is built from whole seconds; value must
			// be between 0 and 59.
			var newDate = new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute,
				value, dt.Millisecond, DateTimeKind.Unspecified);

			return (newDate.Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified)).Ticks / TimeSpan.TicksPerSecond);
		}
		
		public static long setMinute(long datetime, int value) {

			DateTime dt1970base = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified);
			DateTime dt = new DateTime(dt1970base.Ticks + datetime * TimeSpan.TicksPerSecond, DateTimeKind.Unspecified);

			DateTime newDate = new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour,
				value,
				dt.Second, dt.Millisecond, DateTimeKind.Unspecified);

			return (newDate.Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified)).Ticks / TimeSpan.TicksPerSecond);
		}

		public static long setHour(long datetime, int value) {
			DateTime dt1970base = new DateTime(1970, 1, 1, 0,0,0, DateTimeKind.Unspecified);
			DateTime dt = new DateTime(dt1970base.Ticks + datetime * TimeSpan.TicksPerSecond, DateTimeKind.Unspecified);

			// value must be between 0 and 23; 86400 with value 5 gives 104400.
			DateTime newDate = new DateTime(dt.Year, dt.Month, dt.Day, value,
				dt.Minute,
				dt.Second, dt.Millisecond, DateTimeKind.Unspecified);

			return (newDate.Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified)).Ticks / TimeSpan.TicksPerSecond);
		}

		
		public static long addYears(long datetime, int year) {

			DateTime dt1970base = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified);
			DateTime dt = new DateTime(dt1970base.Ticks + datetime * TimeSpan.TicksPerSecond, DateTimeKind.Unspecified);
			// AddYears moves February 29 to February 28 when the target year is not a leap year.
			DateTime dt2 = dt.AddYears(year);

			return (dt2.Subtract(new DateTime(1970,1,1,0,0,0, DateTimeKind.Unspecified)).Ticks / TimeSpan.TicksPerSecond);
		}
		
		
		public static long addMonths(long datetime, int months) {
			DateTime dt1970base = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified);
			DateTime dt = new DateTime(dt1970base.Ticks + datetime * TimeSpan.TicksPerSecond, DateTimeKind.Unspecified);

			// AddMonths clamps the day to the end of the target month, so January 31 plus one
			// month lands on the last day of February.
			DateTime dt2 = dt.AddMonths(months);

			return (dt2.Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified)).Ticks / TimeSpan.TicksPerSecond);
		}

		public static long addDays(long datetime, int day) {
			DateTime dt1970base = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified);
			DateTime dt = new DateTime(dt1970base.Ticks + datetime * TimeSpan.TicksPerSecond,DateTimeKind.Unspecified);

			DateTime dt2 = dt.AddDays(day);

			return (dt2.Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified)).Ticks / TimeSpan.TicksPerSecond);
		}
		
		public static long addHours(long datetime, int hours) {
			
			DateTime dt1970base = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified);
			DateTime dt = new DateTime(dt1970base.Ticks + datetime * TimeSpan.TicksPerSecond,DateTimeKind.Unspecified);

			DateTime dt2 = dt.AddHours(hours);

			return (dt2.Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified)).Ticks / TimeSpan.TicksPerSecond);
		}
		
		public static long addMinutes(long datetime, int minutes) {
			DateTime dt1970base = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified);
			DateTime dt = new DateTime(dt1970base.Ticks + datetime * TimeSpan.TicksPerSecond, DateTimeKind.Unspecified);
			DateTime dt2 = dt.AddMinutes(minutes);

			return (dt2.Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified)).Ticks / TimeSpan.TicksPerSecond);
		}

		public static long addSeconds(long datetime, int seconds) {
			
			DateTime dt1970base = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified);
			DateTime dt = new DateTime(dt1970base.Ticks + datetime * TimeSpan.TicksPerSecond, DateTimeKind.Unspecified);

			DateTime dt2 = dt.AddSeconds(seconds);

			return (dt2.Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified)).Ticks / TimeSpan.TicksPerSecond);
		}

		public static long addMilliseconds(long datetime, int milliseconds)
		{

			DateTime dt1970base = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified);
			DateTime dt = new DateTime(dt1970base.Ticks + datetime * TimeSpan.TicksPerSecond, DateTimeKind.Unspecified);

			// The result is truncated to whole seconds, so adding 1500 milliseconds moves the time
			// by one second and adding 999 moves it by none.
			DateTime dt2 = dt.AddMilliseconds(milliseconds);

			return (dt2.Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified)).Ticks / TimeSpan.TicksPerSecond);
		}
		
		public static int getDayOfWeek(long datetime) {

			DateTime dt1970base = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified);
			DateTime dt = new DateTime(dt1970base.Ticks + datetime * TimeSpan.TicksPerSecond, DateTimeKind.Unspecified);
			
			// We want Monday as first day of the week
			if ((int) dt.DayOfWeek == 0) return 7;
			// Other days keep DayOfWeek's numbers 1 to 6, so input 0, a Thursday, gives 4.
			return (int) dt.DayOfWeek;
		}
		
		/**
		 * Just difference! it doesnt matter if timeFrom is bigger/smaller then timeTo.
		 */
		public static TimeSpan getTimeSpanBetween(long timeFrom, long timeTo) {

			// Equal times return TimeSpan.MaxValue rather than zero.
			if (timeFrom > timeTo)
			{
				DateTime dt1970base = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified);
				DateTime dtFrom = new DateTime(dt1970base.Ticks + timeFrom * TimeSpan.TicksPerSecond, DateTimeKind.Unspecified);
				DateTime dtTo = new DateTime(dt1970base.Ticks + timeTo * TimeSpan.TicksPerSecond, DateTimeKind.Unspecified);

				return dtFrom.Subtract(dtTo);
			}
			else if (timeTo > timeFrom)
			{
				DateTime dt1970base = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified);
				DateTime dtFrom = new DateTime(dt1970base.Ticks + timeFrom * TimeSpan.TicksPerSecond, DateTimeKind.Unspecified);
				DateTime dtTo = new DateTime(dt1970base.Ticks + timeTo * TimeSpan.TicksPerSecond, DateTimeKind.Unspecified);

				return dtTo.Subtract(dtFrom);
			}
			else
				return TimeSpan.MaxValue;
		}
		
		public static bool isBetween(DateTime input, DateTime date1, DateTime date2) {
			// Both ends are exclusive, so an input equal to date1 or date2 gives false.
			return (input > date1 && input < date2);
		}

		/// <summary>
		/// Counts the whole days between the two instants: ten days apart give 10, instants less
		/// than a day apart give 0.
		/// </summary>
		public static int getDaysBetween(long timeFrom, long timeTo) {
			if (timeFrom > timeTo)
			{
				DateTime dt1970base = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified);
				DateTime dtFrom = new DateTime(dt1970base.Ticks + timeFrom * TimeSpan.TicksPerSecond, DateTimeKind.Unspecified);
				DateTime dtTo = new DateTime(dt1970base.Ticks + timeTo * TimeSpan.TicksPerSecond, DateTimeKind.Unspecified);

				return (int)dtFrom.Subtract(dtTo).TotalDays; 
			}
			else if (timeTo > timeFrom)
			{
				DateTime dt1970base = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified);
				DateTime dtFrom = new DateTime(dt1970base.Ticks + timeFrom * TimeSpan.TicksPerSecond, DateTimeKind.Unspecified);
				DateTime dtTo = new DateTime(dt1970base.Ticks + timeTo * TimeSpan.TicksPerSecond, DateTimeKind.Unspecified);

				return (int)dtTo.Subtract(dtFrom).TotalDays;
			}
			
			return 0;
		}
		
		public static int getMonthsBetween(long timeFrom, long timeTo) {
			// Counts whole calendar months, less one when the later date's day of month is
			// smaller: January 31 to February 28 gives 0, and January 15 to March 20 gives 2. Time
			// of day is ignored and argument order does not matter.
			if (timeFrom > timeTo)
			{
				DateTime dt1970base = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified);
				DateTime dtFrom = new DateTime(dt1970base.Ticks + timeFrom * TimeSpan.TicksPerSecond, DateTimeKind.Unspecified);
				DateTime dtTo = new DateTime(dt1970base.Ticks + timeTo * TimeSpan.TicksPerSecond, DateTimeKind.Unspecified);

				return (dtFrom.Year - dtTo.Year) * 12 + (dtFrom.Month - dtTo.Month) + (dtFrom.Day >= dtTo.Day ? 0 : -1);
			}
			else if (timeTo > timeFrom)
			{
				DateTime dt1970base = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified);
				DateTime dtFrom = new DateTime(dt1970base.Ticks + timeFrom * TimeSpan.TicksPerSecond, DateTimeKind.Unspecified);
				DateTime dtTo = new DateTime(dt1970base.Ticks + timeTo * TimeSpan.TicksPerSecond, DateTimeKind.Unspecified);

				return (dtTo.Year - dtFrom.Year) * 12 + (dtTo.Month - dtFrom.Month) + (dtTo.Day >= dtFrom.Day ? 0 : -1);
			}
			
			return 0;
		}
		
		public static int getYearsBetween(long timeFrom, long timeTo) {
			
			// Only calendar years are compared, so December 31 to the next January 1 gives 1, and
			// January 1 to December 31 of the same year gives 0.
			if (timeFrom > timeTo)
			{
				DateTime dt1970base = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified);
				DateTime dtFrom = new DateTime(dt1970base.Ticks + timeFrom * TimeSpan.TicksPerSecond, DateTimeKind.Unspecified);
				DateTime dtTo = new DateTime(dt1970base.Ticks + timeTo * TimeSpan.TicksPerSecond, DateTimeKind.Unspecified);

				return dtFrom.Year - dtTo.Year;
			}
			else if (timeTo > timeFrom)
				
			{
				DateTime dt1970base = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified);
				DateTime dtFrom = new DateTime(dt1970base.Ticks + timeFrom * TimeSpan.TicksPerSecond, DateTimeKind.Unspecified);
				DateTime dtTo = new DateTime(dt1970base.Ticks + timeTo * TimeSpan.TicksPerSecond, DateTimeKind.Unspecified);
				
				return dtTo.Year - dtFrom.Year;
			}
			
			return 0;
		}
	}
}
