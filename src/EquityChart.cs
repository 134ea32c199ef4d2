/*
 * Collects everything an equity chart view needs: the main datasets, sub charts, area fills,
 * markers, one zoom object and display flags. Other classes such as Points, Stagnation and
 * YearMarkers add their datasets and areas through the add methods. A main dataset without a
 * colour is given one based on its position. The getters hand out the live lists and the live
 * Zoom, so changes made through them show up in the chart.
 */
using System.Collections.Generic;

namespace QuantAnalyzer.Stats
{
    public class EquityChart
    {
        public const string PORTFOLIO_ONLY = "Portfolio+only";
        public const string PORTFOLIO_PARTS_ONLY = "Portfolio+parts+only";
        /// <summary>
        /// Display flags; they are kept by reset, unlike the lists and the zoom.
        /// </summary>
        private bool hideYTitle;
        private sbyte plType = PlTypes.Money;
        public string domainAxisType = "trade";
        public const string EQUITY_AREA_FILL_COLOR = "#DAF5FF";
        public const string EQUITY_AREA_FILL_NEGATIVE_COLOR = "#F49C9C";
        private List<MainChartDataset> mainChartDatasets = new List<MainChartDataset>();
        private List<SubChart> subCharts = new List<SubChart>();
        public List<AreaFill> areas = new List<AreaFill>();
        private List<Marker> markers = new List<Marker>();
        private Zoom zoom = new Zoom();

        /// <summary>
        /// Writes into the single Zoom instance instead of replacing it, so a reference obtained
        /// earlier through getZoom sees the new values.
        /// </summary>
        public void setzoom(bool active, int zoomwidth, long zoomminX, long zoommaxX)
        {
            zoom.active = active;
            zoom.width = zoomwidth;
            zoom.minX = zoomminX;
            zoom.maxX = zoommaxX;
        }

        public Zoom getZoom()
        {
            return zoom;
        }

        public void sethideYTitle(bool hide)
        {
            hideYTitle = hide;
        }
    

        public void setPLType(sbyte plType)
        {
            this.plType = plType;
        }

        public void setDomainAxisType(string type)
        {
            domainAxisType = type;
        }

        public void addMainChartDataset(MainChartDataset dataset)
        {
            // The colour index is the count before adding, so the first dataset gets colour 0 and
            // the second gets colour 1.
            setColor(dataset, mainChartDatasets.Count);
            mainChartDatasets.Add(dataset);
        }

        public List<MainChartDataset> getMainChartDatasets()
        {
            return mainChartDatasets;
        }

        public List<AreaFill> getAreaFills()
        {
            return areas;
        }

        public List<SubChart> getSubCharts()
        {
            return subCharts;
        }

        public List<Marker> getMarkers()
        {
            return markers;
        }

        public void addSubChart(SubChart subchart)
        {
            subCharts.Add(subchart);
        }

        public void addArea(AreaFill area)
        {
            areas.Add(area);
        }

        public void addMarker(Marker marker)
        {
            markers.Add(marker);
        }

        private void setColor(ChartDataset dataset, int i)
        {
            // A colour that was set explicitly is kept.
            if (dataset.color != null)
            {
                return;
            }
            dataset.color = EquityChartUtils.getColor(i);
        }

        /// <summary>
        /// Empties every collection and resets the zoom. plType, hideYTitle and domainAxisType keep
        /// their current values.
        /// </summary>
        public void reset()
        {
            mainChartDatasets.Clear();
            subCharts.Clear();
            areas.Clear();
            markers.Clear();
            zoom.reset();
        }
    }
}
