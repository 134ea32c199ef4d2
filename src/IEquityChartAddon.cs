using System;

namespace QuantAnalyzer.Stats
{
    /// <summary>
    /// Interface for additional equity charts
    /// </summary>
    public interface IEquityChartAddon
    {
        /// <summary>
        /// Gets the name
        /// </summary>
        /// <returns>the name</returns>
        String getName();

        /// <summary>
        /// Prints additional informations on result equity chart 
        /// </summary>
        /// <param name="chart">the equity chart</param>
        /// <param name="resultsGroup">results group</param>
        /// <param name="resultKey">result key</param>
        /// <param name="orders">orders to be printed on this chart</param>
        /// <param name="type">profit type</param>
        /// <param name="domainAxisType">type of x axis <code>EquityChart.EquityChart_TRADE_NUMBER</code> or <code>EquityChart.EquityChart_DATE</code> (if not null, take this to get correct intervals)</param>
        void print(EquityChart chart, ResultsGroup resultsGroup, String resultKey, OrdersList orders, sbyte type, String domainAxisType);

    }
}
