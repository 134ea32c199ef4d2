/*
 * Loads a 2019 to 2021 history with a withdrawal and trades labelled by comment and magic number.
 * It checks the paged and sorted trade list, the annual stats rows, and the trade-analysis chart
 * data returned as JSON. The helpers flatten replies into cell arrays or "label=value" strings, so
 * one assertion covers a whole row set or chart.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using QuantAnalyzer.Stats;
using Xunit;

namespace QuantAnalyzer.Tests
{
    /// <summary>The trade list, the annual stats and the trade-analysis charts.</summary>
    public class TradesTests : Terminal
    {
        // 2021.01.03 and 2021.01.10 are Sundays, 2020.07.01 a Wednesday and the others Mondays;
        // trade 2 opens in 2019 and closes in 2020.
        static readonly string[] History =
        {
            Deposit,
            Trade(2, "EURUSD", 0, "2019.12.30 10:00", "2020.01.03 10:00", 300, "[tp]", 7),
            Trade(3, "GBPUSD", 1, "2020.03.02 10:00", "2020.03.04 10:00", -200, "[sl]"),
            Trade(4, "EURUSD", 1, "2020.06.01 10:00", "2020.06.05 10:00", -500, "so: 12.5%/100/80"),
            Trade(5, "", 6, "2020.07.01 00:00", "2020.07.01 00:00", -1000, "Withdrawal"),
            Trade(6, "GBPUSD", 0, "2021.01.03 22:00", "2021.01.04 10:00", 400, "so: 20%/100/80", 7),
            Trade(7, "EURUSD", 0, "2021.01.10 22:00", "2021.01.11 10:00", -100),
        };

        /// <summary>
        /// Each row's "data" array holds its cells in column order, so r[0] is the ticket and r[11]
        /// the close label.
        /// </summary>
        static JToken[] Row(JToken row)
        {
            return row["data"].ToArray();
        }

        /// <summary>
        /// The requested charts come first and the fixed chart is appended last, so with three
        /// charts asked for, index 3 is the fixed chart.
        /// </summary>
        static JObject[] Charts(string charts, int period)
        {
            var answer = Get("tradeanalysis/print?charts=" + charts + "&resultKey=Portfolio&direction=0&period=" + period + "&year=All");
            return answer["charts"].Select(c => (JObject)c["data"]).Concat(new[] { (JObject)answer["fixedChart"]["data"] }).ToArray();
        }

        /// <summary>
        /// Zip stops at the shorter sequence, so a chart with fewer values than labels drops its
        /// trailing labels.
        /// </summary>
        static string Bars(JObject chart, int dataset = 0)
        {
            return string.Join(" ", chart["labels"].Zip(chart["datasets"][dataset]["data"], (l, v) => l + "=" + v));
        }

        [Fact]
        public void TradeListPagesSortsAndLabelsEachTrade()
        {
            Start(History);

            var page = Get("trades/getTrades?token=1&resultKey=Portfolio&direction=0&posStart=0&count=4&sortColumn=8&sortDirection=desc");

            // Six rows are counted: the withdrawal is included, the deposit is not.
            Assert.Equal(6, (int)page["total_count"]);
            var rows = page["rows"].Select(Row).ToArray();
            // The order matches P/L descending: 400, 300, -100, -200.
            Assert.Equal(new[] { "6", "2", "7", "3" }, rows.Select(r => (string)r[0]));
            // Magic number 7 adds "ATS", "[tp]" and "[sl]" become TP and SL, "so:" becomes MARGIN,
            // and no comment gives MANUAL.
            Assert.Equal(new[] { "GBPUSD Buy ATS MARGIN", "EURUSD Buy ATS TP", "EURUSD Buy MANUAL", "GBPUSD Sell SL" },
                rows.Select(r => r[1] + " " + r[2] + " " + r[11]));

            // Without a sort the rows keep ticket order, so posStart=2 skips tickets 2 and 3.
            rows = Get("trades/getTrades?token=1&resultKey=Portfolio&direction=0&posStart=2&count=20")["rows"].Select(Row).ToArray();
            Assert.Equal(new[] { "4 EURUSD Sell MARGIN", "5 Balance Withdraw MANUAL", "6 GBPUSD Buy ATS MARGIN", "7 EURUSD Buy MANUAL" },
                rows.Select(r => r[0] + " " + r[1] + " " + r[2] + " " + r[11]));
        }

        [Fact]
        public void AnnualStatsHaveARowEachYearAddingUpToAll()
        {
            Start(History);

            var rows = Get("overview/getAnnualStats?resultKey=Portfolio&direction=0&period=127")["rows"].Select(Row).ToArray();

            Assert.Equal(new[] { "All", "2021", "2020" }, rows.Select(r => (string)r[0]));
            // With period 127 the 2019 trade counts in 2020: 300 - 200 - 500 - 1000 = -1400, and
            // 2021 is 400 - 100 = 300.
            Assert.Equal(new[] { "$ -1100", "$ 300", "$ -1400" }, rows.Select(r => (string)r[1]));
            Assert.Equal(new[] { "6", "2", "4" }, rows.Select(r => (string)r[3]));

            // By open time the trade opened in 2019 gets its own row.
            rows = Get("overview/getAnnualStats?resultKey=Portfolio&direction=0&period=1")["rows"].Select(Row).ToArray();
            // The 2020 row drops the 300 to 2019 and becomes -1700.
            Assert.Equal(new[] { "All $ -1100", "2021 $ 300", "2020 $ -1700", "2019 $ 300" }, rows.Select(r => r[0] + " " + r[1]));
        }

        [Fact]
        public void TradeAnalysisDrawsEachChartAskedFor()
        {
            Start(History);

            var charts = Charts("PLbyWeekdayChart,TradesByHourChart,LongShortTradesChart", 1);

            Assert.Equal(4, charts.Length);
            // Sunday holds tickets 6 and 7, 400 - 100 = 300. Monday holds 2, 3 and 4, 300 - 200 -
            // 500 = -400, and Wednesday holds the withdrawal.
            Assert.Equal("Sun=300 Mon=-400 Tue=0 Wed=-1000 Thu=0 Fri=0 Sat=0", Bars(charts[0]));
            // Tickets 2, 3 and 4 open at 10:00; the others open at 22:00 or 00:00.
            Assert.Equal("3", (string)charts[1]["datasets"][0]["data"][10]);
            Assert.Equal("2019=300 2020=-1700 2021=300", Bars(charts[3]));
        }

        [Fact]
        public void WeekdayChartsCountSundayInItsOwnSlot()
        {
            Start(History);

            var charts = Charts("TradesByWeekdayChart,WinLossCountByWeekdayChart,WinLossPLByWeekdayChart", 1);

            // Dataset 0 counts wins and dataset 1 losses; the withdrawal is Wednesday's one loss.
            Assert.Equal("Sun=2 Mon=3 Tue=0 Wed=1 Thu=0 Fri=0 Sat=0", Bars(charts[0]));
            Assert.Equal("Sun=1 Mon=1 Tue=0 Wed=0 Thu=0 Fri=0 Sat=0", Bars(charts[1], 0));
            Assert.Equal("Sun=1 Mon=2 Tue=0 Wed=1 Thu=0 Fri=0 Sat=0", Bars(charts[1], 1));
            Assert.Equal("Sun=400 Mon=300 Tue=0 Wed=0 Thu=0 Fri=0 Sat=0", Bars(charts[2], 0));
        }

        [Fact]
        public void LongAndShortPiesCountOnlyTheirSide()
        {
            Start(History);

            var charts = Charts("PLLongChart,PLShortChart", 1);

            // The long pie holds tickets 2, 6 and 7, the short pie 3 and 4; the withdrawal falls
            // in neither.
            Assert.Equal("Profit=2 Loss=1", Bars(charts[0]));
            Assert.Equal("Profit=0 Loss=2", Bars(charts[1]));
        }

        [Fact]
        public void ChartsWriteTheirTitleAndSeriesKeepToTheirCapacity()
        {
            PieChart pie = new PieChart { title = "Long trades" };
            pie.addValue("Profit", 2, ChartsConst.COLOR_GREEN);
            // toJSON returns the members without the outer braces, so they are added before
            // parsing.
            var title = JObject.Parse("{" + pie.toJSON() + "}")["options"]["title"];
            Assert.True((bool)title["display"]);
            Assert.Equal("Long trades", (string)title["text"]);

            TimeSeries series = new TimeSeries("points", 2);
            series.Add(1);
            series.Add(2);
            series.Add(3);
            // A capacity of 2 keeps the newest two values and drops the oldest.
            Assert.Equal(new object[] { 2, 3 }, series.Cast<object>());
            series.clear();
            Assert.Empty(series);
        }

        [Fact]
        public void YearChartsListTheYearsInOrder()
        {
            // Sorted by close time, as the terminal sends it: by open time 2021 comes first.
            Start(Deposit,
                Trade(2, "EURUSD", 0, "2021.01.04 10:00", "2021.01.05 10:00", 100),
                Trade(3, "EURUSD", 0, "2020.12.01 10:00", "2021.02.01 10:00", 200),
                Trade(4, "EURUSD", 0, "2021.02.02 10:00", "2021.02.03 10:00", 50));

            var charts = Charts("TradesByYearChart", 1);

            // By open time ticket 3 falls in 2020; the fixed chart then sums 2020=200 and
            // 2021=100+50.
            Assert.Equal("2020=1 2021=2", Bars(charts[0]));
            Assert.Equal("2020=200 2021=150", Bars(charts[1]));
        }
    }
}
