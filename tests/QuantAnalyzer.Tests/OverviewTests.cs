/*
 * Loads a six-trade history into the analyzer and checks the overview request's HTML against
 * figures worked out by hand. The HTML is reduced to label/value cells or searched for exact table
 * rows. Further tests build stats objects, order lists and results groups directly to check metric
 * columns, SQStats type conversions, results copying and removal, loading a class by name, and the
 * SQN score. Each test that calls Start gets a fresh data folder from the Terminal base and is
 * closed again with deinit_GUI.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using QuantAnalyzer.Stats;
using QuantAnalyzer.Stats.Metrics;
using Xunit;

namespace QuantAnalyzer.Tests
{
    /// <summary>
    /// The overview. Hand figures for the history below (deposit 10000, each trade open 3 days):
    /// P/L +1000, +460.5 (500 less 39.5 commission), -400, -200, +700, -300 = 1260.5; the equity
    /// peaks at 11460.5, falls 600 to 10860.5 (5.24 %) and makes a new high only 455 days later.
    /// </summary>
    public class OverviewTests : Terminal
    {
        /// <summary>
        /// Type 0 rows are the longs: tickets 2 and 5 (+1000, -200) make the 800 that direction 1
        /// reads below. Tickets 3, 4, 6 and 7 are type 1. The months Jan to Apr 2020 and May to Jun
        /// 2021 fill the monthly table.
        /// </summary>
        static readonly string[] History =
        {
            Deposit,
            Trade(2, "EURUSD", 0, "2020.01.06 10:00", "2020.01.08 16:00", 1000),
            Trade(3, "GBPUSD", 1, "2020.02.03 10:00", "2020.02.05 16:00", 500, commission: -39.5),
            Trade(4, "EURUSD", 1, "2020.03.09 10:00", "2020.03.11 16:00", -400),
            Trade(5, "GBPUSD", 0, "2020.04.13 10:00", "2020.04.15 16:00", -200),
            Trade(6, "EURUSD", 1, "2021.05.03 10:00", "2021.05.05 16:00", 700),
            Trade(7, "GBPUSD", 1, "2021.06.07 10:00", "2021.06.09 16:00", -300),
        };

        /// <summary>
        /// The reply is JSON; only its "overviewHtml" string is returned, so a reply carrying
        /// "error" instead makes the cast yield null.
        /// </summary>
        static string Overview(string resultKey, int direction, string template)
        {
            return (string)Get("overview/getOverviewContent?resultKey=" + resultKey + "&direction=" + direction + "&template=" + template)["overviewHtml"];
        }

        /// <summary>
        /// Pairs each label cell with the value cell right after it; the value's class only has to
        /// start with "value". ToDictionary throws on a repeated label, so a template showing one
        /// label twice fails here.
        /// </summary>
        static Dictionary<string, string> Cells(string html)
        {
            return Regex.Matches(html, "<td class=\"label\">([^<]+)</td><td class=\"value[^\"]*\">([^<]*)</td>")
                .Cast<Match>().ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value);
        }

        [Fact]
        public void PortfolioOverviewShowsTheHandFigures()
        {
            Start(History);

            string html = Overview("Portfolio", 0, "SQDefault");
            var cells = Cells(html);

            Assert.Equal("1260.5 $", cells["TOTAL PROFIT"]);
            // Consistent with 10000 pips per trade, plus for the two buys and minus for the four
            // sells: 2 * 10000 - 4 * 10000 = -20000.
            Assert.Equal("-20000 pips", cells["PROFIT IN PIPS"]);
            // 1260.5 spread over the two years 2020 and 2021 gives 630.25, and 630.25 / 10000 is
            // the 6.3 % below.
            Assert.Equal("630.25 $", cells["YEARLY AVG PROFIT"]);
            Assert.Equal("6.3 %", cells["YEARLY AVG % RETURN"]);
            Assert.Equal("6", cells["# OF TRADES"]);
            Assert.Equal("50 %", cells["WINNING PERCENTAGE"]);
            // Gross profit 1000 + 460.5 + 700 = 2160.5 against gross loss 900 gives 2.4006, shown
            // as 2.4.
            Assert.Equal("2.4", cells["PROFIT FACTOR"]);
            Assert.Equal("600 $", cells["DRAWDOWN"]);
            Assert.Equal("5.24 %", cells["% DRAWDOWN"]);
            // Six trades open 3 days each make 18 days: 1260.5 / 18 = 70.03.
            Assert.Equal("70.03 $", cells["DAILY AVG PROFIT"]);
            // Six trading months and six trades both divide 1260.5 into 210.08.
            Assert.Equal("210.08 $", cells["MONTHLY AVG PROFIT"]);
            Assert.Equal("210.08 $", cells["AVERAGE TRADE"]);
            // 6.3 % yearly return over 5.24 % drawdown gives 1.202.
            Assert.Equal("1.2", cells["ANNUAL % / Max DD %"]);
            Assert.Equal("2.12", cells["AHPR"]);
            // From the peak at the close on 2020.02.05 to the new high of 11560.5 on 2021.05.05 is
            // 366 days to 2021.02.05 plus 89 days.
            Assert.Equal("455", cells["Stagnation in Days"]);
            // 2160.5 / 3 wins = 720.17, and the loss side is -900 / 3 = -300.
            Assert.Equal("720.17 $", cells["Average Win"]);
            Assert.Equal("-300 $", cells["Average Loss"]);
            // The results run win, win, loss, loss, win, loss: the longest runs are 2, and runs of
            // 2 and 1 average 1.5 on each side.
            Assert.Equal("2", cells["Max Consec Wins"]);
            Assert.Equal("2", cells["Max Consec Losses"]);
            Assert.Equal("1.5", cells["Avg Consec Wins"]);
            Assert.Equal("1.5", cells["Avg Consec Loss"]);
            Assert.NotEqual("0", cells["SHARPE RATIO"]);
            // Months without trades read 0, and a negative month's cell carries the negativeNum
            // class.
            Assert.Contains("<td class=\"bold\">2021</td><td>0</td><td>0</td><td>0</td><td>0</td><td>700</td><td class=\"negativeNum\">-300</td>", html);
            Assert.Contains("<td class=\"bold\">2020</td><td>1000</td><td>460.5</td><td class=\"negativeNum\">-400</td><td class=\"negativeNum\">-200</td>", html);
            // 1000 + 460.5 - 400 - 200 = 860.5 closes the 2020 row; the 2021 row would end in 400.
            Assert.Contains("<td>860.5</td></tr>", html);
        }

        [Fact]
        public void SymbolOverviewWithPortfolioListsEveryPart()
        {
            Start(History);

            // EURUSD alone is 1000 - 400 + 700 = 1300. The portfolio template adds a row per
            // symbol, and GBPUSD's is 460.5 - 200 - 300 = -39.5.
            string html = Overview("EURUSD", 0, "SQDefaultWithPortfolio");

            Assert.Equal("1300 $", Cells(html)["TOTAL PROFIT"]);
            Assert.Contains("<td class=\"name\">EURUSD</td><td class=\"name\">1300 $</td>", html);
            Assert.Contains("<td class=\"name\">GBPUSD</td><td class=\"name\">-39.5 $</td>", html);
            Assert.Contains("<td class=\"name\"><strong>Portfolio</strong></td><td class=\"name\">1260.5 $</td>", html);
        }

        [Fact]
        public void MissingResultKeyIsAnError()
        {
            Start(History);

            // Without resultKey the reply carries only an "error" text, so the request is sent
            // through Get rather than Overview.
            Assert.Equal("Cannot get overview content - Parameter 'resultKey' is missing.",
                (string)Get("overview/getOverviewContent?direction=0&template=SQDefault")["error"]);
        }

        [Fact]
        public void ColumnsRestrictedToBothDirectionsReadZeroForOneSide()
        {
            Start(History);

            // Direction 1 keeps only the type 0 trades, 1000 - 200 = 800. Columns limited to both
            // directions then read "0" where the same history gave a non-zero Sharpe above.
            var longs = Cells(Overview("Portfolio", 1, "SQDefault"));

            Assert.Equal("800 $", longs["TOTAL PROFIT"]);
            Assert.Equal("0", longs["SHARPE RATIO"]);
            Assert.Equal("0", longs["STR QUALITY NUMBER"]);
        }

        [Fact]
        public void OverviewInPercentReadsThePercentStats()
        {
            // The group the overview request builds, drawn in percent.
            Start(History);
            // The group is built step by step: orders, symbol map, settings, a Portfolio subresult
            // holding every symbol, and stats computed before drawing.
            ResultsGroup group = new ResultsGroup("percent", new OrdersList("percent", BrowserForm.history_orders));
            group.createSymbolMapFromOrders();
            SettingsMap settings = new SettingsMap();
            settings.set("MoneyManagement.InitialCapital", 10000.0);
            settings.set("AddCommissionSwapToPL", true);
            group.setSettings(settings);
            group.addSubresult("Portfolio", settings, null);
            foreach (string symbol in group.symbols().list())
            {
                group.addResultSymbol("Portfolio", symbol);
            }
            group.computeAllStats();

            var cells = Cells(OverviewTemplates.getInstance().findClassByName("QuantAnalyzer.Stats.Overview.SQDefault")
                .drawValues(group, "Portfolio", new StatsTypeCombination(0, 20, 127)));

            // 1260.5 on the InitialCapital of 10000 set above is 12.6 %, and the money figure
            // moves to its own cell.
            Assert.Equal("12.6 %", cells["TOTAL PROFIT"]);
            Assert.Equal("1260.5 $", cells["PROFIT IN MONEY"]);
        }

        [Fact]
        public void MetricColumnsCountCanceledOrdersScaleSymmetryAndKeepTheLowTail()
        {
            // The buy limit with zero P/L is the single order NumberOfCanceled counts.
            OrdersList orders = new OrdersList("columns");
            orders.add(new Order { OrderType = OrderTypes.OP_BUYLIMIT, PL = 0 });
            orders.add(new Order { OrderType = OrderTypes.OP_BUY, PL = 10 });
            SQStats stats = new SQStats();
            stats.set("ZScore", -8.0);
            SQStats sides = new SQStats();
            sides.set("NetProfit", 500.0);
            sides.set("NumberOfTrades", 4);
            StatsTypeCombination both = new StatsTypeCombination(0, 10, 127);

            Assert.Equal(1, new NumberOfCanceled().compute(stats, both, orders, new SettingsMap(), null, null));
            // A z-score of -8 sits deep in the low tail and still reads 100.
            Assert.Equal(100, new ZProbability().compute(stats, both, orders, new SettingsMap(), null, null));
            // The same sides object is passed as both the long and the short stats, so every
            // symmetry column reads the full 100.
            Assert.Equal(100, new NSymmetry().compute(stats, both, orders, new SettingsMap(), sides, sides));
            Assert.Equal(100, new Symmetry().compute(stats, both, orders, new SettingsMap(), sides, sides));
            Assert.Equal(100, new TradesSymmetry().compute(stats, both, orders, new SettingsMap(), sides, sides));
        }

        [Fact]
        public void UnknownStatsReadBackAsAnyTypeAndCopyOverEarlierValues()
        {
            SQStats stats = new SQStats();
            stats.set("OwnInt", 3);
            stats.set("OwnLong", 4L);
            stats.set("OwnDouble", 5.5);

            Assert.Equal(3, stats.getDouble("OwnInt"));
            Assert.Equal(4, stats.getDouble("OwnLong"));
            // 5.5 read as an int gives 5, so the conversion truncates; rounding 5.5 would give 6.
            Assert.Equal(5, stats.getInt("OwnDouble"));
            Assert.Equal(4, stats.getInt("OwnLong"));
            Assert.Equal(5, stats.getLong("OwnDouble"));
            Assert.Equal(3, stats.getLong("OwnInt"));

            SQStats copy = new SQStats();
            copy.set("OwnInt", 1);
            // copyValuesFrom overwrites the 1 already held under OwnInt with the 3 from stats.
            copy.copyValuesFrom(stats);
            Assert.Equal(3, copy.getInt("OwnInt"));
        }

        [Fact]
        public void CopiedAndRemovedResultsKeepToThemselves()
        {
            Start(History);
            ResultsGroup group = new ResultsGroup("copies", new OrdersList("copies", BrowserForm.history_orders));
            group.createSymbolMapFromOrders();
            group.addSubresult("EURUSD", new SettingsMap());
            group.addResultSymbol("EURUSD", "EURUSD");

            // A trailing asterisk on the key resolves to the same subresult object.
            Assert.Same(group.subResult("EURUSD"), group.subResult("EURUSD*"));
            group.removeSubresult("EURUSD", true);
            group.addSubresult("EURUSD", new SettingsMap());
            // After removal, a subresult added under the same key starts with no symbols.
            Assert.Empty(group.getSymbolsForResult("EURUSD"));

            ResultsGroup copy = new ResultsGroup(group);
            group.updated = false;
            copy.addSubresult("GBPUSD", new SettingsMap());
            // Adding to a copy leaves the source group's updated flag untouched.
            Assert.False(group.updated);

            OrdersList orders = new OrdersList("orders", BrowserForm.history_orders);
            // Replacing a list with itself keeps its six trades; the history holds the trades but
            // not the deposit row.
            orders.replaceWithList(orders);
            Assert.Equal(6, orders.size());
            OrdersList other = new OrdersList("other");
            other.replaceWithList(orders);
            // Clearing the list that took the orders leaves the source list at six.
            other.clear();
            Assert.Equal(6, orders.size());

            Assert.Equal(250.5, new Order(new Order { MBalance = 250.5 }).MBalance);
        }

        [Fact]
        public void ClassesOfOtherAssembliesAreCreatedByName()
        {
            // The loader is given the namespace's assembly name and builds an instance from the
            // full type name.
            Assert.IsType<Newtonsoft.Json.Linq.JObject>(new CustomClassesLoader("Newtonsoft.Json.Linq").createInstance("Newtonsoft.Json.Linq.JObject"));
        }

        [Fact]
        public void SqnScoreScalesByTheFractionalTradesPerMonth()
        {
            // 100 trades of 1 R and 3 R: SQN = 2 / 1 * sqrt(100) = 20, and the score
            // 20 * (1.5 trades a month * 12) / 100 = 3.6.
            OrdersList orders = new OrdersList("sqn");
            for (int i = 0; i < 100; i++)
            {
                // Even i gives 100 and odd i 300, 50 of each: against AvgLoss -100 that is 1 R and
                // 3 R.
                orders.add(new Order { PL = i % 2 == 0 ? 100 : 300 });
            }
            SQStats stats = new SQStats();
            stats.set("AvgLoss", -100.0);
            stats.set("NumberOfTrades", 100);
            stats.set("AvgTradesPerMonth", 1.5);

            // compute returns the SQN and stores SQNScore in the same stats object as a side
            // effect.
            double sqn = new SQN().compute(stats, new StatsTypeCombination(0, 10, 127), orders, new SettingsMap(), null, null);

            Assert.Equal(20, sqn);
            Assert.Equal(3.6, stats.getDouble("SQNScore"));
        }
    }
}
