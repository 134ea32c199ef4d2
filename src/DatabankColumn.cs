/*
 * Serves as the base for one statistic column of a databank table. getValue and getNumericValue
 * look up the SQStats for a result key, direction, PL type and sample type. They then format or
 * read that SQStats through the inherited printValue and getNumericValue overloads. Subclasses
 * pass a target and an average range to the constructor, append dependencies and PL-type and
 * direction restrictions through the protected setters, and override compute, which returns 0
 * here.
 */
using System;
using System.Runtime.CompilerServices;

namespace QuantAnalyzer.Stats
{
	
	public class DatabankColumn : TableColumn
	{
		public sbyte valueType = -1;
		private double target;
		private string[] dependsOn = new string[0];
		private double avgMin;
		private double avgMax;
		private bool dependentOnTradingPeriod;
		private sbyte[] plTypeRestrictions = new sbyte[0];
		private sbyte[] directionRestrictions = new sbyte[0];
		public enum Color : int
		{
			RED,
			GREEN,
			BLUE
		}
		public DatabankColumn(string columnName, string formatType, sbyte valueType, double target, double avgMin, double avgMax) : base(columnName, formatType) {
			this.valueType = valueType;
			// GetType().Name is never null, so the check in getStats passes for every column built
			// through this constructor unless statsValueName is later set to null.
			this.statsValueName = this.GetType().Name;
			this.target = target;
			this.avgMin = avgMin;
			this.avgMax = avgMax;
		}
		public double getTarget() {
			return this.target;
		}
		public virtual string getValue(ResultsGroup results, string resultKey, sbyte direction, sbyte plType, sbyte sampleType) {
			SQStats stats = this.getStats(results, resultKey, direction, plType, sampleType);
			return this.printValue(stats);
		}
		public virtual CustomCellFormat getCustomFormat(sbyte direction, sbyte plType, sbyte sampleType, string value, ResultsGroup rg) {
			// The same customCellFormat object is reset and returned on every call, so a caller
			// holding the previous result sees it change.
			this.customCellFormat.reset();
			// Out-of-sample cells get their own background.
			if (sampleType == SampleTypes.OutOfSample) {
				this.customCellFormat.backgroundStyle = "background-oos";
			}
			return this.customCellFormat;
		}
		public double getNumericValue(ResultsGroup results, string resultKey, sbyte direction, sbyte plType, sbyte sampleType) {
			SQStats stats = this.getStats(results, resultKey, direction, plType, sampleType);
			return this.getNumericValue(stats);
		}
		private SQStats getStats(ResultsGroup results, string resultKey, sbyte direction, sbyte plType, sbyte sampleType) {
			if (this.statsValueName == null) {
				throw new Exception("There is no StatsValue defined for databank column: " + this.GetType().Name +
					"!\nYou have to define it or override getValue() method!");
			}
			return results.subResult(resultKey).stats(direction, plType, sampleType);
		}
		protected void setDependencies(string dependsOn) {
			// Each call grows the array by one and appends, so calls with "A" then "B" give { "A",
			// "B" }; the two restriction setters below work the same way.
			Array.Resize<string>(ref this.dependsOn, this.dependsOn.Length + 1);
			this.dependsOn[this.dependsOn.Length - 1] = dependsOn;
		}
		public string[] getDependencies() {
			return this.dependsOn;
		}
		public bool isDependentOnTradingPeriod() {
			return this.dependentOnTradingPeriod;
		}
		public void setDependentOnTradingPeriod(bool dependent) {
			this.dependentOnTradingPeriod = dependent;
		}
		protected double getPLByStatsType(Order order, StatsTypeCombination combination) {
			double pl;
			// Percent is the time-weighted percentage; any other PL type yields 0.
			if (combination.getPLType() == PlTypes.Money) {
				pl = order.PL;
			} else {
				if (combination.getPLType() == PlTypes.Percent) {
					pl = order.PctPL_TWR;
				} else {
					if (combination.getPLType() == PlTypes.Pips) {
						pl = order.PipsPL;
					} else {
						pl = 0.0;
					}
				}
			}
			return pl;
		}
		public virtual double compute(SQStats stats, StatsTypeCombination combination, OrdersList ordersList, SettingsMap settings, SQStats statsLong, SQStats statsShort) {
			// Returns 0 for columns that do not override it; none of the arguments are read here.
			return 0.0;
		}
		protected void setPLTypeRestrictions(sbyte plTypeRestrictions) {
			Array.Resize<sbyte>(ref this.plTypeRestrictions, this.plTypeRestrictions.Length + 1);
			this.plTypeRestrictions[this.plTypeRestrictions.Length - 1] = plTypeRestrictions;
		}
		public sbyte[] getPLTypeRestrictions() {
			return this.plTypeRestrictions;
		}
		public double convertToDoubleSafe(string value) {
			double result;
			try {
				// A failure in extractNumber or in double.Parse, which reads the current culture,
				// yields 0.0 rather than an exception.
				result = double.Parse(SQUtils.extractNumber(value));
			} catch (Exception) {
				result = 0.0;
			}
			return result;
		}
		public virtual bool setValue(object valueObject, object value) {
			// Both branches throw, so an editable subclass must override this method; the message
			// tells which of the two cases was hit.
			if (!this.isEditable()) {
				throw new Exception("Column " + this.GetType().Name + " is not editable, you cannot call setValue() !");
			}
			throw new Exception("Column " + this.GetType().Name + " is editable, it has to implement setValue() method !");
		}
		protected void setDirectionRestrictions(sbyte directionRestrictions) {
			Array.Resize<sbyte>(ref this.directionRestrictions, this.directionRestrictions.Length + 1);
			this.directionRestrictions[this.directionRestrictions.Length - 1] = directionRestrictions;
		}
		public sbyte[] getDirectionRestrictions() {
			return this.directionRestrictions;
		}
	}
}
