/*
 * Provides static entry points, with parameters marked for marshaling as wide strings and counted
 * arrays, through which a host terminal drives the single BrowserForm window kept in main_W.
 * init_GUI has to run first: it registers the assembly resolver and creates or reuses the window.
 * Most other GUI calls return early, or report an exit, while main_W is null or disposed.
 * set_HistoryData turns the host's parallel arrays into Order objects for the window. Each entry
 * point catches its own exceptions into Logs\error.log under install_path; the remaining helpers
 * handle string and URL encoding.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Reflection;
using System.IO;

namespace QuantAnalyzer
{
	public static class QuantAnalyzer
	{
		public static string QA_version = "1.1.0";
		public const string install_path = "C:\\MTQuantAnalyzer";

		/// <summary>
		/// Set by init_GUI: the data path it is passed, and the install path with terminal.exe
		/// appended.
		/// </summary>
		public static string MT4DataDir = "";
		public static string MT4TerminalPath = "";

		/// <summary>
		/// Single window instance; init_GUI replaces it only when it is null or disposed.
		/// </summary>
		public static BrowserForm main_W = null;

		// We do not install the assemblies to the GAC, so we need to load
		// them from the respective custom path instead
		public static Assembly currentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
		{
			try
			{
				// If no referenced assembly matches, this stays empty, LoadFrom throws, and the
				// catch logs the error and returns null.
				string resourcePath = "";

				// Loop through the referenced assemblies
				foreach (AssemblyName assemblyName in Assembly.GetExecutingAssembly().GetReferencedAssemblies())
				{
					// Once we find a matching reference, we need to resolve it to the local resources folder
					if (assemblyName.FullName.Substring(0, assemblyName.FullName.IndexOf(",")) == args.Name.Substring(0, args.Name.IndexOf(",")))
					{
						// Only CefSharp and Newtonsoft names get a folder. Any other matching
						// reference keeps an empty prefix and becomes a bare file name such as
						// Name.dll, which LoadFrom resolves against the current directory.
						if (assemblyName.FullName.StartsWith("CefSharp")) resourcePath = install_path + "\\Apps\\WebBrowser\\resources\\cefsharp\\";
						else if (assemblyName.FullName.StartsWith("Newtonsoft")) resourcePath = install_path + "\\Apps\\JsonLoader\\resources\\";
						if (resourcePath.EndsWith("\\")) resourcePath += "\\";
						resourcePath += args.Name.Substring(0, args.Name.IndexOf(",")) + ".dll";
						break;
					}
				}

				// Really load the assembly for the specific location
				return Assembly.LoadFrom(resourcePath);
			}
			catch (Exception ex)
			{
				// WriteAllLines replaces the whole log with this one error. init_GUI and the entry
				// points after it use AppendAllLines, which adds to the log instead.
				string[] lines = { ex.Source.ToString(), ex.Message.ToString(), ex.StackTrace.ToString() };
				File.WriteAllLines(install_path + "\\Logs\\error.log", lines);
				return null;
			}
		}

		public static bool getHideFlag_GUI()
		{
			try
			{
				if (main_W == null || main_W.IsDisposed) return false;
				// hideFlag is static on BrowserForm, yet it is reported only while a live window
				// exists; otherwise the result is false.
				return BrowserForm.hideFlag;

			}
	catch (Exception ex)
			{
				string[] lines = { ex.Source.ToString(), ex.Message.ToString(), ex.StackTrace.ToString() };
				File.WriteAllLines(install_path + "\\Logs\\error.log", lines);
				return false;
			}
		}
		public static bool refresh_request()
		{
			try
			{
				if (main_W == null || main_W.IsDisposed) return false;
				return main_W.getRefreshFlag();

			}
			catch (Exception ex)
			{
				string[] lines = { ex.Source.ToString(), ex.Message.ToString(), ex.StackTrace.ToString() };
				File.WriteAllLines(install_path + "\\Logs\\error.log", lines);
				return false;
			}
		}
		public static void setRefreshFlag(bool v)
		{
			try
			{
				if (main_W == null || main_W.IsDisposed) return ;
				main_W.setRefreshFlag(v);

			}
			catch (Exception ex)
			{
				string[] lines = { ex.Source.ToString(), ex.Message.ToString(), ex.StackTrace.ToString() };
				File.WriteAllLines(install_path + "\\Logs\\error.log", lines);
			}
		}


		public static bool exit_request()
		{
			try
			{
				// A missing or disposed window reads as an exit request, while an exception reads
				// as none.
				if (main_W == null || main_W.IsDisposed) return true;
				return main_W.getExitFlag();

			}
			catch (Exception ex)
			{
				string[] lines = { ex.Source.ToString(), ex.Message.ToString(), ex.StackTrace.ToString() };
				File.WriteAllLines(install_path + "\\Logs\\error.log", lines);
				return false;
			}
		}

		public static int init_GUI([MarshalAs(UnmanagedType.LPWStr)] string instpath, [MarshalAs(UnmanagedType.LPWStr)] string path, [MarshalAs(UnmanagedType.LPWStr)] string brokername, [MarshalAs(UnmanagedType.LPWStr)] string currency, int licnumber)
		{
			try
			{
				AppDomain currentDomain = AppDomain.CurrentDomain;
				// Removed first, so repeated init calls register it once. It must be in place
				// before BrowserForm is built, because that type is what pulls in CefSharp.
				currentDomain.AssemblyResolve -= new ResolveEventHandler(currentDomain_AssemblyResolve);
				currentDomain.AssemblyResolve += new ResolveEventHandler(currentDomain_AssemblyResolve);

				if (main_W == null || main_W.IsDisposed)
				{
					main_W = new BrowserForm(path);
				}

				// The BrowserForm constructor runs before this assignment, so MT4DataDir still
				// holds its previous value, empty on the first call, while the constructor runs.
				MT4DataDir = path;
				MT4TerminalPath = instpath + "\\terminal.exe";
				main_W.Text = "MTQuantAnalyzer " + QA_version;
				main_W.setAccountCurrency(currency);
				main_W.initialize_StatsComputer();
			}
			catch (Exception ex)
			{
				string[] lines = { ex.Source.ToString(), ex.Message.ToString(), ex.StackTrace.ToString() };
				File.AppendAllLines(install_path + "\\Logs\\error.log", lines);
			}

			// Returns 0 whether or not initialization threw; a failure shows up only in the log.
			return 0;
		}

		public static void setVisible_GUI(bool v)
		{
			try
			{
				if (main_W == null || main_W.IsDisposed) return;
				main_W.setVisible(v);

				if (main_W.updateForm != null && !main_W.updateForm.IsDisposed)
				{
					main_W.updateForm.Visible = v;
				}
			}
			catch (Exception ex)
			{
				string[] lines = { ex.Source.ToString(), ex.Message.ToString(), ex.StackTrace.ToString() };
				File.AppendAllLines(install_path + "\\Logs\\error.log", lines);
			}
		}

		public static void setHideFlag_GUI(bool v)
		{
			try
			{
				if (main_W == null || main_W.IsDisposed) return;
				// Although hideFlag is static, it changes only while a live window exists.
				BrowserForm.hideFlag = v;

			}
			catch (Exception ex)
			{
				string[] lines = { ex.Source.ToString(), ex.Message.ToString(), ex.StackTrace.ToString() };
				File.AppendAllLines(install_path + "\\Logs\\error.log", lines);
			}
		}

		public static void show_GUI()
		{
			try
			{
				if (main_W == null || main_W.IsDisposed) return;
				// While BrowserForm.updateFlag is set, the update form comes forward in place of
				// the main window.
				if (BrowserForm.updateFlag)
				{
					main_W.updateForm.Activate();
					main_W.updateForm.Visible = true;
				}
				else main_W.Activate();
			}
			catch (Exception ex)
			{
				string[] lines = { ex.Source.ToString(), ex.Message.ToString(), ex.StackTrace.ToString() };
				File.AppendAllLines(install_path + "\\Logs\\error.log", lines);
			}
		}

		public static void deinit_GUI()
		{
			try
			{
				// Unlike the calls above, this uses main_W directly, so a null window makes the
				// first call throw and the exception is logged. User data is saved before Deinit
				// and Close run.
				main_W.save_user_data();
				main_W.Deinit();
				main_W.Close();

			}
			catch (Exception ex)
			{
				string[] lines = { ex.Source.ToString(), ex.Message.ToString(), ex.StackTrace.ToString() };
				File.AppendAllLines(install_path + "\\Logs\\error.log", lines);
			}
		}


		public static void set_HistoryData([MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] int[] xarr_ticket, int Larr_ticket,
											[MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3)] int[] xarr_magicN, int Larr_magicN,
											[MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 5)] long[] xarr_open_time, int Larr_open_time,
											[MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 7)] double[] xarr_open_price, int Larr_open_price,
											[MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 9)] long[] xarr_close_time, int Larr_close_time,
											[MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 11)] double[] xarr_close_price, int Larr_close_price,
											[MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 13)] ushort[] xarr_symbol, int Larr_symbol,
											[MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 15)] int[] xarr_type, int Larr_type,
											[MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 17)] double[] xarr_lots, int Larr_lots,
											[MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 19)] double[] xarr_profit, int Larr_profit,
											[MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 21)] double[] xarr_TP, int Larr_TP,
											[MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 23)] double[] xarr_SL, int Larr_SL,
											[MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 25)] double[] xarr_swap, int Larr_swap,
											[MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 27)] long[] xarr_exp, int Larr_exp,
											[MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 29)] double[] xarr_comm, int Larr_comm,
											[MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 31)] ushort[] xarr_comment, int Larr_comment,
											[MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 33)] double[] xsymbol_arr_tickSize, int Lsymbol_arr_tickSize,
											[MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 35)] double[] xsymbol_arr_pointValue, int Lsymbol_arr_pointValue,
											[MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 37)] int[] xsymbol_arr_digits, int Lsymbol_arr_digits)
		{
			try
			{

				// Runs before the loop, ahead of any setInitialDeposit or addOrderToHistory. The
				// loop count comes from Larr_ticket alone: every other array is read at the same
				// i, and the symbol and comment buffers at idx(i, j).
				main_W.initialize_Orders();
				for (int i = 0; i < Larr_ticket; i++)
				{
					Order o = new Order();
					o.Ticket = (int)xarr_ticket.GetValue(i);
					o.MagicNumber = (int)xarr_magicN.GetValue(i);
					o.OpenTime = (long)xarr_open_time.GetValue(i);
					o.OpenPrice = (double)xarr_open_price.GetValue(i);
					// The host passes a single open time, so the original open time takes the same
					// value.
					o.OriginalOpenTime = o.OpenTime;
					o.CloseTime = (long)xarr_close_time.GetValue(i);
					o.ClosePrice = (double)xarr_close_price.GetValue(i);
					o.OrderType = (int)xarr_type.GetValue(i);
					o.Size = (double)xarr_lots.GetValue(i);
					o.PL = (double)xarr_profit.GetValue(i);
					o.TakeProfit = (double)xarr_TP.GetValue(i);
					o.StopLoss = (double)xarr_SL.GetValue(i);
					o.CommSwap = (double)xarr_swap.GetValue(i);
					o.Expiration = (long)xarr_exp.GetValue(i);
					o.Commision = (double)xarr_comm.GetValue(i);
					o.Symboldigits = (int)xsymbol_arr_digits.GetValue(i);
					o.SymbolpointValue = (double)xsymbol_arr_pointValue.GetValue(i);
					o.SymboltickSize = (double)xsymbol_arr_tickSize.GetValue(i);



					int j = 0;
					string str = "";
					// Reads the order's symbol as UTF-16 code units from its 100-slot row,
					// stopping at the first 0. For order 2, the characters sit at slots 200, 201,
					// .... A row with no 0 runs on into the next order's row.
					string ss = Char.ConvertFromUtf32((ushort)xarr_symbol.GetValue(idx(i, j)));
					while (ss != Char.ConvertFromUtf32(0))
					{
						str += ss;
						j++;
						ss = Char.ConvertFromUtf32((ushort)xarr_symbol.GetValue(idx(i, j)));
					}
					o.Symbol = str;


					j = 0;
					str = "";
					ss = Char.ConvertFromUtf32((ushort)xarr_comment.GetValue(idx(i, j)));
					while (ss != Char.ConvertFromUtf32(0))
					{
						str += ss;
						j++;
						ss = Char.ConvertFromUtf32((ushort)xarr_comment.GetValue(idx(i, j)));
					}
					// ':' and ',' are replaced here, so the "so;" test below matches comments that
					// arrived as "so:". For example, "so: 48%" becomes "so; 48%" and, with magic
					// number 0, gives MARGIN.
					o.Comment = str.Replace(':', ';').Replace(',', '.');

					// A positive magic number selects the ATS labels, and zero or a negative
					// number selects the plain ones. Any other comment falls back to ATS or
					// MANUAL.
					if (o.MagicNumber > 0)
					{
						if (String.Equals(o.Comment, "[sl]"))
							o.MCloseType = "ATS SL";
						else if (String.Equals(o.Comment, "[tp]"))
							o.MCloseType = "ATS TP";
						else if (o.Comment.Contains("so;"))
							o.MCloseType = "ATS MARGIN";
						else
							o.MCloseType = "ATS";
					}
					else
					{
						if (String.Equals(o.Comment, "[sl]"))
							o.MCloseType = "SL";
						else if (String.Equals(o.Comment, "[tp]"))
							o.MCloseType = "TP";
						else if (o.Comment.Contains("so;"))
							o.MCloseType = "MARGIN";
						else
							o.MCloseType = "MANUAL";
					}

					o.MTimeSpan = o.CloseTime - o.OpenTime;
					// Only a balance record at position 0 becomes the initial deposit. Later
					// balance or credit records are not pending, so they join the history along
					// with the trades, while pending orders (OP_ codes 2 to 5) are dropped.
					if (i == 0 && o.OrderType == OrderTypes.OP_BALANCE)
					{
						main_W.setInitialDeposit(o.PL);
					}
					else
					{
						if (!o.isPendingOrder()) main_W.addOrderToHistory(o);
					}


				}

			}
			catch (Exception ex)
			{
				// An exception ends the loop, and the orders already added stay in place;
				// Larr_ticket is logged with the error.
				string[] lines = { ex.Source.ToString(), ex.Message.ToString(), ex.StackTrace.ToString(), Larr_ticket.ToString() };
				File.AppendAllLines(install_path + "\\Logs\\error.log", lines);
			}
		}

		public static int idx(int a, int b)
		{

			// Each order owns 100 consecutive slots in a string buffer, so idx(3, 7) = 307.
			int shift = 100;
			return a * shift + b;
		}

		public static string RemoveWhitespace(this string input)
		{
			// Removes every char for which Char.IsWhiteSpace is true, inside the text as well as
			// at the ends.
			return new string(input.ToCharArray().Where(c => !Char.IsWhiteSpace(c)).ToArray());
		}

		public static string DecodeUrlString(string url)
		{
			string newUrl;
			// Unescapes until the text stops changing, so double-encoded input is fully decoded:
			// "a%2520b" becomes "a%20b" and then "a b". '+' turns into a space only after that, so
			// an escaped %2B also ends up as a space.
			while ((newUrl = Uri.UnescapeDataString(url)) != url)
				url = newUrl;
			return newUrl.Replace('+', ' ');
		}

		/// <summary>
		/// The vendor's servers. When the environment variable MTQA_SERVER is set, for example
		/// "http://127.0.0.1:8085", it takes the place of the URL's scheme and host and the path is
		/// kept; unset, the URL stays as written.
		/// </summary>
		public static string ServerUrl(string url)
		{
			string server = Environment.GetEnvironmentVariable("MTQA_SERVER");
			if (string.IsNullOrEmpty(server)) return url;
			// Trailing slashes on the variable are trimmed because PathAndQuery starts with '/'.
			// The query is kept and any fragment is dropped; url must be absolute, or the Uri
			// constructor throws.
			return server.TrimEnd('/') + new Uri(url).PathAndQuery;
		}

		public static MemoryStream GenerateStreamFromString(string value)
		{
			// null gives an empty stream. The bytes are UTF-8 with no byte-order mark, and the
			// stream sits at position 0.
			return new MemoryStream(Encoding.UTF8.GetBytes(value ?? ""));
		}

		public static Stream ToStream(this string str)
		{
			MemoryStream stream = new MemoryStream();
			// The buffer size is the UTF-8 byte count, at least 1, while the stream itself is
			// written as UTF-16. The writer leaves the stream open so it can be rewound and returned.
			StreamWriter writer = new StreamWriter(stream, System.Text.Encoding.Unicode, Math.Max(ToCharArray(str).Length, 1), true);
			writer.Write(str);
			writer.Flush();
			// Rewinds so that readers start at the beginning, which holds the UTF-16 byte-order
			// mark the writer emits before the text.
			stream.Seek(0, System.IO.SeekOrigin.Begin);
			return stream;
		}

		public static byte[] ToCharArray(this string str)
		{
			// Returns UTF-8 bytes, so "é" gives 2. Written as str.ToCharArray(), a call binds to
			// String's own instance method rather than this extension; ToStream calls it in static
			// form, which reaches this method.
			return Encoding.UTF8.GetBytes(str);
		}

		public static Dictionary<string, string> parseURL(string str)
		{
			if (str == null || str == "") return new Dictionary<string, string>();

			// Collapses "&&" pairs from left to right, so "a=1&&b=2" splits into two pieces; a run
			// of three still leaves an empty piece.
			str = str.Replace("&&", "&");

			List<string> strs = str.Split('&').ToList();

			var dict = new Dictionary<string, string>();

			foreach (string s in strs)
			{
				// Splits on the first '=' only, so "b=x=y" stores key b with value x=y; values are
				// not URL-decoded.
				var res = s.Split(new[] { '=' }, 2);
				// Add throws on a repeated key. A piece with no '=' has no res[1], so it throws as
				// well, and nothing here catches either exception.
				dict.Add(res[0], res[1]);
			}
			return dict;
		}

	}
}
