/*
 * Base for the ways of turning an order list into per-bucket values; subclasses fill the given
 * TimePeriods in computePeriods, and computeCorrelation works on a copy made by getClone.
 */
using System;

namespace QuantAnalyzer.Stats {
	
	abstract class CorrelationType {

		public const int DATA_TYPE_PL = 5;
		public const int DATA_TYPE_TRADES = 10;
		protected string name;
		protected int dataType = -1;

		public abstract void computePeriods(OrdersList orders, TimePeriods timePeriods, int period);
		
		protected CorrelationType() {}

		public string getName() {
			return name;
		}

		public int getDataType() {
			return dataType;
		}

		public string toString() {
			return name;
		}

		public bool isCanceledOrder(Order order) {
			if (order.isCanceledOrder() && order.PL == 0) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Builds a new instance of the runtime subclass through its public parameterless
		/// constructor and copies only name and dataType; any failure is rethrown wrapped.
		/// </summary>
		public CorrelationType getClone() {
			try {
				CorrelationType cloned = (CorrelationType) Activator.CreateInstance(this.GetType());
				cloned.name = name;
				cloned.dataType = dataType;
				return cloned;
			} catch (Exception e) {
				throw new Exception("Exception cloning CorrelationType!", e);
			}

		}

	}

}
