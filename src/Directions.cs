/*
 * Signed codes for the both, long and short trade directions, with a mapping from each code to its
 * label, where unknown codes give "?".
 */
namespace QuantAnalyzer.Stats
{
	internal class Directions
	{
		public const sbyte Both = 0;
		public const sbyte Long = 1;
		public const sbyte Short = -1;

		public static string typeToString(sbyte type)
		{
			switch (type)
			{
				case Both:
					return "Both";
				case Long:
					return "Long";
				case Short:
					return "Short";
				default:
					return "?";
			}
		}

	}

}
