using System;

namespace QuantAnalyzer.Stats
{
	/// <summary>
	/// Tells whether a statistic is better when higher, lower, or near a target.
	/// </summary>
	class ValueTypes
	{
		/**
	     * Optimal value is max
	     */
	    public const sbyte Maximize = 1;
	    /**
	     * Optimal value is min
	     */
	    public const sbyte Minimize = 2;
	    /**
	     * Optimal value is somewhere between min and max
	     */
	    public const sbyte Aproximate = 3;

	    /**
	     * Convert value type to string
	     * 
	     * @param type value type
	     * @return converted type
	     */
	    public static String typeToString(sbyte type)
	    {
	        // Any value other than 1, 2 or 3 gives "?".
	        switch (type)
	        {
	            case Maximize:
	                return "Maximize";
	            case Minimize:
	                return "Minimize";
	            case Aproximate:
	                return "Aproximate";
	            default:
	                return "?";
	        }
	    }
	}
}
