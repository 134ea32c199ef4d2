/*
 * A ChartDataset with a name; the volume and drawdown addons set it before adding the dataset to a
 * SubChart.
 */
using System;

namespace QuantAnalyzer.Stats
{
    public class SubChartDataset : ChartDataset
    {
        private String name;

        public SubChartDataset(int length) : base(length) { }

        public String getName()
        {
            return name;
        }

        public void setName(String name)
        {
            this.name = name;
        }
    }
}
