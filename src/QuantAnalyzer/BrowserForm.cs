/*
 * Hosts a Chromium browser control in a Windows Forms window and answers the page's data requests
 * with JSON built from a shared list of trading orders. The constructor first checks a server for
 * a newer release. It then loads and rotates the encrypted per-day counters and the settings, may
 * fetch and unpack a data archive, and initializes Chromium once per process. Finally it maps
 * fixed endpoint URLs to canned JSON files and to the banner settings built from config.xml. The
 * caller fills the static order history through initialize_Orders and addOrderToHistory before the
 * static Create...JSON methods run; each of those reads history_orders, initial_deposit and
 * user_settings, builds a ResultsGroup, computes statistics and writes its reply with a
 * JsonTextWriter. Closing the window only hides it unless the application itself is exiting.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using CefSharp;
using CefSharp.WinForms;
using Newtonsoft.Json;
using QuantAnalyzer.Stats;
using QuantAnalyzer.Stats.Overview;
using QuantAnalyzer.Stats.TradeAnalysis;


namespace QuantAnalyzer
{
    /// <summary>
    /// The static fields below are shared between this form instance and the static JSON builders,
    /// so a process has one order history, one deposit value and one settings map no matter how
    /// many forms exist.
    /// </summary>
    public class BrowserForm : Form
    {
        private System.Windows.Forms.ContextMenu cm;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem menuItem4;
        private System.Windows.Forms.MenuItem menuItem5;
        private System.Windows.Forms.MenuItem menuItem6;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.MenuItem menuItem3;
        /// <summary>
        /// Set to the executable's folder during the first Chromium initialization and then
        /// replaced by the constructor argument; Deinit clears it to an empty string.
        /// </summary>
        static private string terminal_path;
        private TableLayoutPanel tableLayoutPanel1;
        private BindingSource constantsBindingSource1;
        private IContainer components;
        private BindingSource constantsBindingSource;
        private ChromiumWebBrowser chromeBrowser;
        /// <summary>
        /// True between a mouse down and the next mouse up on the layout panel; while it is true,
        /// mouse moves drag the window.
        /// </summary>
        private bool mouseDownFlag = false;
        /// <summary>
        /// mouseinX and mouseinY hold the cursor's offset from the form's top-left corner, captured
        /// on mouse down; mouseX and mouseY hold the form position computed from it on each move.
        /// </summary>
        private int mouseX, mouseY, mouseinX, mouseinY;
        /// <summary>
        /// The order list read by every static JSON builder; it stays null until initialize_Orders
        /// runs and is set back to null by Deinit, so a builder called outside that window fails
        /// and returns "{}".
        /// </summary>
        public static List<Order> history_orders = null;
        /// <summary>
        /// Added to the sum of balance operations to get the starting capital in overview and
        /// equity-chart requests.
        /// </summary>
        public static double initial_deposit = 0;
        /// <summary>
        /// Stored through setAccountCurrency and reset to empty by the constructor.
        /// </summary>
        private string accountcurrency = "";
        /// <summary>
        /// Reset by the constructor and otherwise changed only through setRefreshFlag and read
        /// through getRefreshFlag.
        /// </summary>
        public static bool refreshFlag = false;
        /// <summary>
        /// Becomes true only when the form closes because the application is exiting; read through
        /// getExitFlag.
        /// </summary>
        private bool exitFlag = false;
        /// <summary>
        /// True when update_available found a different server version; while it is true,
        /// setVisible never shows the form.
        /// </summary>
        public static bool updateFlag = false;
        /// <summary>
        /// Set when the user closes the window, which only hides it, and cleared again by
        /// setVisible(true).
        /// </summary>
        public static bool hideFlag = false;
        /// <summary>
        /// Outer key is a date in "dd.MM.yyyy" form, inner key an item id, and the tuple holds two
        /// counts that send_user_data reports as views and clicks.
        /// </summary>
        public static Dictionary<string, Dictionary<string, Tuple<int, int>>> user_data;
        /// <summary>
        /// Four boolean options. The three grouping switches are summed by the JSON builders to
        /// decide whether per-symbol results are offered, and filterBalanceOrders decides whether
        /// balance operations are left out of equity charts.
        /// </summary>
        public static Dictionary<string, bool> user_settings;
        // embeded files:
        private string meqloadLastSettings;
        /// <summary>
        /// These strings hold the canned JSON read from the responses folder in the constructor;
        /// each is served unchanged for one fixed URL.
        /// </summary>
        private string mgetAll;
        private string mgetCommon;
        private string mgetColumns;
        private string mgetOverviewContent;
        private string mgetPerformanceSettings;
        private string mgetSettings;
        private string mgetTemplates;
        private string mgetTypes;
        private string mgetViews;
        private string mlist;
        /// <summary>
        /// Built by parseXmlConfig during InitializeAppData rather than read from a file, so it
        /// must be set before the constructor registers it as the loadSettings reply.
        /// </summary>
        private string mprloadSettings;
        private string msaveSetting;
        private string mtrloadLastSettings;
        /// <summary>
        /// Created only when update_available finds a different version; it receives the flattened
        /// update description.
        /// </summary>
        public AutoUpdateForm updateForm;
        /// <summary>
        /// Created and made visible at the start of update_available and hidden again once no
        /// update is pending.
        /// </summary>
        public InfoUpdateForm infoUpdateForm;
        /// <summary>
        /// Shown while startup work runs and hidden in BrowserForm_Load once the form has loaded.
        /// </summary>
        public InfoInitializeForm infoInitializeForm;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.cm = new ContextMenu();
            this.menuItem1 = new MenuItem();
            this.menuItem4 = new MenuItem();
            this.menuItem5 = new MenuItem();
            this.menuItem6 = new MenuItem();
            this.menuItem2 = new MenuItem();
            this.menuItem3 = new MenuItem();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.constantsBindingSource1 = new BindingSource(this.components);
            this.constantsBindingSource = new BindingSource(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.constantsBindingSource1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.constantsBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // cm
            // 
            this.cm.MenuItems.AddRange(new MenuItem[] {
            this.menuItem1,
            this.menuItem2,
            this.menuItem3});
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 0;
            this.menuItem1.MenuItems.AddRange(new MenuItem[] {
            this.menuItem4,
            this.menuItem5,
            this.menuItem6});
            this.menuItem1.Text = "Files";
            // 
            // menuItem4
            // 
            this.menuItem4.Index = 0;
            this.menuItem4.Text = "Train";
            // 
            // menuItem5
            // 
            this.menuItem5.Index = 1;
            this.menuItem5.Text = "Save";
            // 
            // menuItem6
            // 
            this.menuItem6.Index = 2;
            this.menuItem6.Text = "Loadf";
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 1;
            this.menuItem2.Text = "Test";
            // 
            // menuItem3
            // 
            this.menuItem3.Index = 2;
            this.menuItem3.Text = "Exit";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(565, 298);
            this.tableLayoutPanel1.TabIndex = 3;
            this.tableLayoutPanel1.MouseDown += new MouseEventHandler(this.tableLayoutPanel1_MouseDown);
            this.tableLayoutPanel1.MouseMove += new MouseEventHandler(this.tableLayoutPanel1_MouseMove);
            this.tableLayoutPanel1.MouseUp += new MouseEventHandler(this.tableLayoutPanel1_MouseUp);
            // 
            // BrowserForm
            // 
            if (!Cef.IsInitialized)
            {
                try
                {
                    // Get full path to exe
                    terminal_path = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().EscapedCodeBase).LocalPath);
                    Environment.CurrentDirectory = Path.Combine(terminal_path, "..\\Files");

                    CefSharpSettings.SubprocessExitIfParentProcessClosed = true;
                    CefSharpSettings.ShutdownOnExit = true;

                    Cef.EnableHighDPISupport();
                    var settings = new CefSharp.WinForms.CefSettings()
                    {
                        CachePath = @"C:\MTQuantAnalyzer\Cache",
                    };

                    FileInfo log = new FileInfo(@"C:\MTQuantAnalyzer\Logs\chromium.log");
                    log.Directory.Create();
                    if (File.Exists(@"C:\MTQuantAnalyzer\Logs\chromium.log")) { File.Delete(@"C:\MTQuantAnalyzer\Logs\chromium.log"); }
                    if (File.Exists(@"C:\MTQuantAnalyzer\Logs\error.log")) { File.Delete(@"C:\MTQuantAnalyzer\Logs\error.log"); }

                    settings.LogFile = @"C:\MTQuantAnalyzer\Logs\chromium.log";
                    settings.LogSeverity = CefSharp.LogSeverity.Error;

                    settings.RegisterScheme(new CefCustomScheme
                    {
                        SchemeName = "customfileprotocol",
                        DomainName = "cefsharp",
                        SchemeHandlerFactory = new CefSharp.SchemeHandler.FolderSchemeHandlerFactory(@"C:\MTQuantAnalyzer\Resources", null, "cefsharp", "MTANALYZER/index.html", FileShare.Read)
                    });

                    settings.BrowserSubprocessPath = @"C:\MTQuantAnalyzer\Apps\WebBrowser\resources\cefsharp\CefSharp.BrowserSubprocess.exe";
                    settings.LocalesDirPath = @"C:\MTQuantAnalyzer\Apps\WebBrowser\resources\cefsharp\locales";
                    settings.ResourcesDirPath = @"C:\MTQuantAnalyzer\Apps\WebBrowser\resources\cefsharp";
                    settings.PackLoadingDisabled = false;

                    CefLibraryHandle libraryHandle = new CefLibraryHandle(@"C:\MTQuantAnalyzer\Apps\WebBrowser\resources\cefsharp\libcef.dll");
                    settings.CefCommandLineArgs.Add("enable-media-stream", "1"); //Enable WebRTC

                    settings.DisableGpuAcceleration(); 
                    CefSharp.DependencyChecker.AssertAllDependenciesPresent(null, settings.LocalesDirPath, settings.ResourcesDirPath, false, settings.BrowserSubprocessPath);
                    Cef.Initialize(settings, performDependencyCheck: true, browserProcessHandler: null);
                    libraryHandle.Dispose();
                }
                catch (Exception ex)
                {
                    string[] str = { ex.Source.ToString(), ex.Message.ToString(), ex.StackTrace.ToString() };
                    File.AppendAllLines(@"C:\MTQuantAnalyzer\Logs\error.log", str);
                }
            }

            chromeBrowser = new CefSharp.WinForms.ChromiumWebBrowser("customfileprotocol://cefsharp/MTANALYZER/index.html", null)
            {
                Dock = System.Windows.Forms.DockStyle.Fill,
                RequestHandler = new BrowserRequestHandler()
            };

            this.tableLayoutPanel1.Controls.Add(this.chromeBrowser);

            this.BackColor = System.Drawing.SystemColors.InactiveCaption;
            this.ClientSize = new System.Drawing.Size(1000, 600);
            this.ContextMenu = this.cm;
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "BrowserForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.BrowserForm_FormClosing);
            this.Load += new System.EventHandler(this.BrowserForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.constantsBindingSource1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.constantsBindingSource)).EndInit();
            this.ResumeLayout(false);
        }

        # region QAComunication
        /// <summary>
        /// The call order matters here. update_available creates infoInitializeForm,
        /// InitializeAppData produces mprloadSettings and user_settings, and InitializeComponent
        /// creates chromeBrowser, all before the resource handlers below are registered against
        /// that browser.
        /// </summary>
        public BrowserForm(string tpath)
        {
            // The update check and the downloads below log their failures into the Logs folder.
            new FileInfo(@"C:\MTQuantAnalyzer\Logs\error.log").Directory.Create();
            // Shows the update-info form while it checks; on a version mismatch it also builds
            // updateForm and returns true.
            bool mustUpdate = update_available();

            if (mustUpdate)
            {
                // Keeps setVisible from ever showing this form while an update is pending.
                updateFlag = true;
            }
            else
            {
                updateFlag = false;
                // Shown again even though update_available may already have shown it;
                // BrowserForm_Load hides it once the form has loaded.
                infoInitializeForm.Visible = true;
                infoInitializeForm.Show();
            }

            // Loads or rotates the counters, reads the settings, may download new data, and builds
            // mprloadSettings for the loadSettings handler below.
            InitializeAppData();
            // Runs after InitializeAppData so that the later Chromium setup and browser creation
            // see the settings already loaded.
            InitializeComponent();
            // InitializeComponent leaves the form borderless; from here on it is a normal
            // resizable window with its caption buttons.
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.MaximizeBox = true;
            this.MinimizeBox = true;
            this.ControlBox = true;
            // Resets flags that are static and could still hold values left by an earlier form in
            // the same process.
            refreshFlag = false;
            exitFlag = false;
            accountcurrency = "";
            // Replaces the executable folder recorded during Chromium initialization with the
            // caller's path.
            terminal_path = tpath;

            //------------Embeded responses-------------
            mgetSettings = File.ReadAllText(@"C:\MTQuantAnalyzer//Resources//responses//getSettings.json", System.Text.Encoding.UTF8);
            // Each file is decoded as UTF-8 and kept as a string. None of these reads is guarded,
            // so a missing file throws out of the constructor.
            mlist = File.ReadAllText(@"C:\MTQuantAnalyzer//Resources//responses//list.json", System.Text.Encoding.UTF8);
            mgetCommon = File.ReadAllText(@"C:\MTQuantAnalyzer//Resources//responses//getCommon.json", System.Text.Encoding.UTF8);
            mgetColumns = File.ReadAllText(@"C:\MTQuantAnalyzer//Resources//responses//getColumns.json", System.Text.Encoding.UTF8);
            mgetAll = File.ReadAllText(@"C:\MTQuantAnalyzer//Resources//responses//getAll.json", System.Text.Encoding.UTF8);
            mgetViews = File.ReadAllText(@"C:\MTQuantAnalyzer//Resources//responses//getViews.json", System.Text.Encoding.UTF8);
            mgetPerformanceSettings = File.ReadAllText(@"C:\MTQuantAnalyzer//Resources//responses//getPerformanceSettings.json", System.Text.Encoding.UTF8);
            mgetTemplates = File.ReadAllText(@"C:\MTQuantAnalyzer//Resources//responses//getTemplates.json", System.Text.Encoding.UTF8);
            mgetTypes = File.ReadAllText(@"C:\MTQuantAnalyzer//Resources//responses//getTypes.json", System.Text.Encoding.UTF8);
            meqloadLastSettings = File.ReadAllText(@"C:\MTQuantAnalyzer//Resources//responses//eqloadLastSettings.json", System.Text.Encoding.UTF8);
            mtrloadLastSettings = File.ReadAllText(@"C:\MTQuantAnalyzer//Resources//responses//trloadLastSettings.json", System.Text.Encoding.UTF8);
            mgetOverviewContent = File.ReadAllText(@"C:\MTQuantAnalyzer//Resources//responses//getOverviewContent.json", System.Text.Encoding.UTF8);
            msaveSetting = File.ReadAllText(@"C:\MTQuantAnalyzer//Resources//responses//saveSetting.json", System.Text.Encoding.UTF8);

            // RegisterResourceHandler answers one exact URL with a fixed stream, so a page request
            // is served only when its address matches the string character for character.
            // loadSettings serves the JSON built from config.xml, or "{}" when there is none.
            chromeBrowser.RegisterResourceHandler("customfileprotocol://cefsharp/project/loadSettings", QuantAnalyzer.GenerateStreamFromString(mprloadSettings), "application/json");
            // Only this exact query string is answered; a saveSetting request with any other key
            // or value does not match this handler.
            chromeBrowser.RegisterResourceHandler("customfileprotocol://cefsharp/main/saveSetting?key=skin&value=Light+skin", QuantAnalyzer.GenerateStreamFromString(msaveSetting), "application/json");
            chromeBrowser.RegisterResourceHandler("customfileprotocol://cefsharp/main/getSettings", QuantAnalyzer.GenerateStreamFromString(mgetSettings), "application/json");
            chromeBrowser.RegisterResourceHandler("customfileprotocol://cefsharp/language/list", QuantAnalyzer.GenerateStreamFromString(mlist), "application/json");
            chromeBrowser.RegisterResourceHandler("customfileprotocol://cefsharp/main/getCommon", QuantAnalyzer.GenerateStreamFromString(mgetCommon), "application/json");
            chromeBrowser.RegisterResourceHandler("customfileprotocol://cefsharp/main/getColumns", QuantAnalyzer.GenerateStreamFromString(mgetColumns), "application/json");
            chromeBrowser.RegisterResourceHandler("customfileprotocol://cefsharp/tradelistviews/getViews", QuantAnalyzer.GenerateStreamFromString(mgetViews), "application/json");
            chromeBrowser.RegisterResourceHandler("customfileprotocol://cefsharp/constants/getAll", QuantAnalyzer.GenerateStreamFromString(mgetAll), "application/json");
            chromeBrowser.RegisterResourceHandler("customfileprotocol://cefsharp/main/getPerformanceSettings", QuantAnalyzer.GenerateStreamFromString(mgetPerformanceSettings), "application/json");
            chromeBrowser.RegisterResourceHandler("customfileprotocol://cefsharp/overview/getTemplates", QuantAnalyzer.GenerateStreamFromString(mgetTemplates), "application/json");
            chromeBrowser.RegisterResourceHandler("customfileprotocol://cefsharp/equitychart/loadLastSettings", QuantAnalyzer.GenerateStreamFromString(meqloadLastSettings), "application/json");
            chromeBrowser.RegisterResourceHandler("customfileprotocol://cefsharp/tradeanalysis/getTypes", QuantAnalyzer.GenerateStreamFromString(mgetTypes), "application/json");
            // The overview content registered here is the static file; the per-request overview
            // HTML is produced by CreategetOverviewContentJSON.
            chromeBrowser.RegisterResourceHandler("customfileprotocol://cefsharp/overview/getOverviewContent", QuantAnalyzer.GenerateStreamFromString(mgetOverviewContent), "application/json");
            chromeBrowser.RegisterResourceHandler("customfileprotocol://cefsharp/tradeanalysis/loadLastSettings", QuantAnalyzer.GenerateStreamFromString(mtrloadLastSettings), "application/json");
       }
        /// <summary>
        /// Clears the shared order history and path, releases StatsComputer state and shuts
        /// Chromium down; CefSharp cannot be initialized again in the same process after
        /// Cef.Shutdown.
        /// </summary>
        public void Deinit()
        {
            try
            {
                history_orders = null;
                terminal_path = "";
                // Runs before Cef.Shutdown; an exception here skips the shutdown and goes straight
                // to the log.
                StatsComputer.Deinit();
                Cef.Shutdown();
            }
            catch (Exception ex)
            {
                // Appended, unlike the WriteAllLines calls elsewhere in this class that replace
                // the log file.
                string[] str = { ex.Source.ToString(), ex.Message.ToString(), ex.StackTrace.ToString() };
                File.AppendAllLines(@"C:\MTQuantAnalyzer\Logs\error.log", str);
            }
        }
        /// <summary>
        /// Returns true only when the downloaded update description has a leaf named version whose
        /// text differs from QuantAnalyzer.QA_version. A missing version leaf, an equal version or
        /// any exception returns false.
        /// </summary>
        bool update_available()
        {
            // Both info forms are created here, so the constructor's later use of
            // infoInitializeForm depends on this method running first.
            infoUpdateForm = new InfoUpdateForm();
            infoUpdateForm.Visible = true;
            infoInitializeForm = new InfoInitializeForm();
            infoInitializeForm.Visible = false;

            string xml = "";

            try
            {
                // ServicePointManager.SecurityProtocol is process-wide, so this also governs every
                // later WebClient request in the process until another assignment changes it.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls |
                       SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

                using (var wb = new WebClient())
                {
                    xml = wb.DownloadString(QuantAnalyzer.ServerUrl("https://updates.example/ninstall/mtqa/update_info.xml"));
                }

                // Flattens the XML into leaf-name to text pairs; repeated leaf names get numeric
                // suffixes.
                var nodes = ParseXmlData(xml);

                // The comparison is plain string equality, not ordering: a server version of 1.2
                // against a local 1.3 still counts as an update.
                if (nodes.ContainsKey("version") && !nodes["version"].Equals(QuantAnalyzer.QA_version))
                {
                    // Returns with infoUpdateForm still visible; updateFlag then keeps this form
                    // hidden.
                    updateForm = new AutoUpdateForm(nodes);
                    return true;
                }
                else
                {
                    // No update: swap the update-info form for the initialization form.
                    infoUpdateForm.Visible = false;
                    infoInitializeForm.Visible = true;
                    infoInitializeForm.Show();
                    return false;
                }
            }
            catch (Exception ex)
            {
                // WriteAllLines replaces error.log, so after this only the most recent error from
                // this path is kept.
                string[] str = { ex.Source.ToString(), ex.Message.ToString(), ex.StackTrace.ToString() };
                File.WriteAllLines(@"C:\MTQuantAnalyzer\Logs\error.log", str);
                // On failure only the update form is hidden; the constructor shows the
                // initialization form because this returns false.
                infoUpdateForm.Visible = false;
                return false;
            }
        }
        /// <summary>
        /// Replaces data.bin with user_data serialized to compact JSON, encrypted by FileProtector
        /// and turned into bytes by QuantAnalyzer.ToCharArray. InitializeAppData reverses these
        /// steps when reading the file. No exception is caught here.
        /// </summary>
        public void save_user_data()
        {
            // File.Delete does nothing when the file is absent, so the first save also works; a
            // missing data folder still throws.
            File.Delete(@"C:\MTQuantAnalyzer\Resources\MTANALYZER\data\data.bin");
            File.WriteAllBytes(@"C:\MTQuantAnalyzer\Resources\MTANALYZER\data\data.bin", QuantAnalyzer.ToCharArray(FileProtector.Encrypt(JsonConvert.SerializeObject(user_data, Newtonsoft.Json.Formatting.None))));
        }
        /// <summary>
        /// Posts the counts stored under the last date key of user_data and returns true only when
        /// the reply text contains "success". Any exception, including an empty user_data, is
        /// logged and returns false.
        /// </summary>
        public bool send_user_data()
        {
            bool success = false;
           
            try
            {
                // Converts the "dd.MM.yyyy" key to seconds through SQTime.parseToSeconds and sends
                // it as text.
                string date = SQTime.parseToSeconds(user_data.Keys.Last(), "dd.MM.yyyy").ToString();
                // The body is assembled by hand as a JSON array, one object per id.
                string body = "[";

                foreach (var item in user_data[user_data.Keys.Last()])
                {
                    // Ids are written without quotes, so numeric ids are needed for the body to be
                    // valid JSON. For example, entries "12" → (3, 1) and "15" → (0, 2) produce
                    // [{"id":12,"views":3,"clicks":1},{"id":15,"views":0,"clicks":2}].
                    body += "{\"id\":" + item.Key + ",\"views\":" + item.Value.Item1.ToString() + ",\"clicks\":" + item.Value.Item2.ToString() + "},";
                }
                // Drops the trailing comma; with no entries the body stays "[" and becomes "[]".
                if (body.EndsWith(",")) { body = body.Remove(body.Length - 1); }
                body += "]";
          
                // This list leaves out Ssl3, unlike the one in update_available.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls |
                       SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

                using (var wb = new WebClient())
                {
                    // Sent as form fields: t carries the date in seconds, b carries the JSON
                    // array.
                    var data = new NameValueCollection
                    {
                        ["t"] = date,
                        ["b"] = body
                    };

                    // UploadValues sends the collection as a form-encoded POST and returns the raw
                    // reply bytes.
                    var response = wb.UploadValues(QuantAnalyzer.ServerUrl("https://api.vendor.example/recheck/mtqa"), data);
                    // The reply is decoded with the system's default code page before the
                    // substring test.
                    var responseString = Encoding.Default.GetString(response);

                    if (responseString.Contains("success")) { success = true; }
                    else { success = false; }
                }
                return success;
            }
            catch (Exception ex)
            {
                string[] str = { ex.Source.ToString(), ex.Message.ToString(), ex.StackTrace.ToString() };
                File.WriteAllLines(@"C:\MTQuantAnalyzer\Logs\error.log", str);
                return false;
            }
        }

        /// <summary>
        /// Sets defaults, then reconciles them with data.bin and settings.bin, decides whether to
        /// fetch the data archive, and finally builds the loadSettings JSON. Every exception is
        /// logged rather than rethrown, so the constructor continues with whatever state was
        /// reached.
        /// </summary>
        public void InitializeAppData()
        {
            // data init
            user_data = new Dictionary<string, Dictionary<string, Tuple<int, int>>>()
            {
                { DateTime.Now.ToString("dd.MM.yyyy"), new Dictionary<string, Tuple<int, int>>() }
            };
            user_settings = new Dictionary<string, bool>()
            {
                { "filterBalanceOrders", true },
                { "tradesByComments", false },
                { "tradesByMagicNumbers", false },
                { "tradesBySymbols", true }
            };

            string dec_data;
            // hacked marks a stored negative count; download decides whether the archive is
            // fetched; sent records whether the previous day's counts were delivered in this call.
            bool hacked = false;
            bool download = true;
            bool downloaded = false;
            bool sent = false;

            try
            {
                // First run: store the empty today-only map. download stays true, so the archive
                // is fetched.
                if (!File.Exists(@"C:\MTQuantAnalyzer\Resources\MTANALYZER\data\data.bin"))
                {
                    File.WriteAllBytes(@"C:\MTQuantAnalyzer\Resources\MTANALYZER\data\data.bin", QuantAnalyzer.ToCharArray(FileProtector.Encrypt(JsonConvert.SerializeObject(user_data, Newtonsoft.Json.Formatting.None))));
                }
                else
                {
                    // Reverses save_user_data: raw bytes, then a UTF-8 string, then
                    // FileProtector.Decrypt.
                    dec_data = FileProtector.Decrypt(System.Text.Encoding.UTF8.GetString(File.ReadAllBytes(@"C:\MTQuantAnalyzer\Resources\MTANALYZER\data\data.bin")));

                    try
                    {
                        user_data = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, Tuple<int, int>>>>(dec_data);

                        // Every count of every date is checked; one negative value is enough to
                        // discard the whole file.
                        foreach (KeyValuePair<string, Dictionary<string, Tuple<int, int>>> first_kvp in user_data)
                        {
                            foreach (KeyValuePair<string, Tuple<int, int>> second_kvp in first_kvp.Value)
                            {
                                if (second_kvp.Value.Item1 < 0 || second_kvp.Value.Item2 < 0) { hacked = true; }
                            }
                        }

                        if (hacked)
                        {
                            // Stored data with a negative count is dropped and replaced by an
                            // empty map for today, written back immediately.
                            user_data = new Dictionary<string, Dictionary<string, Tuple<int, int>>>()
                            {
                                { DateTime.Now.ToString("dd.MM.yyyy"), new Dictionary<string, Tuple<int, int>>() }
                            };
                            File.Delete(@"C:\MTQuantAnalyzer\Resources\MTANALYZER\data\data.bin");
                            File.WriteAllBytes(@"C:\MTQuantAnalyzer\Resources\MTANALYZER\data\data.bin", QuantAnalyzer.ToCharArray(FileProtector.Encrypt(JsonConvert.SerializeObject(user_data, Newtonsoft.Json.Formatting.None))));
                        }
                        else
                        {
                            string today = DateTime.Now.ToString("dd.MM.yyyy");

                            // A file whose dates do not include today is from an earlier day: its
                            // counts are reported and then discarded.
                            if (!user_data.ContainsKey(today))
                            {
                                // Sending reads the last key of the stored map, which is still the
                                // old data at this point.
                                sent = send_user_data();
                                user_data = new Dictionary<string, Dictionary<string, Tuple<int, int>>>()
                                {
                                    { DateTime.Now.ToString("dd.MM.yyyy"), new Dictionary<string, Tuple<int, int>>() }
                                };

                                // The file is removed but not rewritten here; save_user_data
                                // writes the new map later.
                                if (File.Exists(@"C:\MTQuantAnalyzer\Resources\MTANALYZER\data\data.bin")) { File.Delete(@"C:\MTQuantAnalyzer\Resources\MTANALYZER\data\data.bin"); }
                            }
                        }
                     
                        // The archive is skipped only when today's map exists, config.xml exists
                        // and nothing was sent in this call. Example: an old-day file whose counts
                        // were sent successfully gives sent = true, so the download runs; if
                        // sending failed, sent is false and an existing config.xml skips the
                        // download.
                        if (user_data.ContainsKey(DateTime.Now.ToString("dd.MM.yyyy")) && File.Exists(@"C:\MTQuantAnalyzer\Resources\MTANALYZER\data\config.xml") && !sent) { download = false; }
                    }
                    catch (Exception)
                    {
                        // Any failure while parsing or checking the stored data rewrites the file
                        // from the current user_data; download stays true.
                        File.Delete(@"C:\MTQuantAnalyzer\Resources\MTANALYZER\data\data.bin");
                        File.WriteAllBytes(@"C:\MTQuantAnalyzer\Resources\MTANALYZER\data\data.bin", QuantAnalyzer.ToCharArray(FileProtector.Encrypt(JsonConvert.SerializeObject(user_data, Newtonsoft.Json.Formatting.None))));
                    }
                }

                // settings.bin replaces the defaults as a whole, so it must contain all four keys;
                // parseXmlConfig and the JSON builders index them directly and throw on a missing
                // key.
                if (File.Exists(@"C:\MTQuantAnalyzer\Resources\MTANALYZER\data\settings.bin")) { user_settings = JsonConvert.DeserializeObject<Dictionary<string, bool>>(FileProtector.Decrypt(System.Text.Encoding.UTF8.GetString(File.ReadAllBytes(@"C:\MTQuantAnalyzer\Resources\MTANALYZER\data\settings.bin")))); }

                // Fetches update.zip with a 10-second timeout.
                if(download) { downloaded = downloadNewData(10); }
                // Only a completed download is unpacked.
                if(downloaded) { downloaded = unzipNewData(); }

                // Runs even when nothing was downloaded; it reads whatever config.xml is present.
                mprloadSettings = parseXmlConfig();
            }
            catch (Exception ex)
            {
                // WriteAllLines replaces error.log with this error.
                string[] str = { ex.Source.ToString(), ex.Message.ToString(), ex.StackTrace.ToString() };
                File.WriteAllLines(@"C:\MTQuantAnalyzer\Logs\error.log", str);
            }
        }
        /// <summary>
        /// Turns every leaf element of the XML into a name-to-text entry, ignoring attributes and
        /// nesting. Repeated names are made unique with a suffix: three &lt;id&gt; leaves become
        /// "id", "id_0" and "id_1".
        /// </summary>
        static Dictionary<string, string> ParseXmlData(string xml)
        {
            XDocument doc = XDocument.Parse(xml);
            Dictionary<string, string> nodeDictionary = new Dictionary<string, string>();

            // A leaf is any element without child elements, taken in document order; a root with
            // no children is itself a leaf.
            IEnumerable<XElement> leafNodes = doc.Descendants().Where(p => !p.HasElements);
            foreach (XElement elem in leafNodes)
            {
                // The counter restarts for each element, so the while loop walks past suffixes
                // already used by earlier duplicates.
                int count = 0;
                string name = elem.Name.LocalName;
                while (nodeDictionary.ContainsKey(name))
                    name = elem.Name.LocalName + "_" + count++;
                nodeDictionary.Add(name, elem.Value);
            }

            return nodeDictionary;
        }
        /// <summary>
        /// Builds the loadSettings reply: the four user settings, a banners object holding the
        /// rotation interval and the currently active items from config.xml, and a success message.
        /// Returns "{}" when config.xml is absent; a missing leaf or a malformed date throws to
        /// InitializeAppData.
        /// </summary>
        string parseXmlConfig()
        {
            string filepath = @"C:\MTQuantAnalyzer\Resources\MTANALYZER\data\config.xml";

            if(!File.Exists(filepath))
            {
                // Without config.xml the page receives an empty object, with neither settings nor
                // banners.
                return "{}";
            }

            string xml = File.ReadAllText(filepath);
            var nodes = ParseXmlData(xml);
            StringBuilder sb = new StringBuilder();

            using (JsonWriter jsonWriter = new JsonTextWriter(new StringWriter(sb)))
            {
                jsonWriter.Formatting = Newtonsoft.Json.Formatting.Indented;
                jsonWriter.WriteStartObject();
                jsonWriter.WritePropertyName("tradesBySymbols");
                // The four settings are indexed directly, so user_settings must contain every key.
                jsonWriter.WriteValue(user_settings["tradesBySymbols"]);
                jsonWriter.WritePropertyName("tradesByMagicNumbers");
                jsonWriter.WriteValue(user_settings["tradesByMagicNumbers"]);
                jsonWriter.WritePropertyName("tradesByComments");
                jsonWriter.WriteValue(user_settings["tradesByComments"]);
                jsonWriter.WritePropertyName("filterBalanceOrders");
                jsonWriter.WriteValue(user_settings["filterBalanceOrders"]);
                jsonWriter.WritePropertyName("banners");
                jsonWriter.WriteStartObject();
                jsonWriter.WritePropertyName("interval");
                // Minutes to milliseconds using the invariant culture: "1.5" becomes 90000.
                jsonWriter.WriteValue(Convert.ToInt32((Convert.ToDouble(nodes["topBannersInMinutes"], System.Globalization.CultureInfo.InvariantCulture) * 60000)));
                jsonWriter.WritePropertyName("items");
                jsonWriter.WriteStartArray();
                // Keys beginning with "id" mark banners. ToList takes a snapshot of the matching
                // keys before the loop.
                foreach (var item in nodes.Keys.Where(x => x.StartsWith("id")).ToList())
                {
                    // An unsuffixed id belongs to the first banner and pairs with the unsuffixed
                    // type, name, image, url, weight and date leaves.
                    if(!item.Contains("_"))
                    {
                        // Dates must use the pattern yyyy-MM-dd HH:mm:ss; any other text throws
                        // and aborts the whole reply.
                        DateTime from = DateTime.ParseExact(nodes["dateActiveFrom"], "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                        DateTime to = DateTime.ParseExact(nodes["dateActiveTo"], "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                        // Inactive banners are skipped with continue before any object is opened,
                        // so no empty entry is written.
                        if (SQTime.isBetween(DateTime.Now, from, to))
                        {
                            jsonWriter.WriteStartObject();
                            jsonWriter.WritePropertyName("id");
                            jsonWriter.WriteValue(Convert.ToInt32(nodes[item]));
                            jsonWriter.WritePropertyName("type");
                            jsonWriter.WriteValue(nodes["type"]);
                            jsonWriter.WritePropertyName("name");
                            jsonWriter.WriteValue(nodes["name"]);
                            jsonWriter.WritePropertyName("image");
                            // The image file name is made relative to the data folder that
                            // unzipNewData fills.
                            jsonWriter.WriteValue("../MTANALYZER/data/" + nodes["image"]);
                            jsonWriter.WritePropertyName("url");
                            jsonWriter.WriteValue(nodes["url"]);
                            jsonWriter.WritePropertyName("weight");
                            jsonWriter.WriteValue(Convert.ToInt32(nodes["weight"]));
                            jsonWriter.WritePropertyName("dateActiveFrom");
                            jsonWriter.WriteValue(nodes["dateActiveFrom"]);
                            jsonWriter.WritePropertyName("dateActiveTo");
                            jsonWriter.WriteValue(nodes["dateActiveTo"]);
                        }
                        else { continue; }
                    }
                    else
                    {
                        // The suffix is taken from the id key and reused for the sibling leaves:
                        // for "id_0" the fields come from "type_0", "name_0", and so on. Pairing
                        // by suffix only holds when every banner has the same set of leaves, so
                        // their duplicate counters advance together.
                        string key = "_" + item.Split('_').Last();
                        DateTime from = DateTime.ParseExact(nodes["dateActiveFrom" + key], "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                        DateTime to = DateTime.ParseExact(nodes["dateActiveTo" + key], "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                        if (SQTime.isBetween(DateTime.Now, from, to))
                        {
                            jsonWriter.WriteStartObject();
                            jsonWriter.WritePropertyName("id");
                            jsonWriter.WriteValue(Convert.ToInt32(nodes[item]));
                            jsonWriter.WritePropertyName("type");
                            jsonWriter.WriteValue(nodes["type" + key]);
                            jsonWriter.WritePropertyName("name");
                            jsonWriter.WriteValue(nodes["name" + key]);
                            jsonWriter.WritePropertyName("image");
                            jsonWriter.WriteValue("../MTANALYZER/data/" + nodes["image" + key]);
                            jsonWriter.WritePropertyName("url");
                            jsonWriter.WriteValue(nodes["url" + key]);
                            jsonWriter.WritePropertyName("weight");
                            jsonWriter.WriteValue(Convert.ToInt32(nodes["weight"+key]));
                            jsonWriter.WritePropertyName("dateActiveFrom");
                            jsonWriter.WriteValue(nodes["dateActiveFrom" + key]);
                            jsonWriter.WritePropertyName("dateActiveTo");
                            jsonWriter.WriteValue(nodes["dateActiveTo" + key]);
                        }
                        else { continue; }
                    }
                    // Closes the banner object; it is reached only when one was opened, because
                    // inactive banners leave the loop earlier.
                    jsonWriter.WriteEndObject();
                }
                jsonWriter.WriteEndArray();
                jsonWriter.WriteEndObject();
                // Written after the banners object is closed, as a sibling of it at the top level.
                jsonWriter.WritePropertyName("success");
                jsonWriter.WriteValue("Settings loaded");
                jsonWriter.WriteEndObject();
            }

            return sb.ToString();
        }
        /// <summary>
        /// Replaces the contents of the data folder with update.zip, keeping .zip and .bin files in
        /// place. Old files are moved to a temp folder first and moved back if extraction fails.
        /// The temp folder and the archive are deleted in every case.
        /// </summary>
        bool unzipNewData()
        {
            try
            {
                bool error = false;

                // CreateDirectory does nothing if the folder already exists.
                Directory.CreateDirectory(@"C:\MTQuantAnalyzer\Resources\MTANALYZER\data\temp");
                var files = Directory.GetFiles(@"C:\MTQuantAnalyzer\Resources\MTANALYZER\data\");

                foreach (string item in files)
                {
                    // Everything other than the archive and the .bin files (data.bin,
                    // settings.bin) is moved aside. ZipFile.ExtractToDirectory throws when a
                    // target file already exists, so old files would otherwise block the
                    // extraction.
                    if (!item.EndsWith(".zip") && !item.EndsWith(".bin"))
                    {
                        File.Move(item, @"C:\MTQuantAnalyzer\Resources\MTANALYZER\data\temp\" + Path.GetFileName(item));
                    }
                }

                // Throws if the archive is missing or holds a name that is still present, such as
                // one of the kept .bin files; the catch then restores the moved files.
                ZipFile.ExtractToDirectory(@"C:\MTQuantAnalyzer\Resources\MTANALYZER\data\update.zip", @"C:\MTQuantAnalyzer\Resources\MTANALYZER\data\");

                return error;
            }
            catch (Exception ex)
            {
                // Puts the moved-aside files back so config.xml and the images survive a failed
                // update.
                var temp_files = Directory.GetFiles(@"C:\MTQuantAnalyzer\Resources\MTANALYZER\data\temp\");
                foreach (string item in temp_files)
                {
                    File.Move(item, @"C:\MTQuantAnalyzer\Resources\MTANALYZER\data\" + Path.GetFileName(item));
                }

                string[] str = { ex.Source.ToString(), ex.Message.ToString(), ex.StackTrace.ToString() };
                File.WriteAllLines(@"C:\MTQuantAnalyzer\Logs\error.log", str);

                return false;
            }
            finally
            {
                // On success the temp folder still holds the old files, and they are discarded
                // here. A failed restore leaves files in it, and they are discarded too.
                Directory.Delete(@"C:\MTQuantAnalyzer\Resources\MTANALYZER\data\temp\", true);
                File.Delete(@"C:\MTQuantAnalyzer\Resources\MTANALYZER\data\update.zip");
            }
        }
        /// <summary>
        /// Downloads update.zip into the data folder. The timeout is given in seconds and passed in
        /// milliseconds: 10 becomes 10000. Any exception is logged and returns false.
        /// </summary>
        bool downloadNewData(int timeoutInSeconds)
        {
            try
            {
                string source_url = "https://api.vendor.example/mtqa/";
                string filename = "update.zip";

                return FileDownloader.DownloadFile(QuantAnalyzer.ServerUrl(source_url + filename), @"C:\MTQuantAnalyzer\Resources\MTANALYZER\data\" + filename, timeoutInSeconds * 1000);
            }
            catch (Exception ex)
            {
                string[] str = { ex.Source.ToString(), ex.Message.ToString(), ex.StackTrace.ToString() };
                File.WriteAllLines(@"C:\MTQuantAnalyzer\Logs\error.log", str);

                return false;
            }
        }

        /// <summary>
        /// The form is shown only when asked and no update is pending: v = true with updateFlag =
        /// true keeps it hidden, but hideFlag is still cleared.
        /// </summary>
        public void setVisible(bool v)
        {
            this.Visible = v && !updateFlag;
            if (v) { hideFlag = false; }
        }
        public bool getRefreshFlag()
        {
            return refreshFlag;
        }
        public bool getExitFlag()
        {
            return exitFlag;
        }
        /// <summary>
        /// Registers the PL computer and every available databank column before
        /// createDependencyGraph, which needs the complete set of registrations.
        /// </summary>
        public void initialize_StatsComputer()
        {
            StatsComputer.registerOrderComputer(new OrderPLComputer());
            foreach (DatabankColumn column in DatabankColumns.get().getAvailableClasses())
            {
                StatsComputer.registerDatabankColumn(column);
            }
            StatsComputer.createDependencyGraph();
        }
        public void setRefreshFlag(bool state)
        {
            refreshFlag = state;
        }
        #endregion // QAComunication

        private void BrowserForm_Shown(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Only an application-level exit really closes the form. Any other close cancels the event
        /// and hides the window, so it can be shown again with setVisible(true).
        /// </summary>
        private void BrowserForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.ApplicationExitCall)
            {
                // real exit
                this.setExitFlag(true);
            }
            else
            {
                // virtual X window close
                e.Cancel = true;
                this.setVisible(false);
                BrowserForm.hideFlag = true;
            }
        }
        /// <summary>
        /// By the time the form loads, the startup work in the constructor is done, so the
        /// initialization info form is hidden.
        /// </summary>
        private void BrowserForm_Load(object sender, EventArgs e)
        {
            infoInitializeForm.Visible = false;
            infoInitializeForm.Hide();
        }
        public void setExitFlag(bool flag)
        {
            exitFlag = flag;
        }
        public void setTerminalPath(string path)
        {
            terminal_path = path;
        }
        public void setAccountCurrency(string currency)
        {
            accountcurrency = currency;
        }

        private void tableLayoutPanel1_MouseUp(object sender, MouseEventArgs e)
        {
            // Ends the drag started in tableLayoutPanel1_MouseDown.
            this.mouseDownFlag = false;
        }

        /// <summary>
        /// Moves the form so the cursor keeps the offset captured on mouse down. Example: form at
        /// (100, 50) and cursor at (130, 70) give an offset of (30, 20); when the cursor reaches
        /// (200, 90) the form moves to (170, 70).
        /// </summary>
        private void tableLayoutPanel1_MouseMove(object sender, MouseEventArgs e)
        {
            if (this.mouseDownFlag)
            {
                this.mouseX = Control.MousePosition.X - this.mouseinX;
                this.mouseY = Control.MousePosition.Y - this.mouseinY;

                this.SetDesktopLocation(this.mouseX, this.mouseY);
            }
        }

        /// <summary>
        /// Uses screen coordinates for both the cursor and the form bounds, so the offset is
        /// independent of which child control received the click.
        /// </summary>
        private void tableLayoutPanel1_MouseDown(object sender, MouseEventArgs e)
        {
            this.mouseDownFlag = true;
            this.mouseinX = Control.MousePosition.X - this.Bounds.X;
            this.mouseinY = Control.MousePosition.Y - this.Bounds.Y;
        }

        #region Orders
        /// <summary>
        /// Must run before addOrderToHistory; it also drops any orders from a previous run.
        /// </summary>
        public void initialize_Orders()
        {
            BrowserForm.history_orders = new List<Order>();
        }
        /// <summary>
        /// Used later by the overview and equity-chart builders as an extra amount on top of the
        /// balance operations.
        /// </summary>
        public void setInitialDeposit(double deposit)
        {
            BrowserForm.initial_deposit = deposit;
        }
        public void addOrderToHistory(Order ord)
        {
            // Throws if initialize_Orders has not run, because the list is still null.
            BrowserForm.history_orders.Add(ord);
        }
        public  void removeOrderFromHistory(Order ord)
        {
            // List.Remove drops only the first matching element.
            BrowserForm.history_orders.Remove(ord);
        }
        /// <summary>
        /// The filters below all return a new list sorted by OpenTime; OrderBy is stable, so orders
        /// with the same open time keep their input order. The input list is left unchanged.
        /// </summary>
        public  static List<Order> getLongOrdersOnly(List<Order> list)
        {
            return new List<Order>(list
                .Where(x => OrderTypes.isLongOrderMQL4(x.OrderType))
                    .OrderBy(x => x.OpenTime));
        }
        public static List<Order> getShortOrdersOnly(List<Order> list)
        {
            return new List<Order>(list
               .Where(x => OrderTypes.isShortOrderMQL4(x.OrderType))
                   .OrderBy(x => x.OpenTime));
        }
        public static List<Order> getLongAndShortOrdersOnly(List<Order> list)
        {
            // Keeps market buys and sells and drops balance and other special entries; equity
            // charts use it when filterBalanceOrders is on.
            return new List<Order>(list
               .Where(x => OrderTypes.isShortOrderMQL4(x.OrderType) || OrderTypes.isLongOrderMQL4(x.OrderType))
                   .OrderBy(x => x.OpenTime));
        }
        public static List<Order> getMagicNumberOrdersOnly(List<Order> list, int magicN)
        {
            return new List<Order>(list
              .Where(x => x.MagicNumber == magicN)
                  .OrderBy(x => x.OpenTime));
        }
        public static List<Order> getSymbolOrdersOnly(List<Order> list, string symbol)
        {
            return new List<Order>(list
              .Where(x => x.Symbol == symbol)
                  .OrderBy(x => x.OpenTime));
        }
        public static List<Order> getSpecialOrdersOnly(List<Order> list)
        {
            // Special entries are every order type numbered OP_BALANCE or higher.
            return new List<Order>(list.Where(x => x.OrderType >= OrderTypes.OP_BALANCE).OrderBy(x => x.OpenTime));
        }
        /// <summary>
        /// Sums the PL of the special entries only. Example: deposits of 1000 and 500 and a
        /// withdrawal of -200 give 1300. An empty list gives 0.
        /// </summary>
        public static double computeInitialCapital(List<Order> list)
        {
            var lst = getSpecialOrdersOnly(list);
            double ic = 0;

            foreach (Order o in lst)
            {
                ic += o.PL;
            }

            return ic;
        }
        /// <summary>
        /// Builds a running balance. Point 0 is the initial capital at the first order's open time,
        /// and point i + 1 is the balance after order i, taken at its close time. Example: capital
        /// 1000 and PLs 50 and -20 give values [1000, 1050, 1030] with indices [0, 1, 2]. Orders
        /// are used in the given sequence, and an empty list throws at orders[0].
        /// </summary>
        public static Tuple<List<int>,List<long>, List<double>> computeEquityFromCapital(List<Order> orders, double icapital)
        {
            var eq_fromOpen = new List<int>();
            var times = new List<long>();
            var values = new List<double>();

            double tmpd = icapital;

            eq_fromOpen.Add(0);
            times.Add(orders[0].OpenTime);
            values.Add(icapital);

            for (int i = 0; i < orders.Count; i++)
            {
                tmpd += orders[i].PL;
                values.Add(tmpd);
                eq_fromOpen.Add(i+1);
                times.Add(orders[i].CloseTime);
            }

            return Tuple.Create(eq_fromOpen, times, values);
        }
        #endregion // Orders

        #region JSONObjects
        /// <summary>
        /// Expects resultKey (URL-encoded), direction and template parameters; a missing one throws
        /// and the reply is "{}". Builds results over the whole history with capital from balance
        /// operations plus the initial deposit, computes all statistics and has the named overview
        /// template render HTML. The reply carries that HTML, or an error entry when none was
        /// produced.
        /// </summary>
        public static string CreategetOverviewContentJSON(Dictionary<string, string> parameters)
        {
            try
            {
                string html = null;
                SettingsMap settings = null;

                string resultKey = "Portfolio";
                sbyte direction = 0;
                sbyte period = SampleTypes.FullSample;
                string template = "SQDefaultWithPortfolio";

                resultKey = QuantAnalyzer.DecodeUrlString(parameters["resultKey"]);
                // Data items can send "Portfolio " with a trailing space; trimming maps it back to
                // the plain key.
                if (resultKey.TrimEnd(' ').Equals("Portfolio")) { resultKey = "Portfolio"; }
                direction = Convert.ToSByte(parameters["direction"]);
                template = parameters["template"];

                ResultsGroup resultGroup = new ResultsGroup("CreategetOverviewContent", new OrdersList("CreategetOverviewContentID", BrowserForm.history_orders));
                resultGroup.createSymbolMapFromOrders();

                // Capital is the sum of balance operations plus the deposit, not the first order's
                // balance.
                double initialCapitalFromTrades = BrowserForm.computeInitialCapital(BrowserForm.history_orders) + BrowserForm.initial_deposit;
                settings = new SettingsMap();
                settings.set("MoneyManagement.InitialCapital", initialCapitalFromTrades);
                settings.set("AddCommissionSwapToPL", true);

                resultGroup.setSettings(settings);
                resultGroup.addSubresult(resultKey, settings, null);

                // Counts the enabled grouping switches; each true value adds 1 through
                // Convert.ToByte. Example: only tradesBySymbols on gives 1, and all three off give
                // 0.
                byte tsum = 0;
                foreach (KeyValuePair<string, bool> entry in user_settings)
                {
                    if (!entry.Key.Equals("filterBalanceOrders")) { tsum += Convert.ToByte(entry.Value); }
                }

                // With no grouping enabled, every symbol is folded into the single requested
                // result.
                if (tsum <= 0)
                {
                    foreach (string symbol in resultGroup.symbols().list())
                    {
                        resultGroup.addResultSymbol(resultKey, symbol);
                    }
                }
                else if (resultKey.Equals("Portfolio"))
                {
                    foreach (string symbol in resultGroup.symbols().list())
                    {
                        resultGroup.addResultSymbol(resultKey, symbol);
                        if (!symbol.Equals(resultKey))
                        {
                            resultGroup.addSubresult(symbol, settings, null);
                            resultGroup.addResultSymbol(symbol, symbol);
                        }
                    }
                }
                else if (!resultKey.Equals("Portfolio") && template.Equals("SQDefaultWithPortfolio"))
                {
                    resultGroup.addResultSymbol(resultKey, resultKey);
                    resultGroup.addSubresult("Portfolio", settings, null);
                    foreach (var symbol in resultGroup.symbols().list())
                    {
                        resultGroup.addResultSymbol("Portfolio", symbol);
                        if (!symbol.Equals(resultKey))
                        {
                            resultGroup.addSubresult(symbol, settings, null);
                            resultGroup.addResultSymbol(symbol, symbol);
                        }
                    }
                }
                else { resultGroup.addResultSymbol(resultKey, resultKey); }

                // Statistics are computed only after every subresult and symbol mapping is in
                // place.
                resultGroup.computeAllStats();



                StatsTypeCombination combination = new StatsTypeCombination(direction, StatsType.PLType, period);
                resultGroup.getSymbolsForResult(resultKey);
                resultGroup.getResultKeys();

                // The template class is looked up by its full name under
                // QuantAnalyzer.Stats.Overview, so the template parameter must match a class name
                // there.
                html = OverviewTemplates.getInstance().findClassByName("QuantAnalyzer.Stats.Overview." + template).drawValues(resultGroup, resultKey, combination);

                StringBuilder sb = new StringBuilder();

                using (JsonWriter jsonWriter = new JsonTextWriter(new StringWriter(sb)))
                {
                    jsonWriter.Formatting = Newtonsoft.Json.Formatting.Indented;
                    jsonWriter.WriteStartObject();

                    // An empty or null result is reported as an error entry rather than an empty
                    // overviewHtml.
                    if (html == null || html.Length < 1)
                    {
                        jsonWriter.WritePropertyName("error");
                        jsonWriter.WriteValue("Html code not generated.");
                    }
                    else
                    {
                        jsonWriter.WritePropertyName("success");
                        jsonWriter.WriteValue("Html code generated.");
                        jsonWriter.WritePropertyName("overviewHtml");
                        jsonWriter.WriteValue(html);
                    }

                    jsonWriter.WriteEndObject();
                }

                return sb.ToString();
            }
            catch (Exception ex)
            {
                string[] str = { ex.Source.ToString(), ex.Message.ToString(), ex.StackTrace.ToString() };
                File.WriteAllLines(@"C:\MTQuantAnalyzer\Logs\error.log", str);
                return "{}";
            }
        }
        /// <summary>
        /// Lists what the page can select: "Portfolio" followed by every symbol when grouping is
        /// on, joined by commas in one string. It also builds a summary line with the trade count
        /// and date range. An empty history yields an error entry, and a null history yields "{}".
        /// </summary>
        public static string CreategetDataItemsJSON(Dictionary<string, string> parameters)
        {
            try
            {
                ResultsGroup resultGroup = new ResultsGroup("getDataItems", new OrdersList("getDataItemsID", BrowserForm.history_orders));
                resultGroup.createSymbolMapFromOrders();
                StringBuilder sb = new StringBuilder();

                using (JsonWriter jsonWriter = new JsonTextWriter(new StringWriter(sb)))
                {
                    jsonWriter.Formatting = Newtonsoft.Json.Formatting.Indented;
                    jsonWriter.WriteStartObject();

                    if (BrowserForm.history_orders.Any())
                    {
                        jsonWriter.WritePropertyName("success");
                        jsonWriter.WriteValue("Data items listed.");
                        jsonWriter.WritePropertyName("info");
                        // The range runs from the first order's open time to the last order's
                        // close time in list order, so it assumes the history is chronological.
                        jsonWriter.WriteValue(BrowserForm.history_orders.Count.ToString()+ " trades loaded, from " + SQTime.toMainViewString(BrowserForm.history_orders[0].OpenTime) + " - " + SQTime.toMainViewString(BrowserForm.history_orders[BrowserForm.history_orders.Count - 1].CloseTime));
                        jsonWriter.WritePropertyName("dataItems");

                        string result = "Portfolio" + ",";
                        byte tsum = 0;
                        foreach (KeyValuePair<string, bool> entry in user_settings)
                        {
                            if (!entry.Key.Equals("filterBalanceOrders")) { tsum += Convert.ToByte(entry.Value); }
                        }

                        // Symbols are offered only when at least one grouping switch is on.
                        if (tsum > 0)
                        {
                            foreach (var symbol in resultGroup.symbols().list())
                            {
                                if (!string.IsNullOrWhiteSpace(symbol) && symbol.Length >= 1)
                                {
                                    // Empty and whitespace-only symbols are skipped; the others
                                    // pass through QuantAnalyzer.DecodeUrlString before joining.
                                    string encoded_symbol = QuantAnalyzer.DecodeUrlString(symbol);
                                    result = result + encoded_symbol + ",";
                                }
                            }
                        }

                        // Removes the comma after the last item. Example: symbols EURUSD and
                        // GBPUSD give "Portfolio,EURUSD,GBPUSD".
                        result = result.TrimEnd(new char[] { ',' });
                        // The trailing space marks the no-grouping case, giving "Portfolio "; the
                        // other handlers trim it before comparing.
                        if (tsum <= 0) { result += " "; }

                        jsonWriter.WriteValue(result);

                    }
                    else
                    {
                        jsonWriter.WritePropertyName("error");
                        jsonWriter.WriteValue("Cannot get data items. Loaded " + BrowserForm.history_orders.Count.ToString() + " trades.");
                    }
                    jsonWriter.WriteEndObject();
                }
                return sb.ToString();
            }
            catch (Exception ex)
            {
                string[] str = { ex.Source.ToString(), ex.Message.ToString(), ex.StackTrace.ToString() };
                File.WriteAllLines(@"C:\MTQuantAnalyzer\Logs\error.log", str);
                return "{}";
            }
        }
        /// <summary>
        /// Expects charts, resultKey, direction and period, and printChart also reads year. The
        /// orders are filtered to the requested key and direction, PL is recomputed with commission
        /// and swap when the history does not already include them, and each requested chart is
        /// rendered. A PL-by-year chart is always appended as fixedChart.
        /// </summary>
        public static string CreateTradeAnalysisPrintJSON(Dictionary<string, string> parameters)
        {
            try
            {
                // Chart names arrive comma-separated and must match class names under
                // QuantAnalyzer.Stats.TradeAnalysis.
                string[] charts = parameters["charts"].Split(',');
                string chartJSON = null;

                string resultKey = QuantAnalyzer.DecodeUrlString(parameters["resultKey"]);
                if (resultKey.TrimEnd(' ').Equals("Portfolio")) { resultKey = "Portfolio"; }
                sbyte direction = Convert.ToSByte(parameters["direction"]);
                sbyte type = SampleTypes.FullSample;
                sbyte period = Convert.ToSByte(parameters["period"]);

                OrdersList orders = new OrdersList("CreategetAnnualStatsID", BrowserForm.history_orders).filter(resultKey, direction, type, true);

                ResultsGroup resultGroup = new ResultsGroup("CreategetAnnualStats", orders);
                resultGroup.createSymbolMapFromOrders();

                // Capital is 0 here, so these charts work with PL sums rather than account
                // balances.
                double initialCapitalFromTrades = 0;
                SettingsMap settings = new SettingsMap();
                settings.set("MoneyManagement.InitialCapital", initialCapitalFromTrades);
                settings.set("AddCommissionSwapToPL", true);
                resultGroup.setSettings(settings);

                // The last order of the whole history decides whether commission and swap must
                // still be added for every filtered order.
                if (!BrowserForm.history_orders.Last().CommSwapApplied)
                {
                    resultGroup.addSubresult(resultKey, settings, null);
                    OrderPLComputer orderComputer = new OrderPLComputer();
                    orderComputer.compute(resultGroup.orders(), settings, resultGroup.getSymbolMap());
                }

                StringBuilder sb = new StringBuilder();

                using (JsonWriter jsonWriter = new JsonTextWriter(new StringWriter(sb)))
                {
                    jsonWriter.Formatting = Newtonsoft.Json.Formatting.Indented;
                    jsonWriter.WriteStartObject();
                    jsonWriter.WritePropertyName("charts");
                    jsonWriter.WriteStartArray();

                    for (int x = 0; x < charts.Length; x++)
                    {
                        jsonWriter.WriteStartObject();
                        // printChart's text is appended straight into sb, outside the writer, so
                        // it lands between the braces the writer emitted for this element.
                        chartJSON = printChart(parameters, resultGroup.orders(), charts[x].Replace(',', '.'));
                        sb.Append(chartJSON);
                        jsonWriter.WriteEndObject();
                    }

                    jsonWriter.WriteEndArray();

                    // Annual
                    jsonWriter.WritePropertyName("fixedChart");
                    // Always rendered, whatever the charts parameter holds; it uses the same year
                    // and period parameters.
                    chartJSON = printChart(parameters, resultGroup.orders(), "PLbyYearChart");
                    jsonWriter.WriteStartObject();
                    sb.Append(chartJSON);
                    jsonWriter.WriteEndObject();

                    jsonWriter.WritePropertyName("success");
                    jsonWriter.WriteValue("ok");
                    jsonWriter.WriteEndObject();

                }

                return sb.ToString();
            }
            catch (Exception ex)
            {
                string[] str = { ex.Source.ToString(), ex.Message.ToString(), ex.StackTrace.ToString() };
                File.WriteAllLines(@"C:\MTQuantAnalyzer\Logs\error.log", str);
                return "{}";
            }
        }
        /// <summary>
        /// Produces table rows of yearly statistics: a row "r0" for all years, then one row per
        /// year from the latest to the earliest, each with id "r" plus the year. Example: orders
        /// from 2019 to 2021 give rows r0, r2021, r2020 and r2019. Expects resultKey, direction and
        /// period.
        /// </summary>
        public static string CreategetAnnualStatsJSON(Dictionary<string, string> parameters)
        {
            try
            {
                string resultKey = QuantAnalyzer.DecodeUrlString(parameters["resultKey"]);
                if (resultKey.TrimEnd(' ').Equals("Portfolio")) { resultKey = "Portfolio"; }
                sbyte direction = Convert.ToSByte(parameters["direction"]);
                sbyte type = SampleTypes.FullSample;
                sbyte period = Convert.ToSByte(parameters["period"]);

                OrdersList orders = new OrdersList("CreategetAnnualStatsID", BrowserForm.history_orders).filter(resultKey, direction, type, true);

                ResultsGroup resultGroup = new ResultsGroup("CreategetAnnualStats", orders);
                resultGroup.createSymbolMapFromOrders();

                double initialCapitalFromTrades = 0;
                SettingsMap settings = new SettingsMap();
                settings.set("MoneyManagement.InitialCapital", initialCapitalFromTrades);
                settings.set("AddCommissionSwapToPL", true);
                resultGroup.setSettings(settings);

                // The last order of the whole history decides whether commission and swap must
                // still be added to every filtered order.
                if (!BrowserForm.history_orders.Last().CommSwapApplied)
                {
                    resultGroup.addSubresult(resultKey, settings, null);
                    OrderPLComputer orderComputer = new OrderPLComputer();
                    orderComputer.compute(resultGroup.orders(), settings, resultGroup.getSymbolMap());
                }

                // The year range is taken from each order's time as chosen by the period
                // parameter.
                int firstY = 0, lastY = 0; //updated years from min to max
                try
                {
                    // Min and Max throw on an empty list; the catch then leaves both years at 0,
                    // so the loop below runs once for year 0.
                    firstY = resultGroup.orders().getAll().Min(o => SQTime.getYear(o.getTimeByPeriodType(period)));
                    lastY = resultGroup.orders().getAll().Max(o => SQTime.getYear(o.getTimeByPeriodType(period)));
                }
                catch (Exception) { }
                

                StringBuilder sb = new StringBuilder();

                using (JsonWriter jsonWriter = new JsonTextWriter(new StringWriter(sb)))
                {
                    jsonWriter.Formatting = Newtonsoft.Json.Formatting.Indented;
                    jsonWriter.WriteStartObject();
                    jsonWriter.WritePropertyName("success");
                    jsonWriter.WriteValue("ok");
                    jsonWriter.WritePropertyName("rows");
                    jsonWriter.WriteStartArray();

                    // all
                    var stats = AnnualStatsComputer.compute(AnnualStatsComputer.YEAR_ALL, resultGroup.orders(), StatsType.PLType, period);

                    jsonWriter.WriteStartObject();
                    jsonWriter.WritePropertyName("data");
                    jsonWriter.WriteStartArray();

                    foreach (string value in stats)
                    {
                        // Decimal commas from the current culture are turned into points so the
                        // page receives one number format.
                        jsonWriter.WriteValue(value.Replace(',', '.'));
                    }

                    jsonWriter.WriteEndArray();

                    jsonWriter.WritePropertyName("id");
                    jsonWriter.WriteValue("r0");
                    jsonWriter.WriteEndObject();

                    // Counts down so the newest year comes right after the all-years row.
                    for (int y = lastY; y >= firstY; y--)
                    {
                        var st = AnnualStatsComputer.compute(y, resultGroup.orders(), StatsType.PLType, period);

                        jsonWriter.WriteStartObject();
                        jsonWriter.WritePropertyName("data");
                        jsonWriter.WriteStartArray();

                        foreach (string value in st)
                        {
                            jsonWriter.WriteValue(value.Replace(',', '.'));
                        }

                        jsonWriter.WriteEndArray();

                        jsonWriter.WritePropertyName("id");
                        jsonWriter.WriteValue("r" + y.ToString());
                        jsonWriter.WriteEndObject();
                    }

                    jsonWriter.WriteEndArray();
                    jsonWriter.WriteEndObject();
                }
                return sb.ToString();
            }
            catch (Exception ex)
            {
                // This log also records the method that threw, through TargetSite.
                string[] str = { ex.Source.ToString(), ex.Message.ToString(), ex.StackTrace.ToString(), ex.TargetSite.ToString() };
                File.WriteAllLines(@"C:\MTQuantAnalyzer\Logs\error.log", str);
                return "{}";
            }
        }
        /// <summary>
        /// Builds the equity chart. The requested key may be a specific key, a portfolio-only mode
        /// or a parts-only mode, and with no grouping switch on the request is forced to
        /// portfolio-only. Orders are filtered, sorted by close time and given PL and statistics,
        /// then drawn as balance datasets with year markers and optional points, stagnation, volume
        /// and drawdown layers. Each dataset is thinned to the zoom width before being written as
        /// JSON.
        /// </summary>
        public static string CreateEquityChartPrintJSON(Dictionary<string, string> parameters)
        {
            try
            {
                byte tsum = 0;
                foreach (KeyValuePair<string, bool> entry in user_settings)
                {
                    if (!entry.Key.Equals("filterBalanceOrders")) { tsum += Convert.ToByte(entry.Value); }
                }

                string resultKey = "";
                string resultKeyFilter = parameters["resultKey"];
                // The two mode constants are kept in resultKey and the filter becomes Portfolio;
                // any other value is decoded and used as the filter, with resultKey left empty.
                if (EquityChart.PORTFOLIO_ONLY.Equals(resultKeyFilter) || EquityChart.PORTFOLIO_PARTS_ONLY.Equals(resultKeyFilter))
                {
                    resultKey = resultKeyFilter;
                    resultKeyFilter = "Portfolio";
                }
                else
                {
                    resultKeyFilter = QuantAnalyzer.DecodeUrlString(resultKeyFilter);
                }

                // Without any grouping switch only the portfolio-only view is possible, whatever
                // was requested.
                if (tsum < 1)
                {
                    resultKeyFilter = "Portfolio";
                    resultKey = EquityChart.PORTFOLIO_ONLY;
                }
                sbyte direction = Convert.ToSByte(parameters["direction"]);
                sbyte type = SampleTypes.FullSample;
                string xaxis = parameters["xaxis"];
                sbyte drawdown = Convert.ToSByte(parameters["drawdown"]);
                sbyte volume = Convert.ToSByte(parameters["volume"]);
                sbyte stagnation = Convert.ToSByte(parameters["stagnation"]);
                string equity = parameters["equity"];
                bool yearMarkers = true;
                bool trendLine = Convert.ToBoolean(parameters["trendline"]);
                string tCount = parameters["points"];
                int width = Convert.ToInt32(parameters["width"]);
                bool zoom = Convert.ToBoolean(parameters["zoom"]);

                int zoomwidth = Convert.ToInt32(parameters["zoomwidth"]);

                // Any xaxis value other than "time" is treated as a trade-number axis for parsing
                // the zoom bounds.
                bool asTime = "time".Equals(xaxis);

                long zoomminX;
                // With zoom on and a real bound, the value is a date on a time axis and a number
                // otherwise. Otherwise it is read as a number and, if that fails, as a date, so
                // "-1" stays -1. The & evaluates both sides, which is harmless here.
                if (!string.Equals(parameters["zoomminX"], "-1") & zoom)
                {
                    zoomminX = asTime ? SQTime.parseTime(parameters["zoomminX"], "yyyy-MM-dd") : Convert.ToInt64(parameters["zoomminX"]);
                }
                else { try { zoomminX = Convert.ToInt64(parameters["zoomminX"]); } catch(Exception) { zoomminX = SQTime.parseTime(parameters["zoomminX"], "yyyy-MM-dd"); } }
                
                long zoommaxX;
                if (!string.Equals(parameters["zoommaxX"], "-1") & zoom)
                {
                    zoommaxX = asTime ? SQTime.parseTime(parameters["zoommaxX"], "yyyy-MM-dd") : Convert.ToInt64(parameters["zoommaxX"]);
                }
                else { try { zoommaxX = Convert.ToInt64(parameters["zoommaxX"]); } catch (Exception) { zoommaxX = SQTime.parseTime(parameters["zoommaxX"], "yyyy-MM-dd"); } }

                // Without zoom the chart width is used; either width is raised to at least 1024.
                // Example: zoom off and width 800 give 1024.
                if (!zoom) { zoomwidth = width; }
                if (zoomwidth < 1024) { zoomwidth = 1024; }

                double icapital = 0;
                OrdersList orders = null;
          
                // With balance filtering on, deposits and withdrawals become starting capital and
                // are removed from the plotted orders; with it off they are plotted as orders and
                // the capital stays 0.
                if (BrowserForm.user_settings["filterBalanceOrders"])
                {
                    icapital = BrowserForm.computeInitialCapital(BrowserForm.history_orders) + BrowserForm.initial_deposit;
                    orders = new OrdersList("EquityChartPrintID", BrowserForm.getLongAndShortOrdersOnly(BrowserForm.history_orders)).filter(resultKeyFilter, direction, type);
                }
                else
                {
                    orders = new OrdersList("EquityChartPrintID", BrowserForm.history_orders).filter(resultKeyFilter, direction, type);
                }

                // Sorting by close time before the results are built matches the close-time points
                // of the equity curve.
                orders.sortPortfolioOrdersByCloseTime();
                ResultsGroup resultGroup = new ResultsGroup("EquityChartPrint", orders);
                resultGroup.createSymbolMapFromOrders();
                SettingsMap settings = new SettingsMap();
                settings.set("MoneyManagement.InitialCapital", icapital);
                // Unlike the other builders, commission and swap are not added to PL here.
                settings.set("AddCommissionSwapToPL", false);

                // With grouping on and at least one symbol, the subresults depend on the mode:
                // portfolio-only gives one combined result; parts-only gives one result per
                // symbol; plain Portfolio gives the combined result plus one per symbol; a single
                // key gives just that key.
                if(tsum > 0)
                {
                    // With grouping on but no symbols, no subresult is added.
                    if (resultGroup.symbols().list().Count > 0)
                    {
                        if (resultKey.Equals(EquityChart.PORTFOLIO_ONLY))
                        {
                            resultGroup.addSubresult(resultKeyFilter, settings, null);
                            foreach (string symbol in resultGroup.symbols().list())
                            {
                                resultGroup.addResultSymbol(resultKeyFilter, symbol);
                            }
                        }
                        else if (resultKeyFilter.Equals("Portfolio"))
                        {
                            if (resultKey.Equals(EquityChart.PORTFOLIO_PARTS_ONLY))
                            {
                                foreach (string symbol in resultGroup.symbols().list())
                                {
                                    resultGroup.addSubresult(symbol, settings, null);
                                    resultGroup.addResultSymbol(symbol, symbol);
                                }
                            }
                            else
                            {
                                resultGroup.addSubresult(resultKeyFilter, settings, null);
                                foreach (string symbol in resultGroup.symbols().list())
                                {
                                    resultGroup.addResultSymbol(resultKeyFilter, symbol);
                                    resultGroup.addSubresult(symbol, settings, null);
                                    resultGroup.addResultSymbol(symbol, symbol);
                                }
                            }
                        }
                        else
                        {
                            resultGroup.addSubresult(resultKeyFilter, settings, null);
                            resultGroup.addResultSymbol(resultKeyFilter, resultKeyFilter);
                        }
                    }
                }
                else
                {
                    // No grouping: one combined result holding every symbol.
                    resultGroup.addSubresult(resultKeyFilter, settings, null);
                    foreach (string symbol in resultGroup.symbols().list())
                    {
                        resultGroup.addResultSymbol(resultKeyFilter, symbol);
                    }
                }
               
                OrderPLComputer oc = new OrderPLComputer();
                oc.compute(resultGroup.orders(), settings, resultGroup.getSymbolMap());

                resultGroup.computeAllStats(resultGroup.orders());

                EquityChart eqChart = new EquityChart();
                eqChart.reset();
                eqChart.setPLType(PlTypes.Money);
                eqChart.setDomainAxisType(xaxis);
                // The zoom range and width set here drive both the visible range and the point
                // thinning used when writing the datasets.
                eqChart.setzoom(zoom, zoomwidth, zoomminX, zoommaxX);

                // portfolio
                if(resultKeyFilter.Equals("Portfolio"))
                {
                    // The portfolio datasets come from the computed subresults; the mode decides
                    // whether they are the combined curve, the parts or both.
                    var yrange = EquityChartUtils.generatePortfolioDatasets(resultGroup, direction, resultKey, xaxis);
                    for( int a = 0; a < yrange.Count; a++)
                    {
                        var dataset = yrange[a];
                        eqChart.addMainChartDataset(dataset);
                        if (resultKeyFilter.Equals("Portfolio"))
                        {
                            dataset.thickness = 1;
                            dataset.filled = true;
                            dataset.fillColor = EquityChart.EQUITY_AREA_FILL_COLOR;
                            dataset.fillNegativeColor = EquityChart.EQUITY_AREA_FILL_NEGATIVE_COLOR;
                        }
                        // In the plain portfolio view the first dataset is drawn at thickness 3,
                        // so it stands out from the per-symbol parts.
                        if (resultKey.Equals("") && a == 0)
                        {
                            dataset.thickness = 3;
                        }
                    }
                }
                else // non portfolio
                {
                    eqChart.setDomainAxisType(xaxis);

                    // A single balance curve starting from the computed capital, which is 0 when
                    // balance filtering is off.
                    var dataset = EquityChartUtils.generateDataset(resultGroup.orders(), xaxis, icapital);
                    dataset.title = "Balance";
                    dataset.filled = true;
                    dataset.fillColor = EquityChart.EQUITY_AREA_FILL_COLOR;
                    dataset.fillNegativeColor = EquityChart.EQUITY_AREA_FILL_NEGATIVE_COLOR;
                    dataset.thickness = 1;
                    eqChart.addMainChartDataset(dataset);
                }

                // other parts
                if (resultKey.Equals(EquityChart.PORTFOLIO_PARTS_ONLY))
                {
                    stagnation = 0; volume = 0; drawdown = 0;
                }
                YearMarkers ym = new YearMarkers();
                Points points = new Points();
                Stagnation stg = new Stagnation();

                // yearMarkers is always true, so year markers are always drawn.
                if (yearMarkers) { ym.print(eqChart, resultGroup.orders(), xaxis); }
                // The points parameter is passed through as given unless it is "off".
                if (!tCount.Equals("off")) { points.print(eqChart, tCount, xaxis); }
                if (stagnation != 0) { stg.print(eqChart, resultGroup, resultKeyFilter, resultGroup.orders(), direction, StatsType.PLType, stagnation, xaxis); }

                // Volume and drawdown printers are always called with their flag values; a flag of
                // 0 reaches them unchanged.
                EquityChartVolume ecv = new EquityChartVolume();
                ecv.print(eqChart, resultGroup, resultKeyFilter, resultGroup.orders(), volume, xaxis);
                EquityChartDrawdown ecd = new EquityChartDrawdown();
                ecd.print(eqChart, resultGroup, resultKeyFilter, resultGroup.orders(), drawdown, xaxis);

                StringBuilder sb = new StringBuilder();

                using (JsonWriter jsonWriter = new JsonTextWriter(new StringWriter(sb)))
                {
                    jsonWriter.Formatting = Newtonsoft.Json.Formatting.Indented;
                    jsonWriter.WriteStartObject();
                    jsonWriter.WritePropertyName("success");
                    jsonWriter.WriteValue("ok");
                    jsonWriter.WritePropertyName("portfolio");
                    jsonWriter.WriteValue(false);

                    jsonWriter.WritePropertyName("chart");
                    jsonWriter.WriteStartObject();
                    jsonWriter.WritePropertyName("domainAxisType");
                    // Only "trade" produces a number axis; every other xaxis value is reported as
                    // a time axis.
                    if (parameters["xaxis"].Equals("trade")) { jsonWriter.WriteValue("number"); }
                    else { jsonWriter.WriteValue("time"); }

                    jsonWriter.WritePropertyName("mainCharts");
                    jsonWriter.WriteStartObject();
                    jsonWriter.WritePropertyName("weight");
                    jsonWriter.WriteValue(60);
                    jsonWriter.WritePropertyName("title");
                    jsonWriter.WriteValue("Equity ($)");
                    jsonWriter.WritePropertyName("markers");
                    jsonWriter.WriteStartArray();
                    jsonWriter.WriteEndArray();
                    jsonWriter.WritePropertyName("hideYTitle");
                    jsonWriter.WriteValue(false);
                    jsonWriter.WritePropertyName("datasets");
                    jsonWriter.WriteStartArray();

                    foreach (MainChartDataset c in eqChart.getMainChartDatasets())
                    {
                        jsonWriter.WriteStartObject();

                        jsonWriter.WritePropertyName("color");
                        jsonWriter.WriteValue(c.color);
                        jsonWriter.WritePropertyName("fillColor");
                        jsonWriter.WriteValue(c.fillColor);
                        jsonWriter.WritePropertyName("fillNegativeColor");
                        jsonWriter.WriteValue(c.fillNegativeColor);
                        jsonWriter.WritePropertyName("filled");
                        jsonWriter.WriteValue(c.filled);
                        jsonWriter.WritePropertyName("legend");
                        jsonWriter.WriteValue(c.name);
                        jsonWriter.WritePropertyName("thickness");
                        jsonWriter.WriteValue(c.thickness);
                        jsonWriter.WritePropertyName("title");
                        jsonWriter.WriteValue(c.title);
                        jsonWriter.WritePropertyName("type");
                        jsonWriter.WriteValue(c.type);

                        // Reduces each dataset to at most what the zoom width can show, between
                        // the zoom's minimum and maximum for that dataset's x values.
                        ChartOptimalizer optimalizer = new ChartOptimalizer();
                        ChartOptimalizer.OptimizerResult optres = optimalizer.optimalize(
                                eqChart.domainAxisType.Equals("time"),
                                c.xVals.ToArray(),
                                c.yVals.ToArray(),
                                eqChart.getZoom().getMin(c.xVals.ToArray()),
                                eqChart.getZoom().getMax(c.xVals.ToArray()),
                                eqChart.getZoom().width);
                        jsonWriter.WritePropertyName("xVals");
                        jsonWriter.WriteStartArray();

                        // Trade axes write raw x numbers; time axes write them as formatted date
                        // strings through SQTime.toEquityViewString.
                        if (parameters["xaxis"].Equals("trade"))
                        {
                            for (int i = 0; i < optres.size(); i++)
                            {
                                jsonWriter.WriteValue(optres.xVals[i]);
                            }
                        }
                        else
                        {
                            for (int i = 0; i < optres.size(); i++)
                            {
                                jsonWriter.WriteValue(SQTime.toEquityViewString(optres.xVals[i]));
                            }
                        }

                        jsonWriter.WriteEndArray();
                        jsonWriter.WritePropertyName("yVals");
                        jsonWriter.WriteStartArray();
                        for (int i = 0; i < optres.size(); i++)
                        {
                            // Y values are rounded to 2 decimals before writing.
                            jsonWriter.WriteValue(Math.Round(optres.yVals[i],2));
                        }
                        jsonWriter.WriteEndArray();

                        jsonWriter.WriteEndObject();
                    }

                    jsonWriter.WriteEndArray();

                    jsonWriter.WritePropertyName("areaFill");
                    jsonWriter.WriteStartArray();

                    // Shaded areas added by the layer printers, such as stagnation periods, are
                    // written with their text and x range.
                    foreach (AreaFill a in eqChart.areas)
                    {
                        jsonWriter.WriteStartObject();

                        jsonWriter.WritePropertyName("borderColor");
                        jsonWriter.WriteValue(a.borderColor);
                        jsonWriter.WritePropertyName("borderOnly");
                        jsonWriter.WriteValue(a.borderOnly);
                        jsonWriter.WritePropertyName("borderThickness");
                        jsonWriter.WriteValue(a.borderThickness);
                        jsonWriter.WritePropertyName("color");
                        jsonWriter.WriteValue(a.color);
                        jsonWriter.WritePropertyName("text");
                        jsonWriter.WriteValue(a.text);
                        jsonWriter.WritePropertyName("textColor");
                        jsonWriter.WriteValue(a.textColor);
                        jsonWriter.WritePropertyName("verticalAlign");
                        jsonWriter.WriteValue(a.verticalAlign);
                        jsonWriter.WritePropertyName("xFrom");
                        jsonWriter.WriteValue(a.xFrom);
                        jsonWriter.WritePropertyName("xTo");
                        jsonWriter.WriteValue(a.xTo);

                        jsonWriter.WriteEndObject();
                    }

                    jsonWriter.WriteEndArray();
               
                    jsonWriter.WriteEndObject();

                    jsonWriter.WritePropertyName("subCharts");
                    jsonWriter.WriteStartObject();
                    jsonWriter.WritePropertyName("charts");
                    jsonWriter.WriteStartArray();

                    // Each sub chart gets a fixed weight of 10 against 60 for the main chart, and
                    // only its first dataset is written.
                    foreach (SubChart c in eqChart.getSubCharts())
                    {

                        jsonWriter.WriteStartObject();
                        jsonWriter.WritePropertyName("weight");
                        jsonWriter.WriteValue(10);
                        jsonWriter.WritePropertyName("title");
                        jsonWriter.WriteValue(c.name);
                        jsonWriter.WritePropertyName("hideYValues");
                        jsonWriter.WriteValue(false);

                        jsonWriter.WritePropertyName("hideYTitle");
                        jsonWriter.WriteValue(false);
                        jsonWriter.WritePropertyName("datasets");
                        jsonWriter.WriteStartArray();
                        jsonWriter.WriteStartObject();
                        jsonWriter.WritePropertyName("color");
                        jsonWriter.WriteValue(c.datasets[0].color);
                        jsonWriter.WritePropertyName("thickness");
                        jsonWriter.WriteValue(c.datasets[0].thickness);
                        jsonWriter.WritePropertyName("title");
                        jsonWriter.WriteValue(c.datasets[0].getName());
                        jsonWriter.WritePropertyName("type");
                        jsonWriter.WriteValue(c.datasets[0].type);

                        ChartOptimalizer optimalizer = new ChartOptimalizer();
                        ChartOptimalizer.OptimizerResult optres = optimalizer.optimalize(
                                eqChart.domainAxisType.Equals("time"),
                                c.datasets[0].xVals.ToArray(),
                                c.datasets[0].yVals.ToArray(),
                                eqChart.getZoom().getMin(c.datasets[0].xVals.ToArray()),
                                eqChart.getZoom().getMax(c.datasets[0].xVals.ToArray()),
                                eqChart.getZoom().width);
                        jsonWriter.WritePropertyName("xVals");
                        jsonWriter.WriteStartArray();

                        if (parameters["xaxis"].Equals("trade"))
                        {
                            for (int i = 0; i < optres.size(); i++)
                            {
                                jsonWriter.WriteValue(optres.xVals[i]);
                            }
                        }
                        else
                        {
                            for (int i = 0; i < optres.size(); i++)
                            {
                                jsonWriter.WriteValue(SQTime.toEquityViewString(optres.xVals[i]));
                            }
                        }

                        jsonWriter.WriteEndArray();
                        jsonWriter.WritePropertyName("yVals");
                        jsonWriter.WriteStartArray();
                        for (int i = 0; i < optres.size(); i++)
                        {
                            jsonWriter.WriteValue(Math.Round(optres.yVals[i], 2));
                        }
                        jsonWriter.WriteEndArray();

                        jsonWriter.WriteEndObject();
                        jsonWriter.WriteEndArray();

                        jsonWriter.WriteEndObject();

                    }

                    jsonWriter.WriteEndArray();
                    jsonWriter.WriteEndObject();

                    jsonWriter.WriteEndObject();
                    jsonWriter.WriteEndObject();
                }
                return sb.ToString();
            }
            catch (Exception ex)
            {
                // This log uses ToFormattedString instead of the three-field layout used
                // elsewhere.
                string[] str = { ex.ToFormattedString() };
                File.WriteAllLines(@"C:\MTQuantAnalyzer\Logs\error.log", str);
                return "{}";
            }
        }
        /// <summary>
        /// Returns one page of the trade list. Expects resultKey, direction, posStart and count;
        /// sortColumn and sortDirection are optional. Orders are filtered, given commission and
        /// swap when the history lacks them, optionally sorted, and written as rows whose columns
        /// are fixed by position. Any exception yields "{}".
        /// </summary>
        public static string CreategetTradesJSON(Dictionary<string, string> parameters)
        {
            try
            {
                string token = parameters["token"];
                string resultKey = QuantAnalyzer.DecodeUrlString(parameters["resultKey"]);
                sbyte direction = Convert.ToSByte(parameters["direction"]);
                sbyte type = SampleTypes.FullSample;

                int posStart = Convert.ToInt32(parameters["posStart"]);
                int count = Convert.ToInt32(parameters["count"]);

                int sortColumn = 0;
                bool sortDirection = true;
                // sortDirection must accompany sortColumn; only "asc" sorts ascending, and any
                // other value sorts descending.
                if (parameters.ContainsKey("sortColumn"))
                {
                    sortColumn = Convert.ToInt32(parameters["sortColumn"]);
                    sortDirection = string.Equals(parameters["sortDirection"], "asc");
                }

                OrdersList orders = new OrdersList("CreategetTradesID", BrowserForm.history_orders).filter(resultKey, direction, type);

                ResultsGroup resultGroup = new ResultsGroup("CreategetTrades", orders);
                // The symbol map and PL recomputation are needed only when the last order of the
                // history does not already include commission and swap.
                if (!BrowserForm.history_orders.Last().CommSwapApplied)
                {
                    resultGroup.createSymbolMapFromOrders();
                    double initialCapitalFromTrades = 0;
                    SettingsMap settings = new SettingsMap();
                    settings.set("MoneyManagement.InitialCapital", initialCapitalFromTrades);
                    settings.set("AddCommissionSwapToPL", true);
                    resultGroup.addSubresult(resultKey, settings, null);
                    OrderPLComputer orderComputer = new OrderPLComputer();
                    orderComputer.compute(resultGroup.orders(), settings, resultGroup.getSymbolMap());
                }

                if (parameters.ContainsKey("sortColumn"))
                {
                    resultGroup.orders().sortOrdersByColumnId(sortColumn, sortDirection);
                }

                int max;
                // Clamps the page end to the list size. Example: 95 orders with posStart 90 and
                // count 20 give max 95, rows r91 to r95. A posStart beyond the end writes no rows.
                if (posStart + count > resultGroup.orders().size()) { max = resultGroup.orders().size(); }
                else { max = posStart + count; }
                
                StringBuilder sb = new StringBuilder();
                using (JsonWriter jsonWriter = new JsonTextWriter(new StringWriter(sb)))
                {
                    jsonWriter.Formatting = Newtonsoft.Json.Formatting.Indented;

                    jsonWriter.WriteStartObject();
                    jsonWriter.WritePropertyName("pos");
                    jsonWriter.WriteValue(posStart);
                    jsonWriter.WritePropertyName("total_count");
                    jsonWriter.WriteValue(resultGroup.orders().size());
                    jsonWriter.WritePropertyName("rows");
                    jsonWriter.WriteStartArray();

                    for (int i = posStart; i < max; i++)
                    {
                        jsonWriter.WriteStartObject();
                        jsonWriter.WritePropertyName("id");
                        // Row ids are one-based: the order at index i gets "r" plus i + 1.
                        jsonWriter.WriteValue("r" + (i + 1).ToString());
                        jsonWriter.WritePropertyName("data");
                        jsonWriter.WriteStartArray();

                        jsonWriter.WriteValue(resultGroup.orders().get(i).Ticket.ToString());

                        // Every type numbered below OP_SELL is shown as Buy, OP_BALANCE as a
                        // balance row, and every other type as Sell.
                        if (resultGroup.orders().get(i).OrderType < OrderTypes.OP_SELL)
                        {
                            jsonWriter.WriteValue(resultGroup.orders().get(i).Symbol);
                            jsonWriter.WriteValue("Buy");
                        }
                        else if (resultGroup.orders().get(i).OrderType == OrderTypes.OP_BALANCE)
                        {
                            jsonWriter.WriteValue("Balance");
                            // A PL above 0 is a deposit; zero or negative is shown as a
                            // withdrawal.
                            if (resultGroup.orders().get(i).PL > 0) { jsonWriter.WriteValue("Deposit"); }
                            else { jsonWriter.WriteValue("Withdraw"); }
                        }
                        else
                        {
                            jsonWriter.WriteValue(resultGroup.orders().get(i).Symbol);
                            jsonWriter.WriteValue("Sell");
                        }

                        jsonWriter.WriteValue(SQTime.toResultsViewString(resultGroup.orders().get(i).OpenTime));
                        jsonWriter.WriteValue(resultGroup.orders().get(i).OpenPrice.ToString().Replace(',', '.'));
                        jsonWriter.WriteValue(resultGroup.orders().get(i).Size.ToString().Replace(',', '.'));
                        jsonWriter.WriteValue(SQTime.toResultsViewString(resultGroup.orders().get(i).CloseTime));
                        jsonWriter.WriteValue(resultGroup.orders().get(i).ClosePrice.ToString().Replace(',', '.'));
                        jsonWriter.WriteValue(resultGroup.orders().get(i).PL.ToString().Replace(',', '.'));
                        // The running account balance is formatted by SQUtils.d2, with decimal
                        // commas turned into points like the other number columns.
                        jsonWriter.WriteValue(SQUtils.d2(resultGroup.orders().get(i).AccountBalance).Replace(',', '.'));

                        if (resultGroup.orders().get(i).SampleType == SampleTypes.InSample)
                        {
                            jsonWriter.WriteValue("IS");
                        }
                        else
                        {
                            jsonWriter.WriteValue("OOS");
                        }

                        // A magic number above 0 marks an automated order and adds the ATS prefix.
                        // The comment then picks the close reason: "[sl]", "[tp]", text containing
                        // "so;", or none of these. Example: magic 0 with comment "[tp]" gives
                        // "TP".
                        if (resultGroup.orders().get(i).MagicNumber > 0)
                        {
                            if (string.Equals(resultGroup.orders().get(i).Comment, "[sl]")) { jsonWriter.WriteValue("ATS SL"); }
                            else if (string.Equals(resultGroup.orders().get(i).Comment, "[tp]")) { jsonWriter.WriteValue("ATS TP"); }
                            else if (resultGroup.orders().get(i).Comment.Contains("so;")) { jsonWriter.WriteValue("ATS MARGIN"); }
                            else { jsonWriter.WriteValue("ATS"); }
                        }
                        else
                        {
                            if (string.Equals(resultGroup.orders().get(i).Comment, "[sl]")) { jsonWriter.WriteValue("SL"); }
                            else if (string.Equals(resultGroup.orders().get(i).Comment, "[tp]")) { jsonWriter.WriteValue("TP"); }
                            else if (resultGroup.orders().get(i).Comment.Contains("so;")) { jsonWriter.WriteValue("MARGIN"); }
                            else { jsonWriter.WriteValue("MANUAL"); }
                        }

                        // Two fixed "0.00" columns fill positions the grid expects.
                        jsonWriter.WriteValue("0.00");
                        jsonWriter.WriteValue("0.00");

                        // Duration between open and close, formatted as text by SQTime.
                        jsonWriter.WriteValue(SQTime.toDifferenceViewString(SQTime.getTimeSpanBetween(resultGroup.orders().get(i).OpenTime, resultGroup.orders().get(i).CloseTime)));

                        // Stop-loss and take-profit markers are shown in the reason column, so the
                        // comment column is left blank for them.
                        if (string.Equals(resultGroup.orders().get(i).Comment, "[sl]")) { jsonWriter.WriteValue(""); }
                        else if (string.Equals(resultGroup.orders().get(i).Comment, "[tp]")) { jsonWriter.WriteValue(""); }
                        else { jsonWriter.WriteValue(resultGroup.orders().get(i).Comment); }

                        // The trailing fixed values and the ticket fill the remaining grid
                        // positions, followed by both times in a second text format.
                        jsonWriter.WriteValue(false);
                        jsonWriter.WriteValue(2);
                        jsonWriter.WriteValue(resultGroup.orders().get(i).Ticket);
                        jsonWriter.WriteValue(SQTime.toResultsView2String(resultGroup.orders().get(i).OpenTime));
                        jsonWriter.WriteValue(SQTime.toResultsView2String(resultGroup.orders().get(i).CloseTime));

                        jsonWriter.WriteEndArray();
                        jsonWriter.WriteEndObject();
                    }
                    jsonWriter.WriteEndArray();
                    jsonWriter.WriteEndObject();
                }

                return sb.ToString();
            }
            catch (Exception ex)
            {
                string[] str = { ex.Source.ToString(), ex.Message.ToString(), ex.StackTrace.ToString() };
                File.WriteAllLines(@"C:\MTQuantAnalyzer\Logs\error.log", str);
                return "{}";
            }
        }
        #endregion // JSONObjects

        #region customClasses-Utils
        /// <summary>
        /// Finds the named trade-analysis chart class and draws it over either every order or, when
        /// the year parameter is not "All", only orders whose period-selected time falls in that
        /// year. Example: year "2020" keeps orders whose chosen time is in 2020. Returns the
        /// chart's JSON text.
        /// </summary>
        public static String printChart(Dictionary<string, string> parameterMap, OrdersList orders, string type)
        {
            TradeAnalysisChart chart = TradeAnalysisChartsList.getInstance().findClassByName("QuantAnalyzer.Stats.TradeAnalysis." + type);
            sbyte period = Convert.ToSByte(parameterMap["period"]);

            string yearAsStr = parameterMap["year"];

            AbstractChart generatedChart = null;
            if (!yearAsStr.Equals("All"))
            {
                // A year parameter that is neither "All" nor a number throws, and the calling
                // builder then returns "{}".
                int year = Convert.ToInt32(yearAsStr);

                OrdersList filteredOrders = new OrdersList("filteredByYear");
                for (int i = 0; i < orders.size(); i++)
                {
                    Order o = orders.get(i);
                    if (year == SQTime.getYear(o.getTimeByPeriodType(period)))
                    {
                        filteredOrders.add(o);
                    }
                }
                generatedChart = chart.draw(filteredOrders, StatsType.PLType, period);
                // The filtered list is temporary and is cleared once the chart is drawn.
                filteredOrders.clear();
            }
            else
            {
                generatedChart = chart.draw(orders, StatsType.PLType, period);
            }

            return generatedChart.toJSON();
        }
        #endregion
    }
}
