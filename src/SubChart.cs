/*
 * A named group of SubChartDataset objects, added through addDataset, with a weight of 10 and
 * flags that hide Y values or the Y title.
 */
using System;
using System.Collections.Generic;

namespace QuantAnalyzer.Stats
{

    public class SubChart
    {
        public String name = "";
        public int weight = 10;

        public bool hideYValues;
        public bool hideYTitle;

        public List<SubChartDataset> datasets = new List<SubChartDataset>();

        public void addDataset(SubChartDataset dataset)
        {
            datasets.Add(dataset);
        }
    }
}
