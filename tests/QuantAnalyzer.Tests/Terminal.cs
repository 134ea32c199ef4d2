using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using Newtonsoft.Json.Linq;
using TerminalHost;
using Xunit;

// The analyzer keeps one window, one history and one set of settings for the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace QuantAnalyzer.Tests
{
    /// <summary>
    /// Drives the analyzer as the terminal example does, in a working folder laid out by the
    /// install step. A test class derives from it so that each test ends with deinit_GUI.
    /// </summary>
    public abstract class Terminal : IDisposable
    {
        public static readonly string WorkFolder = Install();

        public const string Deposit = "1;0;2020.01.02 09:00;0;2020.01.02 09:00;0;;6;0;10000;0;0;0;0;0;Deposit;0;0;0";

        static string Install()
        {
            string repo = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(repo, "install.sh")))
            {
                repo = Path.GetDirectoryName(repo.TrimEnd('/'));
            }
            string work = Path.Combine(Path.GetTempPath(), "mtqa-tests-" + Guid.NewGuid().ToString("N"));
            Process install = Process.Start(new ProcessStartInfo("bash", "\"" + Path.Combine(repo, "install.sh") + "\" \"" + work + "\"") { UseShellExecute = false });
            install.WaitForExit();
            Assert.Equal(0, install.ExitCode);
            // The terminal's Files folder beside the library's folder: one name under Mono.
            Process link = Process.Start(new ProcessStartInfo("ln", "-sfn \"" + work + "\" \"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..\\Files") + "\"") { UseShellExecute = false });
            link.WaitForExit();
            Assert.Equal(0, link.ExitCode);
            Environment.CurrentDirectory = work;
            return work;
        }

        /// <summary>Each test starts as on a fresh install: nothing saved in the data folder.</summary>
        protected Terminal()
        {
            Environment.CurrentDirectory = WorkFolder;
            foreach (string name in new[] { "data.bin", "settings.bin", "config.xml" })
            {
                File.Delete(DataFile(name));
            }
        }

        /// <summary>A file of the install folder's data folder, under the name the code opens.</summary>
        public static string DataFile(string name)
        {
            return Path.Combine(WorkFolder, "C:\\MTQuantAnalyzer\\Resources\\MTANALYZER\\data\\" + name);
        }

        /// <summary>A history row in the example's format; times are "yyyy.MM.dd HH:mm".</summary>
        public static string Trade(int ticket, string symbol, int type, string open, string close, double profit, string comment = "", int magic = 0, double commission = 0)
        {
            return string.Join(";", ticket, magic, open, "1.1", close, "1.2", symbol, type, "1", profit.ToString(CultureInfo.InvariantCulture),
                "0", "0", "0", "0", commission.ToString(CultureInfo.InvariantCulture), comment, "0.00001", "1", "5");
        }

        /// <summary>init_GUI, the history, and the window shown, as the terminal starts it.</summary>
        public static void Start(params string[] rows)
        {
            QuantAnalyzer.init_GUI(WorkFolder, WorkFolder, "Terminal", "USD", 0);
            Send(rows);
            QuantAnalyzer.setVisible_GUI(true);
        }

        public static void Send(params string[] rows)
        {
            History.Parse(rows).Send();
        }

        public static JObject Get(string request)
        {
            return JObject.Parse(Program.Request(request));
        }

        public static string Log()
        {
            string log = Path.Combine(WorkFolder, "C:\\MTQuantAnalyzer\\Logs\\error.log");
            return File.Exists(log) ? File.ReadAllText(log) : "";
        }

        /// <summary>The terminal closes the analyzer and unloads it: a later Start opens a new window.</summary>
        public static void Stop()
        {
            if (QuantAnalyzer.main_W != null && !QuantAnalyzer.main_W.IsDisposed)
            {
                QuantAnalyzer.deinit_GUI();
                QuantAnalyzer.main_W.Dispose();
            }
        }

        public virtual void Dispose()
        {
            Stop();
        }
    }
}
