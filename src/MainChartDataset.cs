/*
 * Dataset for the main chart, adding a name, a title, a fill flag and fill colours, including a
 * separate negative fill colour, to the base dataset built with the given length.
 */
namespace QuantAnalyzer.Stats
{
    public class MainChartDataset : ChartDataset
    {
        public string name = "";
        public string title = "";
        public bool filled;
        public string fillColor;
        public string fillNegativeColor;

        public MainChartDataset(int length) : base(length)
        {
        }
    }
}
