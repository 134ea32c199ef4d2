using System;
using System.Collections.Generic;

namespace QuantAnalyzer.Stats
{
	/// <summary>
	/// Unweighted mean and standard deviation over a list or a sub-range of it.
	/// </summary>
	class StatFunctions
	{
	    /**
	     * It computes the average of a list of doubles, all doubles have the
	     * same weights
	     */
	    public static double computeAverage(List<Double> values)
	    {
	        return computeAverage(values, 0, -1);
	    }

		/**
	     * It computes the average of a list of doubles, all doubles have the
	     * same weights
	     */
	    public static double computeAverage(List<Double> values, int from, int to)
        {
	        // A null or empty list gives 0 instead of dividing by zero.
	        if (values == null || values.Count == 0)
	        {
	            return 0;
	        }
	
	        double total = 0;
	        // The value -1 means "to the end". The range is from inclusive and to exclusive.
	        if (to == -1)
	        {
	            to = values.Count;
	        }
	        for (int i = from; i < to; i++)
	        {
	            total += values[i];
	        }
	        // For example, [2, 4, 6] gives 12 / 3 = 4.
	        return SQUtils.safeDivide(total, (to - from));
	    }

	    /**
	     * It computes the standard deviation of a list of doubles, all doubles
	     * have the same weights
	     */
	    public static double computeStdev(double mean, List<Double> values)
	    {
	       return computeStdev(mean, values, 0, -1);
	    }

	    /**
	     * It computes the standard deviation of a list of doubles, all doubles
	     * have the same weights
	     */
	    public static double computeStdev(double mean, List<Double> values, int from, int to)
	    {
	        // A null or empty list gives 0.
	        if (values == null || values.Count == 0)
	        {
	            return 0;
	        }

	        if (to == -1)
	        {
	            to = values.Count;
	        }

	        double total = 0;

	        for (int i = from; i < to; i++)
	        {
	            double value = values[i];
	            total += Math.Pow(value - mean, 2);
	        }

	        // This divides by the count, not count - 1. For example, [2, 4, 6] with mean 4 gives
	        // sqrt(8 / 3) ≈ 1.633. An empty range with from == to gives 0 / 0, which is NaN.
	        return Math.Sqrt((total / (to - from)));
	    }
	}
}
