/*
 * Represents a duration in whole days, hours or minutes, plus a catch-all kind. Each stores its
 * count and the same span converted to seconds.
 */
using System;

namespace QuantAnalyzer.Stats
{
    public abstract class TimeDuration
    {
        public int seconds;
        public int value;

        abstract public override String ToString();

        abstract public int toSeconds(int value);

        public TimeDuration(int value)
        {
            this.value = value;
            // The base constructor calls the overridden toSeconds before the derived constructor
            // body runs; this works because each override uses only its argument.
            seconds = toSeconds(value);
        }
    }


    public class TimeDurationDay : TimeDuration
    {
        public TimeDurationDay(int value) : base(value)
        {
        }

        override public String ToString()
        {
            return value + " " + L.t("days");
        }

        override public int toSeconds(int value)
        {
            // For example, 1 day gives 86400 seconds. Counts above 24855 exceed Int32 and wrap in
            // an unchecked context.
            return value * 60 * 60 * 24;
        }
    }


    public class TimeDurationHour : TimeDuration
    {
        public TimeDurationHour(int value) : base(value)
        {
        }

        override public String ToString()
        {
            return value + " " + L.t("hours");
        }

        override public int toSeconds(int value)
        {
            return value * 60 * 60;
        }
    }


    public class TimeDurationMin : TimeDuration
    {
        public TimeDurationMin(int value) : base(value)
        {
        }

        override public String ToString()
        {
            return value + " " + L.t("mins");
        }

        override public int toSeconds(int value)
        {
            return value * 60;
        }
    }

    public class TimeDurationOther : TimeDuration
    {
        public TimeDurationOther() : base(0)
        {
        }

        override public String ToString()
        {
            return L.t("Others");
        }

        override public int toSeconds(int value)
        {
            // Ignores its argument and reports Int32.MaxValue, which is more seconds than any day,
            // hour or minute duration that fits in an int.
            return Int32.MaxValue;
        }
    }
}
