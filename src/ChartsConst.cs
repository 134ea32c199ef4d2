/*
 * Hex color strings that BarChart uses to fill bars: blue by default, green or red by sign.
 */
using System.Windows.Forms;

namespace QuantAnalyzer.Stats
{
    public class ChartsConst
    {
        public static readonly string COLOR_RED = "#E8383C";
        public static readonly string COLOR_BLUE = "#383CE8";
        public static readonly string COLOR_GREEN = "#008000";

        public ChartsConst() {
        }
    }
}
