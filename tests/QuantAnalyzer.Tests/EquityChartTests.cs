/*
 * Feeds a two-symbol history through the terminal host and checks the equity chart's JSON for the
 * portfolio, one symbol and the per-symbol parts. Chart builds the print request with fixed
 * options and keeps only its chart object. Points turns a dataset into x=y pairs, so a whole
 * series compares as one string. SubChart picks a sub-chart's first dataset by title.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace QuantAnalyzer.Tests
{
    /// <summary>
    /// The equity chart. In close order: EURUSD +1000 (2020-01-03), GBPUSD +500 (01-08, opened and
    /// closed inside the next EURUSD trade), EURUSD -1000 (01-10), GBPUSD +200 (01-14 12:00),
    /// EURUSD -500 (01-14 16:00). The portfolio's drawdown is -1300, EURUSD's alone -1500.
    /// </summary>
    public class EquityChartTests : Terminal
    {
        /// <summary>
        /// Listed by open time: ticket 4 closes before ticket 3, so the close order the summary
        /// gives differs from this order.
        /// </summary>
        static readonly string[] History =
        {
            Deposit,
            Trade(2, "EURUSD", 0, "2019.12.30 10:00", "2020.01.03 10:00", 1000),
            Trade(3, "EURUSD", 0, "2020.01.06 10:00", "2020.01.10 10:00", -1000),
            Trade(4, "GBPUSD", 1, "2020.01.07 10:00", "2020.01.08 10:00", 500),
            Trade(5, "EURUSD", 1, "2020.01.13 10:00", "2020.01.14 16:00", -500),
            Trade(6, "GBPUSD", 0, "2020.01.14 09:00", "2020.01.14 12:00", 200),
        };

        /// <summary>
        /// resultKey chooses the series (Portfolio, a symbol, or Portfolio+parts+only); direction,
        /// daily equity, width and zoom stay fixed.
        /// </summary>
        static JObject Chart(string resultKey, string xaxis, string points)
        {
            return (JObject)Get("equitychart/print?resultKey=" + resultKey + "&direction=0&xaxis=" + xaxis + "&drawdown=1&volume=1&stagnation=1&equity=daily" +
                "&trendline=false&points=" + points + "&width=1200&zoom=false&zoomwidth=1200&zoomminX=-1&zoommaxX=-1")["chart"];
        }

        static string Points(JToken dataset)
        {
            // Pairs x and y values by index, for example "2020-01-03=1000"; Zip stops at the
            // shorter list.
            return string.Join(" ", dataset["xVals"].Zip(dataset["yVals"], (x, y) => x + "=" + y));
        }

        static JToken SubChart(JObject chart, string title)
        {
            // Single throws if no sub-chart, or more than one, has the title.
            return chart["subCharts"]["charts"].Single(c => (string)c["title"] == title)["datasets"][0];
        }

        [Fact]
        public void EquityChartDrawsThePortfolioASymbolAndTheParts()
        {
            Start(History);

            var chart = Chart("Portfolio", "time", "off");
            Assert.Equal(new[] { "Portfolio", "EURUSD", "GBPUSD" }, chart["mainCharts"]["datasets"].Select(d => (string)d["title"]));
            // Days without a close carry the last value: 1000 until 01-08, which adds 500 for
            // 1500; 01-10 takes 1000 away for 500; 01-14 adds 200 and takes 500 away for 200.
            Assert.Equal("2020-01-03=1000 2020-01-04=1000 2020-01-05=1000 2020-01-06=1000 2020-01-07=1000 2020-01-08=1500 2020-01-09=1500 " +
                "2020-01-10=500 2020-01-11=500 2020-01-12=500 2020-01-13=500 2020-01-14=200", Points(chart["mainCharts"]["datasets"][0]));
            // Volume counts the closes of each day, two on 01-14; in the drawdown series, -1050
            // equals the mean of that day's -800 and -1300 below the 1500 peak.
            Assert.Equal("2020-01-03=1 2020-01-08=1 2020-01-10=1 2020-01-14=2", Points(SubChart(chart, "Volume")));
            // The two closes of 01-14 (-800 and -1300) share one point.
            Assert.Equal("2020-01-03=0 2020-01-08=0 2020-01-10=-1000 2020-01-14=-1050", Points(SubChart(chart, "Drawdown ($)")));
            // One year area, from 2020-01-01 to the last close (2020-01-14 16:00), and the
            // stagnation from 01-08 10:00 to that close, in milliseconds.
            Assert.Equal(new[] { "2020 1577836800000 1579017600000", "Max stagnation: 6 days 1578477600000 1579017600000" },
                chart["mainCharts"]["areaFill"].Select(a => a["text"] + " " + a["xFrom"] + " " + a["xTo"]));

            chart = Chart("EURUSD", "trade", "grow");
            // EURUSD alone, by trade index: 1000, then 1000-1000=0, then 0-500=-500.
            Assert.Equal("0=1000 1=0 2=-500", Points(chart["mainCharts"]["datasets"][0]));
            // Holds only index 0, the one trade at which EURUSD's equity reached a new high.
            Assert.Equal("0=1000", Points(chart["mainCharts"]["datasets"][1]));
            // Measured from the 1000 peak: 0, then 0-1000=-1000, then -500-1000=-1500.
            Assert.Equal("0=0 1=-1000 2=-1500", Points(SubChart(chart, "Drawdown ($)")));

            // Gives one dataset per symbol, starting at that symbol's first close, and no
            // sub-charts.
            chart = Chart("Portfolio+parts+only", "time", "off");
            Assert.Equal(new[] { "EURUSD 2020-01-03", "GBPUSD 2020-01-08" },
                chart["mainCharts"]["datasets"].Select(d => d["title"] + " " + d["xVals"][0]));
            Assert.Empty(chart["subCharts"]["charts"]);
        }

        [Fact]
        public void ASingleTradeIsAFlatLineOfTwoPoints()
        {
            Start(Deposit, Trade(2, "USDJPY", 0, "2020.01.15 10:00", "2020.01.15 14:00", 100));

            var chart = Chart("USDJPY", "time", "off");

            // The single close on 01-15 is followed by a second point on the next day with the
            // same value.
            Assert.Equal("2020-01-15=100 2020-01-16=100", Points(chart["mainCharts"]["datasets"][0]));
        }
    }
}
