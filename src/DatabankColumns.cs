/*
 * Creates one shared column registry on the first call to get, loading its classes from the
 * "QuantAnalyzer.Stats.Metrics" set when built.
 */
using Newtonsoft.Json;

namespace QuantAnalyzer.Stats
{
	public class DatabankColumns : CustomClasses<DatabankColumn>
	{
		private static DatabankColumns instance;
		public static DatabankColumns get() {
			if (instance == null) {
				instance = new DatabankColumns();
			}
			return instance;
		}
		private DatabankColumns() {
			this.setDirName("QuantAnalyzer.Stats.Metrics");
			this.loadAvailableClasses();
		}
	}
}
