/*
 * Reduces an x/y series to at most one averaged point per canvas pixel column, ready for drawing.
 * optimalize checks the input and stores the zoom window, snapped to day starts on a time axis. It
 * then finds the data bounds clipped to that window, and perform drops each in-window point into a
 * PixelGroup bucket. Each non-empty bucket gives one output point: the bucket's x and the mean of
 * its y values. Buckets live in the instance and are reused and reset across calls, so one
 * instance must not serve overlapping calls.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace QuantAnalyzer.Stats
{
    public class ChartOptimalizer
    {
        /// <summary>
        /// One day in x units on a time axis; 86400 is the number of seconds in a day.
        /// </summary>
        private const long DAY = 86400;
        /// <summary>
        /// Kept across calls and grown on demand, so repeated optimizations reuse the same
        /// PixelGroup objects.
        /// </summary>
        private List<PixelGroup> pixelGroups = new List<PixelGroup>(2000);


        private long zoomMin, zoomMax, dataMin, dataMax;
        private bool timeX;

        public OptimizerResult optimalize(bool timeX, long[] xVals, double[] yVals, long min, long max,
            int canvasWidth)
        {
            // Mismatched arrays throw before any state is changed.
            if (xVals.Length != yVals.Length)
            {
                throw new Exception("XVals and YVals must have same size.");
            }

            // Empty input returns empty arrays and leaves the stored zoom and data bounds as they
            // were.
            if (xVals.Length == 0)
            {
                return new OptimizerResult(new long[0], new double[0]);
            }

            this.timeX = timeX;
            this.zoomMin = min;
            this.zoomMax = max;
            if (timeX)
            {
                this.zoomMin = SQTime.correctDayStart(zoomMin);
                this.zoomMax = SQTime.correctDayStart(zoomMax);
            }

            // Must run after timeX and the zoom fields are set, because countMinMax snaps to day
            // starts and clips to the zoom.
            this.countMinMax(xVals);

            return perform(xVals, yVals, canvasWidth);
        }

        private OptimizerResult perform(long[] xVals, double[] yVals, int canvasWidth)
        {
            // The +1 keeps a single-value range at 1 instead of 0.
            long dataRange = dataMax - dataMin + 1;
            double pixelStep;
            if (timeX)
            {
                // Example: a span of 3650 days gives daysRange 3651. On a 1000-pixel canvas that
                // is ceil(3.651) = 4, so each bucket covers 4 days. A 10-day span on the same
                // canvas uses one bucket per day.
                long daysRange = (long) (dataRange/DAY) + 1;
                if (canvasWidth >= daysRange)
                {
                    pixelStep = DAY;
                }
                else
                {
                    double pixelsPerDay = Math.Ceiling(((double) daysRange/(double) canvasWidth));
                    pixelStep = DAY*(long) pixelsPerDay;
                    if (pixelStep == 0)
                    {
                        pixelStep = DAY;
                    }
                }
            }
            else
            {
                // A linear axis uses a fractional step, for example a range of 2001 over 1000
                // pixels gives 2.001 per pixel.
                pixelStep = (double) dataRange/(double) canvasWidth;
            }

            // Prepares canvasWidth + 1 buckets, one more than the pixel count, so a value that
            // rounds up at the right edge still has a bucket.
            int ps = preparePixelGroups(canvasWidth, pixelStep);

            int size = xVals.Length;
            for (int i = 0; i < size; i++)
            {
                long x = xVals[i];
                if (timeX)
                {
                    x = SQTime.correctDayStart(x);
                }

                if (!fit(x))
                {
                    continue;
                }
                // x is never below dataMin here, because dataMin was raised to at least zoomMin
                // and fit rejects anything smaller. The index is therefore not negative.
                var index = (int) Math.Round(((double) x - (double) dataMin)/pixelStep);
                // An index above the prepared count is pulled back to the last prepared bucket.
                if (index > ps)
                {
                    index = ps - 1;
                }
                pixelGroups[index].add(yVals[i]);
            }

            // The output arrays are sized by the number of non-empty buckets, so empty pixel
            // columns produce no point.
            int pcount = getPixelsCount();
            long[] rxVals = new long[pcount];
            double[] ryVals = new double[pcount];

            int j = 0;
            // Buckets are read in index order, so the x values come out ascending. Reset clears
            // the sums for the next call; prepare will assign the new x values.
            for (int i = 0; i < ps; i++)
            {
                PixelGroup pg = pixelGroups[i];
                if (pg.hasValue())
                {
                    rxVals[j] = pg.getXValue();
                    ryVals[j] = pg.getYValues();
                    j++;
                }
                pg.reset();
            }

            return new OptimizerResult(rxVals, ryVals);
        }

        private int getPixelsCount()
        {
            int sum = 0;
            foreach (PixelGroup pg in pixelGroups)
            {
                if (pg.hasValue())
                {
                    sum++;
                }
            }
            return sum;
        }

        /// <summary>
        /// Finds the raw min and max x, snaps them to day starts on a time axis, and then narrows
        /// them to the zoom window.
        /// </summary>
        private void countMinMax(long[] xVals)
        {
            long min = long.MaxValue;
            long max = long.MinValue;
            foreach (long l in xVals)
            {
                if (min > l)
                {
                    min = l;
                }
                if (max < l)
                {
                    max = l;
                }
            }
            dataMin = min;
            dataMax = max;
            if (timeX)
            {
                dataMin = SQTime.correctDayStart(dataMin);
                dataMax = SQTime.correctDayStart(dataMax);
            }

            if (this.dataMin < this.zoomMin)
            {
                this.dataMin = this.zoomMin;
            }
            if (this.dataMax > this.zoomMax)
            {
                this.dataMax = this.zoomMax;
            }
        }

        private bool fit(long xVal)
        {
            // Both zoom bounds are inclusive.
            return xVal <= zoomMax && !(xVal < zoomMin);
        }

        private int preparePixelGroups(int canvasWidth, double step)
        {
            int length = 0;
            for (int i = 0; i < canvasWidth + 1; i++)
            {
                long xValue;
                if (timeX)
                {
                    // On a time axis the step is a whole number of days, so it is cast before
                    // multiplying. A linear axis rounds the fractional position instead.
                    xValue = dataMin + (long) step*i;
                }
                else
                {
                    xValue = (long) Math.Round(dataMin + step*i);
                }
                PixelGroup pg;
                // Reuses an existing bucket when the list is already long enough and appends a new
                // one otherwise.
                if (pixelGroups.Count - 1 >= i)
                {
                    pg = pixelGroups[i];
                }
                else
                {
                    pg = new PixelGroup();
                    pixelGroups.Add(pg);
                }
                length++;
                pg.prepare(xValue);
            }
            return length;
        }

        /// <summary>
        /// Output of optimalize: parallel x and y arrays of equal length.
        /// </summary>
        public class OptimizerResult
        {
            public long[] xVals;
            public double[] yVals;

            public OptimizerResult()
            {
            }

            public OptimizerResult(long[] xVals, double[] yVals)
            {
                this.xVals = xVals;
                this.yVals = yVals;
            }


            public long[] getxVals()
            {
                return xVals;
            }

            public double[] getyVals()
            {
                return yVals;
            }

            public int size()
            {
                // A result built with the empty constructor reports size 0 rather than failing.
                return xVals?.Length ?? 0;
            }

            public override string ToString()
            {
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < xVals.Length; i++)
                {
                    sb.Append(xVals[i] + "," + yVals[i] + "\n");
                }
                return "Result[xVals:" + xVals.Length + ", yVals:" + yVals.Length + "]\n" + sb;
            }
        }

        /// <summary>
        /// Accumulates the y values that fall into one pixel column together with that column's x
        /// value.
        /// </summary>
        private class PixelGroup
        {
            private long xValue;
            private double total;
            private int count;

            public void prepare(long xValue)
            {
                this.xValue = xValue;
            }

            public void reset()
            {
                count = 0;
                total = 0;
            }

            public void add(double yValue)
            {
                count++;
                total += yValue;
            }

            public long getXValue()
            {
                return xValue;
            }

            public bool hasValue()
            {
                return count != 0;
            }

            /// <summary>
            /// Mean of the added values; the caller only reads it after hasValue, so count is not
            /// zero.
            /// </summary>
            public double getYValues()
            {
                return total/count;
            }
        }
    }
}
