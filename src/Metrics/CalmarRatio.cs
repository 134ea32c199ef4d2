/*
 * Divides the CAGR stat by the DrawdownPct stat, both percentages from other columns, to measure
 * growth per point of maximum percentage drawdown.
 */
namespace QuantAnalyzer.Stats.Metrics
{
    public class CalmarRatio : DatabankColumn
    {
        public CalmarRatio() : base(L.t("CalmarRatio"), "Decimal2", ValueTypes.Maximize, 0.0, 0.0, 10.0)
        {
            setDependencies("CAGR");
            setDependencies("DrawdownPct");
        }

        public override double compute(SQStats stats, StatsTypeCombination combination, OrdersList ordersList, SettingsMap settings, SQStats statsLong, SQStats statsShort)
        {
            double drawDownPercent = stats.getDouble("DrawdownPct");
            double cagr = stats.getDouble("CAGR");
            // Example: CAGR 12 and drawdown 6 give 2.
            return round2(safeDivide(cagr, drawDownPercent));
        }
    }
}
