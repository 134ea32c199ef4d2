/*
 * Holds a position x with a drawing color and thickness, defaulting to red and 1.
 */
namespace QuantAnalyzer.Stats
{
	public class Marker
	{
		public long x;
		public string color = "red";
		public int thickness = 1;
	}
}
