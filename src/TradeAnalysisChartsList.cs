/*
 * A single shared list of TradeAnalysisChart classes; it is created on first getInstance call, and
 * the constructor sets a directory name and loads the available classes through CustomClasses.
 */
namespace QuantAnalyzer.Stats
{
    public class TradeAnalysisChartsList : CustomClasses<TradeAnalysisChart>
    {
        private static TradeAnalysisChartsList instance;

        public static TradeAnalysisChartsList getInstance()
        {
            if (instance == null)
            {
                instance = new TradeAnalysisChartsList();
            }
            return instance;
        }

        private TradeAnalysisChartsList()
        {
            setDirName("QuantAnalyzer.Stats.TradeAnalysis");
            loadAvailableClasses();
        }
    }
}
