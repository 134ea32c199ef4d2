/*
 * Turns a cell value into HTML. Text and background styles become a comma-joined class attribute,
 * and the custom style becomes an inline style attribute. With no style set, the plain value
 * string is returned. reset clears all three styles so an instance can be reused for another cell.
 */
using System;

namespace QuantAnalyzer.Stats
{
	public class CustomCellFormat
	{
		public const string ValuePositive = "value-positive";
		public const string ValueNegative = "value-negative";
		public const string BackgroundOOS = "background-oos";

		public string textStyle;

		public string backgroundStyle;

		public string customStyle;

		public string getHtmlContent(Object value)
		{
			// Concatenating with an empty string never yields null, so a null value gives an empty
			// string here.
			string valueStr = value + "" ?? "";
			if (customStyle != null && (textStyle != null || backgroundStyle != null))
			{
				valueStr = textStyle != null ? (textStyle + ",") : "";
				valueStr += backgroundStyle != null ? (backgroundStyle + ",") : "";
				// The trailing comma is cut, so text "value-positive" plus background
				// "background-oos" gives class='value-positive,background-oos'.
				valueStr = "<div class='" + (string.IsNullOrEmpty(valueStr) ? valueStr : valueStr.Substring(0, valueStr.Length - 1)) + "' style='" + customStyle + "'>" + value + "</div>";
			}
			else
			{
				if (customStyle != null)
				{
					valueStr = "<div style='" + customStyle + "'>" + value + "</div>";
				}
				else if (textStyle != null || backgroundStyle != null)
				{
					valueStr = textStyle != null ? (textStyle + ",") : "";
					valueStr += backgroundStyle != null ? (backgroundStyle + ",") : "";
					valueStr = "<div class='" + (string.IsNullOrEmpty(valueStr) ? valueStr : valueStr.Substring(0, valueStr.Length - 1)) + "'>" + value + "</div>";
				}
			}

			return valueStr;
		}

		public void reset()
		{
			this.textStyle = null;
			this.backgroundStyle = null;
			this.customStyle = null;
		}
	}
}
