
namespace QuantAnalyzer.Stats
{
    /// <summary>Base for charts with XY-axes.</summary>
    public abstract class AbstractXYChart : AbstractChart
    {
        public string xAxisTitle;
        public string xAxisType;
        public string xAxisTickformat;
        public string yAxisTitle;
        /// <summary>
        /// A value of -1 in these range fields means no fixed axis limit is set.
        /// </summary>
        public double xAxisRangeMin = -1;
        public double xAxisRangeMax = -1;
        public double yAxisRangeMin = -1;
        public double yAxisRangeMax = -1;
        /// <summary>
        /// A value of -1 means no limit on the number of ticks.
        /// </summary>
        public int maxTicksLimit = -1;
        public int fontSize = 11;
        public bool invertIfNegative;
        public bool tooltips = true;
        public bool displayXAxesLabels = true;
        public bool displayYAxesLabels = true;
        public bool disableEvents;

        public AbstractXYChart(string type): base(type)
        {
        }

        /// <summary>
        /// Set color of the bar to GREEN if value rises and RED if value falls if supported by chart.
        /// </summary>
        /// <param name="b">Whether the coloring is used.</param>
        public void InvertIfNegative(bool b) {
            // BarChart reads this flag only for categories that have no color set explicitly.
            invertIfNegative = b;
        }
    }
}
