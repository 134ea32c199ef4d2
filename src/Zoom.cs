/*
 * Zoom state for the x axis: while active, getMin and getMax return the stored minX and maxX.
 * Otherwise they return the first and last x value, or 0 for an empty array.
 */
namespace QuantAnalyzer.Stats
{
    public class Zoom
    {
        public bool active = false;
        public int width = 1024;
        public long minX = -1;
        public long maxX = -1;

        /// <summary>
        /// Leaves minX and maxX unchanged; they are only read while active is true.
        /// </summary>
        public void reset()
        {
            active = false;
            width = 1024;
        }

        public long getMin(long[] xVals)
        {
            if (active)
            {
                return minX;
            }
            else
            {
                if (xVals.Length == 0)
                {
                    return 0;
                }
                return xVals[0];
            }
        }

        public long getMax(long[] xVals)
        {
            if (active)
            {
                return maxX;
            }
            else
            {
                if (xVals.Length == 0)
                {
                    return 0;
                }
                return xVals[xVals.Length - 1];
            }
        }
    }
}
