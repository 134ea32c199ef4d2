/*
 * Starts a VendorServer on a free loopback port for each test, serving files from its own folder,
 * and points the analyzer at it through MTQA_SERVER. One test checks that an offered version other
 * than QA_version opens the update window instead of the main window. Another checks that banner
 * counts saved for an earlier day are uploaded at start.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using QuantAnalyzer.Stats;
using Xunit;

namespace QuantAnalyzer.Tests
{
    /// <summary>The update check and the usage upload, against the vendor server's stand-in.</summary>
    public class VendorTests : Terminal
    {
        readonly string folder = Path.Combine(WorkFolder, "vendor-" + Guid.NewGuid().ToString("N"));
        readonly VendorServer.Server server;

        public VendorTests()
        {
            Directory.CreateDirectory(Path.Combine(folder, "ninstall", "mtqa"));
            // Binding port 0 lets the system pick a free port, which is then released for the
            // server.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            server = new VendorServer.Server(folder, port);
            server.Start();
            Environment.SetEnvironmentVariable("MTQA_SERVER", "http://127.0.0.1:" + port);
        }

        void Offer(string version)
        {
            // The update check reads the version from this file.
            File.WriteAllText(Path.Combine(folder, "ninstall", "mtqa", "update_info.xml"), "<update><version>" + version + "</version></update>");
        }

        [Fact]
        public void AnotherVersionOpensTheUpdateWindowInsteadOfTheMainWindow()
        {
            Offer("9.9.9");
            Start(Deposit);

            Assert.Contains("9.9.9", QuantAnalyzer.main_W.updateForm.Controls[0].Text);
            Assert.False(QuantAnalyzer.main_W.Visible);
            Assert.True(QuantAnalyzer.main_W.updateForm.Visible);
            QuantAnalyzer.main_W.updateForm.Visible = false;
            // While the update form exists, show_GUI shows it again instead of the main window.
            QuantAnalyzer.show_GUI();
            Assert.True(QuantAnalyzer.main_W.updateForm.Visible);
            QuantAnalyzer.main_W.updateForm.Dispose();

            Stop();
            // Offering the running version leaves no update form.
            Offer(QuantAnalyzer.QA_version);
            Start(Deposit);
            Assert.Null(QuantAnalyzer.main_W.updateForm);
            Assert.True(QuantAnalyzer.main_W.Visible);
        }

        [Fact]
        public void AnEarlierDaysBannerCountsAreUploadedAndTodayStartsEmpty()
        {
            string day = DateTime.Now.AddDays(-3).ToString("dd.MM.yyyy");
            // Item1 holds the views and Item2 the clicks, keyed by day and banner id.
            File.WriteAllText(DataFile("data.bin"), FileProtector.Encrypt("{\"" + day + "\":{\"7\":{\"Item1\":3,\"Item2\":1}}}"));

            Start(Deposit);

            // The upload line is the day in seconds, a tab, the counts as a JSON array, and a
            // newline.
            Assert.Equal(SQTime.parseToSeconds(day, "dd.MM.yyyy") + "\t[{\"id\":7,\"views\":3,\"clicks\":1}]\n",
                File.ReadAllText(Path.Combine(folder, VendorServer.Server.UploadFile)));
            // After the upload only today's entry is left, and it is empty.
            Assert.Empty(BrowserForm.user_data[DateTime.Now.ToString("dd.MM.yyyy")]);
            Assert.Single(BrowserForm.user_data);
        }

        public override void Dispose()
        {
            // The analyzer closes before the server it talks to stops.
            base.Dispose();
            server.Stop();
            Environment.SetEnvironmentVariable("MTQA_SERVER", null);
        }
    }
}
