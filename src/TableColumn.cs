/*
 * Describes one statistics table column: name, width, tooltip, editability, and a format type
 * string that decides how a value is printed. getNumericValue and printValue read the double named
 * by statsValueName from SQStats, and printValue and printPlValue then round it or add a suffix
 * according to the format type. The three readers treat the Time and Text types differently, so a
 * change to a format has to be checked against each of them.
 */
using System;

namespace QuantAnalyzer.Stats
{
	public class TableColumn
	{
		public const int HORIZONTAL_ALIGNMENT_LEFT = 2;
		public const int HORIZONTAL_ALIGNMENT_RIGHT = 4;
		public const int HORIZONTAL_ALIGNMENT_CENTER = 0;

		public const string Decimal2 = "Decimal2";

		public const string Decimal4 = "Decimal4";

		public const string Decimal5 = "Decimal5";

		public const string Text = "Text";

		public const string Decimal2Pct = "Decimal2Pct";

		public const string Decimal2PL = "Decimal2PL";

		public const string Decimal2Pips = "Decimal2Pips";

		public const string Integer = "Integer";

		public const string Time = "Time";

		public const string currencySymbol = "$";

		public const string NOT_AVAILABLE = "N/A";

		private int width;
		private string tooltip;
		private string name;
		private bool editable;
		private string formatType = Decimal2;
		protected CustomCellFormat customCellFormat = new CustomCellFormat();
		/// <summary>
		/// No setter in this class fills statsValueName or customCellFormat; statsValueName names
		/// the stat that the value methods read.
		/// </summary>
		protected string statsValueName;
		private bool specialValue;


		public TableColumn(string name, string formatType)
		{
			this.name = name;
			this.formatType = formatType;
			this.width = 80;
			this.editable = false;
			this.tooltip = null;
		}

		public string getType()
		{
			return formatType;
		}

		public int getWidth()
		{
			return width;
		}

		public void setWidth(int width)
		{
			this.width = width;
		}

		public void setTooltip(string tooltip)
		{
			this.tooltip = tooltip;
		}

		public void setName(string name)
		{
			this.name = name;
		}

		public string getName()
		{
			return this.name;
		}

		/// <returns>Returns the statsValueName.
		/// </returns>
		public string getStatsValueName()
		{
			return statsValueName;
		}

		public void setEditable(bool editable)
		{
			this.editable = editable;
		}

		public bool isEditable()
		{
			return editable;
		}

		/// <summary>
		/// Round double value to 2 digits
		/// </summary>
		/// <param name="value"> </param>
		/// <returns> Rounded value </returns>
		protected double round2(double value)
		{
			return SQUtils.round2(value);
		}

		/// <summary>
		/// Divide double values and return 0 if denominator is 0
		/// </summary>
		/// <param name="f1"> </param>
		/// <param name="f2"> </param>
		/// <returns> result of f1/f2 or zero </returns>
		protected double safeDivide(double f1, double f2)
		{
			return SQUtils.safeDivide(f1, f2);
		}

		public void printsSpecialValue(bool value)
		{
			specialValue = value;
		}

		public bool isSpecialValue()
		{
			return specialValue;
		}

		public double getNumericValue(SQStats stats)
		{
			double d = 0;
			try
			{
				switch (formatType)
				{
					case Decimal2:
					case Decimal4:
					case Decimal5:
					case Decimal2PL:
					case Decimal2Pips:
					case Decimal2Pct:
					case Integer:
						// Every numeric format reads the same stat and passes 0 as the default.
						d = stats.getDouble(statsValueName, 0d);
						break;
					case Text:
						d = 0;
						break;
					default:
						// Time is not listed, so a Time column throws here.
						throw new Exception("Unknown type: " + formatType);
				}
			}
			catch (Exception e)
			{
				throw e;
			}
			return d;
		}

		/// <summary>
		/// Prints value parsed from SQStats
		/// </summary>
		/// <param name="stats"> stats to get the value from </param>
		public string printValue(SQStats stats)
		{
			double d = 0;
			try
			{
				d = stats.getDouble(statsValueName, 0d);
			}
			catch (Exception)
			{
				// Any failure while reading the stat prints N/A instead of throwing.
				return NOT_AVAILABLE;
			}
			try
			{
				switch (formatType)
				{
					case Decimal4:
						return SQUtils.round(d, 4) + "";
					case Decimal5:
						return SQUtils.round(d, 5) + "";
					case Decimal2:
					case Decimal2PL:
					case Decimal2Pips:
					case Decimal2Pct:
						return SQUtils.round(d, 2) + "";
					case Integer:
						// The cast truncates toward zero: 3.9 prints "3" and -3.9 prints "-3".
						return (int) d + "";
					case Text:
						return NOT_AVAILABLE;
				}
			}
			catch (Exception e)
			{
				throw e;
			}
			// Time and unknown types print N/A here, whereas getNumericValue throws for them.
			return NOT_AVAILABLE;
		}

		/// <summary>
		/// Prints pl value into tableCell
		/// </summary>
		/// <param name="value"> value to print </param>
		/// <param name="plType"> PL type </param>
		public string printPlValue(double value, sbyte plType)
		{
			switch (formatType)
			{
				case Decimal2:
					return SQUtils.round(value, 2) + "";
				case Decimal4:
					return SQUtils.round(value, 4) + "";
				case Decimal5:
					return SQUtils.round(value, 5) + "";
				case Decimal2PL:
					// Only this case uses plType.
					return PlTypes.printPL(value, plType);
				case Decimal2Pips:
					return SQUtils.round(value, 2) + " pips";
				case Decimal2Pct:
					return SQUtils.round(value, 2) + " %";
				case Integer:
					return (int) value + "";
			}

			// Text, Time and unknown types print the raw value.
			return value + "";
		}

		public string printPlValue(SQStats stats, sbyte plType)
		{
			// getNumericValue throws for Time or unknown types, and a Text column gets 0 and
			// prints "0".
			double d = getNumericValue(stats);

			return printPlValue(d, plType);
		}
	}
}
