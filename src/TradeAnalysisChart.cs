/*
 * Base for trade analysis charts: each subclass turns an order list into an AbstractChart through
 * draw, and ToString returns name. The shared helpers turn zero-based month and day indexes into
 * three-letter labels. They also choose a set of TimeDuration steps scaled to the longest trade in
 * the list.
 */
using System;
using System.Collections.Generic;

namespace QuantAnalyzer.Stats
{
    public abstract class TradeAnalysisChart
    {
        /// <summary>
        /// Returned by ToString; it stays "?" unless a subclass assigns it.
        /// </summary>
        public String name = "?";

        public abstract AbstractChart draw(OrdersList orders, sbyte plType, sbyte tradePeriod);

        public override String ToString()
        {
            return name;
        }

        /// <summary>
        /// month is zero-based, so 0 gives "Jan" and 11 gives "Dec"; any other value gives "?".
        /// </summary>
        protected String monthToString(int month)
        {
            switch (month)
            {
                case 0:
                    return "Jan";
                case 1:
                    return "Feb";
                case 2:
                    return "Mar";
                case 3:
                    return "Apr";
                case 4:
                    return "May";
                case 5:
                    return "Jun";
                case 6:
                    return "Jul";
                case 7:
                    return "Aug";
                case 8:
                    return "Sep";
                case 9:
                    return "Oct";
                case 10:
                    return "Nov";
                case 11:
                    return "Dec";
                default:
                    return "?";
            }
        }

        /// <summary>
        /// day counts from Sunday as 0, the same numbering as .NET's DayOfWeek; any other value
        /// gives "?".
        /// </summary>
        protected String dayToString(int day)
        {
            switch (day)
            {
                case 0:
                    return "Sun";
                case 1:
                    return "Mon";
                case 2:
                    return "Tue";
                case 3:
                    return "Wed";
                case 4:
                    return "Thu";
                case 5:
                    return "Fri";
                case 6:
                    return "Sat";
                default:
                    return "?";
            }
        }

        /// <summary>
        /// Each of the four branches returns 14 ascending durations: minute steps up to 1 hour, 5
        /// minutes to 1 day, 5 minutes to 8 days, or 5 minutes to 30 days followed by a final
        /// TimeDurationOther.
        /// </summary>
        protected List<TimeDuration> calculateTimeDurationScale(OrdersList orders)
        {
            List<TimeDuration> durationList = new List<TimeDuration>();
            durationList.Clear();

            int maxDurInSecs = getMaxTimeInTrade(orders);

            // The limits 3600, 86400 and 691200 are one hour, one day and eight days in seconds.
            // Example: a longest trade of 5400 falls in the second branch, while an empty order
            // list (-1) falls in the first.
            if (maxDurInSecs < 3600)
            { // 1 hour
                durationList.Add(new TimeDurationMin(1));
                durationList.Add(new TimeDurationMin(2));
                durationList.Add(new TimeDurationMin(3));
                durationList.Add(new TimeDurationMin(4));
                durationList.Add(new TimeDurationMin(6));
                durationList.Add(new TimeDurationMin(8));
                durationList.Add(new TimeDurationMin(10));
                durationList.Add(new TimeDurationMin(15));
                durationList.Add(new TimeDurationMin(20));
                durationList.Add(new TimeDurationMin(30));
                durationList.Add(new TimeDurationMin(40));
                durationList.Add(new TimeDurationMin(50));
                durationList.Add(new TimeDurationMin(55));
                durationList.Add(new TimeDurationHour(1));
            }
            else if (maxDurInSecs < 86400)
            { // 1 day
                durationList.Add(new TimeDurationMin(5));
                durationList.Add(new TimeDurationMin(10));
                durationList.Add(new TimeDurationMin(15));
                durationList.Add(new TimeDurationMin(30));
                durationList.Add(new TimeDurationHour(1));
                durationList.Add(new TimeDurationHour(2));
                durationList.Add(new TimeDurationHour(4));
                durationList.Add(new TimeDurationHour(8));
                durationList.Add(new TimeDurationHour(10));
                durationList.Add(new TimeDurationHour(12));
                durationList.Add(new TimeDurationHour(16));
                durationList.Add(new TimeDurationHour(18));
                durationList.Add(new TimeDurationHour(20));
                durationList.Add(new TimeDurationDay(1));
            }
            else if (maxDurInSecs < 691200)
            { // 8 days
                durationList.Add(new TimeDurationMin(5));
                durationList.Add(new TimeDurationMin(10));
                durationList.Add(new TimeDurationMin(15));
                durationList.Add(new TimeDurationMin(30));
                durationList.Add(new TimeDurationHour(1));
                durationList.Add(new TimeDurationHour(2));
                durationList.Add(new TimeDurationHour(4));
                durationList.Add(new TimeDurationHour(8));
                durationList.Add(new TimeDurationHour(16));
                durationList.Add(new TimeDurationHour(18));
                durationList.Add(new TimeDurationHour(22));
                durationList.Add(new TimeDurationDay(1));
                durationList.Add(new TimeDurationDay(4));
                durationList.Add(new TimeDurationDay(8));
            }
            else
            {
                durationList.Add(new TimeDurationMin(5));
                durationList.Add(new TimeDurationMin(10));
                durationList.Add(new TimeDurationMin(15));
                durationList.Add(new TimeDurationMin(30));
                durationList.Add(new TimeDurationHour(1));
                durationList.Add(new TimeDurationHour(4));
                durationList.Add(new TimeDurationHour(8));
                durationList.Add(new TimeDurationHour(16));
                durationList.Add(new TimeDurationDay(1));
                durationList.Add(new TimeDurationDay(4));
                durationList.Add(new TimeDurationDay(8));
                durationList.Add(new TimeDurationDay(16));
                durationList.Add(new TimeDurationDay(30));
                durationList.Add(new TimeDurationOther());
            }

            return durationList;
        }

        /// <summary>
        /// Returns the largest Duration, or -1 when the list is empty.
        /// </summary>
        private int getMaxTimeInTrade(OrdersList orders)
        {
            int max = -1;
            int d = -1;
            for (int i = 0; i < orders.size(); i++)
            {
                d = orders.get(i).Duration;
                if (d > max)
                {
                    max = d;
                }
            }
            return max;
        }
    }
}
