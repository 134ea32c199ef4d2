/*
 * Describes one change to databank content: a change type, an id, up to 100 data values and a
 * timestamp.
 */
using System;

namespace QuantAnalyzer.Stats {

	class DatabankChange {

		public const String ADD = "add";
		public const String REMOVE = "remove";
		public const String UPDATE = "update";

		public const String CONST_REFRESH_GRID = "refreshGrid";

		private String type = "";
		private String id;
		private Object[] data = new Object[100];
		String extraValue;
		private long time;

		/// <summary>
		/// Overwrites this object in place: all 100 slots are reset, taking data[i] where present
		/// and null elsewhere, so input beyond 100 values is dropped; time becomes milliseconds
		/// since 1970 UTC.
		/// </summary>
		public void update(
				String type,
				String id,
				Object[] data) {
			this.type = type;
			if (this.id==null || !this.id.Equals(id)) {
				this.id = id;
			}
			TimeSpan temp = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			time = (long)temp.TotalMilliseconds; //current milliseconds
			for (int i = 0; i < this.data.Length; i++) {
				if (data == null || i >= data.Length) {
					this.data[i] = null;
				} else {
					this.data[i] = data[i];
				}
			}
		}

		public DatabankChange setExtraValue(String value) {
			this.extraValue = value;
			return this;
		}
	}

}
