/*
 * Adds a point dataset built from the first main dataset of a chart. In "grow" mode it keeps only
 * points that set a new high in y. Any other mode keeps every point, except that on a time axis it
 * keeps only points whose y differs from the previous one. getSize runs the same selection
 * beforehand to size the new dataset. Both must stay in agreement.
 */
using System.Linq;

namespace QuantAnalyzer.Stats
{
    public class Points
    {
        /// <summary>
        /// Mode values are compared with Equals against these instance strings.
        /// </summary>
        public string SHOW_TRADE_PEAKS = "grow";
        public string SHOW_ALL_POINTS = "all";

        public void print(EquityChart chart, string type, string xaxis)
        {
            var mainChartDatasets = chart.getMainChartDatasets();
            // Without a source dataset there is nothing to mark.
            if (!mainChartDatasets.Any())
            {
                return;
            }
            MainChartDataset org = mainChartDatasets[0];
            var dataset = new MainChartDataset(getSize(org, type, xaxis));
            dataset.name = "Trade points";
            dataset.type = "point";
            dataset.color = type.Equals(SHOW_ALL_POINTS) ? "#FF0000" : "#00ff00";
            for (int i = 0; i < org.length; i++)
            {
                long x = org.xVals[i];
                double y = org.yVals[i];
                if (type.Equals(SHOW_TRADE_PEAKS))
                {
                    // Compares against the last value added; an index below zero is treated as
                    // nothing added yet. Example: y values 5, 3, 7, 7, 9 give points at 5, 7 and
                    // 9.
                    if (dataset.index < 0 || dataset.yVals[dataset.index] < y)
                    {
                        dataset.addValue(x, y);
                    }
                }
                else
                {
                    // Every mode other than "grow" arrives here.
                    if (xaxis.Equals("time"))
                    {
                        if (i == 0 || org.yVals[i - 1] != y)
                        {
                            dataset.addValue(x, y);
                        }
                    }
                    else
                    {
                        dataset.addValue(x, y);
                    }
                }
            }
            chart.addMainChartDataset(dataset);
        }

        /// <summary>
        /// Counts the points print will add, for the dataset's capacity. In the peak branch, last
        /// starts at 0, but i == 0 always counts the first value, matching the empty check in
        /// print.
        /// </summary>
        private int getSize(MainChartDataset dataset, string type, string xaxis)
        {
            var size = 0;
            var last = 0d;
            if (type.Equals(SHOW_ALL_POINTS))
            {
                if (xaxis.Equals("time"))
                {
                    for (int i = 0; i < dataset.length; i++)
                    {
                        if (i == 0 || dataset.yVals[i - 1] != dataset.yVals[i])
                        {
                            size++;
                        }
                    }
                }
                else
                {
                    size = dataset.length;
                }
            }
            else
            {
                for (int i = 0; i < dataset.length; i++)
                {
                    if (i == 0 || last < dataset.yVals[i])
                    {
                        last = dataset.yVals[i];
                        size++;
                    }
                }
            }

            return size;
        }
    }
}
