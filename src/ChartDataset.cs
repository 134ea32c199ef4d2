/*
 * Holds a fixed-size series of long x values and double y values that callers fill in order
 * through addValue. The constructor sizes both arrays from length, and index marks the last filled
 * slot, starting at -1. d rounds values to 2 decimals, or to 3 once d3Format has been called.
 */
using System;

namespace QuantAnalyzer.Stats
{
    public abstract class ChartDataset
    {
        public const String TYPE_LINE = "line";
        public const String TYPE_BAR = "bar";
        public const String TYPE_POINT = "point";
        
        public String type = TYPE_LINE;

        public String color;
        public int thickness = 1;

        public long[] xVals;
        public double[] yVals;

        public int length;
        public int index = -1;

        private int decimals = 2;
        private String dtf = "yyyy-MM-dd";

        protected ChartOptimalizer optimalizer;

        public void d3Format()
        {
            decimals = 3;
        }

        public ChartDataset(int length)
        {
            this.length = length;
            xVals = new long[length];
            yVals = new double[length];
            optimalizer = new ChartOptimalizer();
        }

        public void addValue(long xVal, double yVal)
        {
            // index advances before the write, so the first value lands in slot 0; a call beyond
            // length values throws IndexOutOfRangeException.
            index += 1;
            xVals[index] = xVal;
            yVals[index] = yVal;

        }

        public int getSize()
        {
            // Returns the allocated capacity, not the number of values added so far, which is
            // index + 1.
            return xVals.Length;
        }

        protected String formatTime(long value)
        {
            return SQTime.toString(value, dtf);
        }

        public double d(double value)
        {
            return SQUtils.round(value, decimals);
        }
    }
}
