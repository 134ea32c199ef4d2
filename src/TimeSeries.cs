/*
 * Named series of XYValue points, each built from a millisecond time and a decimal y, kept in the
 * order added.
 */
namespace QuantAnalyzer.Stats {
	
	public class TimeSeries : AbstractSeries {
		
		public TimeSeries(string name) : base(name) {

		}

		public TimeSeries(string name, int capacity) : base(name) {
			this.capacity = capacity;
		}

		public void addValue(long ms, decimal y) {
			XYValue newValue = new XYValue(ms, y);
			values.Add(newValue);
		}

	}

}
