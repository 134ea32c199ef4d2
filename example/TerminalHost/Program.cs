// Plays the trading terminal's part, which is not on this machine: it loads the analyzer, hands
// over a closed-trade history the way the terminal does, and asks the window's browser for the
// page's requests.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using CefSharp.WinForms;
using Analyzer = QuantAnalyzer.QuantAnalyzer;

namespace TerminalHost
{
    /// <summary>
    /// The closed-trade history as the parallel arrays set_HistoryData takes.
    /// </summary>
    public class History
    {
        const string TimeFormat = "yyyy.MM.dd HH:mm";
        const int TextWidth = 100;

        int count;
        int[] ticket, magic, type, digits;
        long[] openTime, closeTime, expiration;
        double[] openPrice, closePrice, lots, profit, takeProfit, stopLoss, swap, commission, tickSize, pointValue;
        ushort[] symbol, comment;

        /// <summary>
        /// One record a line, ';'-separated: ticket; magic number; open time; open price; close
        /// time; close price; symbol; type; lots; profit; take profit; stop loss; swap; expiration;
        /// commission; comment; tick size; point value; digits.
        /// </summary>
        public static History Parse(string[] lines)
        {
            string[][] rows = lines.Where(l => l.Trim().Length > 0).Select(l => l.Split(';')).ToArray();
            History h = new History();
            h.count = rows.Length;
            h.ticket = rows.Select(r => int.Parse(r[0])).ToArray();
            h.magic = rows.Select(r => int.Parse(r[1])).ToArray();
            h.openTime = rows.Select(r => time(r[2])).ToArray();
            h.openPrice = rows.Select(r => number(r[3])).ToArray();
            h.closeTime = rows.Select(r => time(r[4])).ToArray();
            h.closePrice = rows.Select(r => number(r[5])).ToArray();
            h.symbol = text(rows.Select(r => r[6]).ToArray());
            h.type = rows.Select(r => int.Parse(r[7])).ToArray();
            h.lots = rows.Select(r => number(r[8])).ToArray();
            h.profit = rows.Select(r => number(r[9])).ToArray();
            h.takeProfit = rows.Select(r => number(r[10])).ToArray();
            h.stopLoss = rows.Select(r => number(r[11])).ToArray();
            h.swap = rows.Select(r => number(r[12])).ToArray();
            h.expiration = rows.Select(r => time(r[13])).ToArray();
            h.commission = rows.Select(r => number(r[14])).ToArray();
            h.comment = text(rows.Select(r => r[15]).ToArray());
            h.tickSize = rows.Select(r => number(r[16])).ToArray();
            h.pointValue = rows.Select(r => number(r[17])).ToArray();
            h.digits = rows.Select(r => int.Parse(r[18])).ToArray();
            return h;
        }

        public void Send()
        {
            Analyzer.set_HistoryData(ticket, count, magic, count, openTime, count, openPrice, count, closeTime, count,
                closePrice, count, symbol, symbol.Length, type, count, lots, count, profit, count, takeProfit, count,
                stopLoss, count, swap, count, expiration, count, commission, count, comment, comment.Length,
                tickSize, count, pointValue, count, digits, count);
        }

        static long time(string s)
        {
            return s == "0" ? 0 : QuantAnalyzer.SQTime.parseToSeconds(s, TimeFormat);
        }

        static double number(string s)
        {
            return double.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
        }

        // The terminal's flat UTF-16 buffer: one row of TextWidth units a record, ended by a 0.
        static ushort[] text(string[] values)
        {
            ushort[] buffer = new ushort[values.Length * TextWidth];
            for (int i = 0; i < values.Length; i++)
            {
                for (int j = 0; j < values[i].Length && j < TextWidth - 1; j++)
                {
                    buffer[i * TextWidth + j] = values[i][j];
                }
            }
            return buffer;
        }
    }

    public static class Program
    {
        public const string Address = "customfileprotocol://cefsharp/";

        /// <summary>Usage: TerminalHost.exe HISTORY [REQUEST...]</summary>
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: TerminalHost.exe HISTORY [REQUEST...]");
                return 2;
            }
            History history = History.Parse(File.ReadAllLines(args[0]));
            string folder = Environment.CurrentDirectory;

            Analyzer.init_GUI(folder, folder, "Terminal", "USD", 0);
            history.Send();
            Analyzer.setVisible_GUI(true);
            Analyzer.show_GUI();

            foreach (string request in args.Skip(1))
            {
                Console.WriteLine(Request(request));
                Refresh(history);
            }
            if (args.Length == 1)
            {
                // No requests: the window stays open until it is closed, as in the terminal.
                while (!Analyzer.getHideFlag_GUI() && !Analyzer.exit_request())
                {
                    Application.DoEvents();
                    Refresh(history);
                    Thread.Sleep(50);
                }
            }
            Analyzer.deinit_GUI();
            return 0;
        }

        /// <summary>One request of the page, the part of its URL after the scheme and host.</summary>
        public static string Request(string request)
        {
            return Browser().Load(Address + request);
        }

        public static ChromiumWebBrowser Browser()
        {
            return Analyzer.main_W.Controls.OfType<Control>().SelectMany(c => c.Controls.OfType<ChromiumWebBrowser>()).First();
        }

        /// <summary>The window asks for the history again; the terminal sends it and clears the flag.</summary>
        public static void Refresh(History history)
        {
            if (Analyzer.refresh_request())
            {
                history.Send();
                Analyzer.setRefreshFlag(false);
            }
        }
    }
}
