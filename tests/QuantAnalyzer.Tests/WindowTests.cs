/*
 * Drives the window through the Terminal helpers and Program.Request. It covers showing and
 * hiding, close versus deinit, how a history is filtered and labelled, fixed JSON answers from the
 * install folder, encrypted settings, banner counting and active banners. The history mixes a
 * pending order, a withdrawal, close comments and magic number 1001.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using QuantAnalyzer.Stats;
using TerminalHost;
using Xunit;

namespace QuantAnalyzer.Tests
{
    /// <summary>The window's own jobs: open, show, hide and close; the history; fixed answers; settings; banners.</summary>
    public class WindowTests : Terminal
    {
        /// <summary>
        /// Ticket 4 has type 2 and is dropped when the history is read. Ticket 7's "so:" comment
        /// together with magic 1001 gives "ATS MARGIN".
        /// </summary>
        static readonly string[] History =
        {
            Deposit,
            Trade(2, "EURUSD", 0, "2020.01.06 10:00", "2020.01.08 16:30", -300, "[sl]"),
            Trade(3, "GBPUSD", 1, "2020.02.03 08:15", "2020.02.05 12:00", 500, "[tp]", 1001),
            Trade(4, "EURUSD", 2, "2020.02.10 08:00", "2020.02.10 08:00", 0),
            Trade(5, "EURUSD", 1, "2020.03.10 14:00", "2020.03.10 18:45", -150, "so: 50%/100/80"),
            Trade(6, "", 6, "2020.04.01 00:00", "2020.04.01 00:00", -1000, "Withdrawal"),
            Trade(7, "GBPUSD", 0, "2020.05.04 10:00", "2020.05.05 10:00", -90, "so: 40%/100/80", 1001),
        };

        [Fact]
        public void OpensShowsHidesOnCloseAndSavesOnDeinit()
        {
            Start(History);
            Assert.Equal("", Log());
            QuantAnalyzer.show_GUI();

            Assert.True(QuantAnalyzer.main_W.Visible);
            Assert.False(QuantAnalyzer.main_W.infoUpdateForm.Visible);
            Assert.Equal("MTQuantAnalyzer " + QuantAnalyzer.QA_version, QuantAnalyzer.main_W.Text);
            Assert.False(QuantAnalyzer.getHideFlag_GUI());

            // Closing only hides the window: it is not disposed, and exit_request stays false.
            QuantAnalyzer.main_W.Close();
            Assert.False(QuantAnalyzer.main_W.IsDisposed);
            Assert.False(QuantAnalyzer.main_W.Visible);
            Assert.True(QuantAnalyzer.getHideFlag_GUI());
            Assert.False(QuantAnalyzer.exit_request());

            QuantAnalyzer.setVisible_GUI(true);
            Assert.False(QuantAnalyzer.getHideFlag_GUI());

            // deinit_GUI writes data.bin and clears the history, and exit_request turns true only
            // once the window is disposed.
            QuantAnalyzer.deinit_GUI();
            Assert.True(File.Exists(DataFile("data.bin")));
            Assert.Null(BrowserForm.history_orders);
            QuantAnalyzer.main_W.Dispose();
            Assert.True(QuantAnalyzer.exit_request());
        }

        [Fact]
        public void HistoryKeepsTheDepositDropsPendingOrdersLabelsClosesAndIsReplaced()
        {
            Start(History);

            Assert.Equal(10000, BrowserForm.initial_deposit);
            // The deposit row and the pending ticket 4 are missing; the withdrawal, ticket 6,
            // stays.
            Assert.Equal(new[] { 2, 3, 5, 6, 7 }, BrowserForm.history_orders.Select(o => o.Ticket));
            Assert.Equal(new[] { "SL", "ATS TP", "MARGIN", "MANUAL", "ATS MARGIN" }, BrowserForm.history_orders.Select(o => o.MCloseType));

            // A later Send replaces the whole history instead of appending to it.
            Send(Trade(7, "USDJPY", 0, "2021.01.04 10:00", "2021.01.05 10:00", 80));
            Assert.Equal(new[] { 7 }, BrowserForm.history_orders.Select(o => o.Ticket));
        }

        [Fact]
        public void FixedAnswersComeFromTheInstallFolder()
        {
            Start(History);
            // As in DataFile, the Windows-style part is a single folder name inside the work
            // folder.
            string responses = Path.Combine(WorkFolder, "C:\\MTQuantAnalyzer", "Resources", "responses");
            var answers = new[]
            {
                "main/getSettings getSettings", "language/list list", "main/getCommon getCommon", "main/getColumns getColumns",
                "tradelistviews/getViews getViews", "constants/getAll getAll", "main/getPerformanceSettings getPerformanceSettings",
                "overview/getTemplates getTemplates", "equitychart/loadLastSettings eqloadLastSettings", "tradeanalysis/getTypes getTypes",
                "overview/getOverviewContent getOverviewContent", "tradeanalysis/loadLastSettings trloadLastSettings",
                "main/saveSetting?key=skin&value=Light+skin saveSetting",
            };

            foreach (string[] answer in answers.Select(a => a.Split(' ')))
            {
                // Each request must return its file's text exactly; the two loadLastSettings
                // requests read separate files.
                Assert.Equal(File.ReadAllText(Path.Combine(responses, answer[1] + ".json")), Program.Request(answer[0]));
            }
            Assert.Equal("", new StreamReader("".ToStream()).ReadToEnd());
        }

        [Fact]
        public void SavedSettingsAreEncryptedReadBackAndFilterTheDataItems()
        {
            Start(History);
            // With tradesBySymbols on, the items are Portfolio plus each traded symbol.
            Assert.Equal("Portfolio,EURUSD,GBPUSD", (string)Get("overview/getDataItems?x=1")["dataItems"]);

            Get("project/saveSettings?filterBalanceOrders=false&tradesByComments=false&tradesByMagicNumbers=false&tradesBySymbols=false");
            // settings.bin is encrypted, so it is decrypted before it is parsed.
            var saved = JObject.Parse(FileProtector.Decrypt(File.ReadAllText(DataFile("settings.bin"))));
            Assert.False((bool)saved["filterBalanceOrders"]);
            Assert.False((bool)saved["tradesBySymbols"]);

            // After a restart the saved flags are read back, and with tradesBySymbols off only
            // Portfolio is listed.
            Stop();
            Start(History);
            Assert.False(BrowserForm.user_settings["filterBalanceOrders"]);
            Assert.Equal("Portfolio", ((string)Get("overview/getDataItems?x=1")["dataItems"]).Trim());
        }

        [Fact]
        public void BannerViewsAndClicksAreCountedAndSavedOnDeinit()
        {
            Start(History);
            // With no settings.bin, loadSettings answers an empty object.
            Assert.Equal("{}", Program.Request("project/loadSettings"));

            Get("project/bannerDisplayed?id=7");
            Get("project/bannerDisplayed?id=7");
            Get("project/bannerClicked?id=7&url=about%3Ablank");
            Get("project/bannerDisplayed?id=8");
            // The counts are written only at deinit, under today's date in dd.MM.yyyy.
            QuantAnalyzer.deinit_GUI();

            var saved = JObject.Parse(FileProtector.Decrypt(File.ReadAllText(DataFile("data.bin"))));
            var today = saved[DateTime.Now.ToString("dd.MM.yyyy")];
            Assert.Equal(2, (int)today["7"]["Item1"]);
            Assert.Equal(1, (int)today["7"]["Item2"]);
            Assert.Equal(1, (int)today["8"]["Item1"]);
            Assert.Equal(0, (int)today["8"]["Item2"]);
        }

        [Fact]
        public void LoadSettingsListsTheBannersActiveNow()
        {
            File.WriteAllText(DataFile("config.xml"),
                "<config><topBannersInMinutes>0.5</topBannersInMinutes><banners>" +
                Banner(7, "2000-01-01 00:00:00", "2999-01-01 00:00:00") +
                Banner(8, "2000-01-01 00:00:00", "2001-01-01 00:00:00") +
                Banner(9, "2000-01-01 00:00:00", "2999-01-01 00:00:00") +
                "</banners></config>");
            Start(History);

            var settings = Get("project/loadSettings");

            Assert.True((bool)settings["tradesBySymbols"]);
            // 0.5 minutes become an interval of 30000 ms.
            Assert.Equal(30000, (int)settings["banners"]["interval"]);
            // Banner 8's window ended in 2001, so only 7 and 9 are active.
            Assert.Equal(new[] { 7, 9 }, settings["banners"]["items"].Select(b => (int)b["id"]));
            Assert.Equal("../MTANALYZER/data/banner9.png", (string)settings["banners"]["items"][1]["image"]);
        }

        /// <summary>
        /// Each banner is of type top with weight 1, and its image file is named after its id.
        /// </summary>
        static string Banner(int id, string from, string to)
        {
            return "<banner><id>" + id + "</id><type>top</type><name>Banner " + id + "</name><image>banner" + id + ".png</image>" +
                "<url>http://127.0.0.1/" + id + "</url><weight>1</weight><dateActiveFrom>" + from + "</dateActiveFrom><dateActiveTo>" + to + "</dateActiveTo></banner>";
        }
    }
}
