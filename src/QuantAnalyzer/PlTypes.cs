using System.Windows.Forms;

namespace QuantAnalyzer
{
    /// <summary>
    /// Defines account stats types which are strategies evaluated with.
    /// </summary>
    public class PlTypes
    {
        /// <summary>
        /// In money.
        /// </summary>
        public const sbyte Money = 10;

        /// <summary>
        /// In percent.
        /// </summary>
        public const sbyte Percent = 20;

        /// <summary>
        /// In pips - mt4 variation.
        /// </summary>
        public const sbyte Pips = 30;

        /// <summary>
        /// In pips - Ninja Trader variation.
        /// </summary>
        public const sbyte Ticks = 30;

        /// <summary>
        /// Returns the unit symbol of the type.
        /// </summary>
        public static string print(sbyte plType) {
            // Pips and Ticks share the value 30, so this branch also serves Ticks; any other
            // value, including an unknown one, falls through to "$".
            if (plType == PlTypes.Percent) {
                return "%";
            }
            else if (plType == PlTypes.Pips) {
                return "pips";
            }
            return "$";
        }

        /// <summary>
        /// Print value and account size based on requested type.
        /// </summary>
        public static string printPL(double value, sbyte plType) {
            // The value is rounded to two places before formatting, so 1.005 and 1.0 may print
            // alike; an unknown type gets no unit at all.
            string valueStr = SQUtils.round(value, 2) + "";
            // Ticks equals Pips, so it cannot get its own case here; a second case with the same
            // constant would not compile.
            switch (plType) {
                case PlTypes.Percent:
                    return valueStr + " %";
                case PlTypes.Money:
                    return "$ " + valueStr;
                case PlTypes.Pips:
                    return valueStr + " pips";
            }
            return valueStr;
        }

        public static bool isValid(sbyte type) {
            // Ticks passes this check because it has the same value as Pips.
            if (type == PlTypes.Money || type == PlTypes.Percent || type == PlTypes.Pips) {
                return true;
            }
            return false;
        }

        public static string typeToString(sbyte type) {
            switch (type) {
                case PlTypes.Money: return "Money";
                case PlTypes.Percent: return "%";
                case PlTypes.Pips: return "Pips";
                // Any value outside Money, Percent and Pips, for example 0, ends up here.
                default: return "?"; // unlikely
            }
        }
    }
}
