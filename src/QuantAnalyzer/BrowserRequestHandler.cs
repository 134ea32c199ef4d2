/*
 * Intercepts requests made by the embedded Chromium browser and, for a fixed set of URL markers,
 * answers them locally with JSON built by BrowserForm. OnBeforeResourceLoad parses the query
 * string of each matching URL with QuantAnalyzer.parseURL, builds the response, and registers it
 * with RegisterResourceHandler for that exact URL before letting the request continue. Some
 * markers instead update shared state in BrowserForm, such as per-day banner counters and user
 * settings, which are also saved to an encrypted file. The other IRequestHandler members keep
 * CEF's default behaviour, cancel certificate-error, authentication and quota requests, allow all
 * cookies, and throw on plugin crashes and render process termination.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using CefSharp;
using Newtonsoft.Json;
using QuantAnalyzer.Stats;

namespace QuantAnalyzer
{
    public class BrowserRequestHandler : IRequestHandler
    {
        //https://github.com/cefsharp/CefSharp/wiki/General-Usage#request-callback-use-case
        public CefReturnValue OnBeforeResourceLoad(IWebBrowser browserControl, IBrowser browser, IFrame frame, IRequest request,
            IRequestCallback callback)
        {
            // Each marker is tested with Contains in separate if statements rather than else-if,
            // so a URL holding two markers runs both branches. Only the text after the last '?' is
            // parsed, e.g. "getTrades?resultKey=a&direction=1" gives "resultKey=a&direction=1".
            if (request.Url.Contains("getOverviewContent?")) //getOverviewContent
            {
                Dictionary<string, string> prms = QuantAnalyzer.parseURL(request.Url.Split('?').Last());

            string OverviewContentJSONstring = "{}";
                // The three required parameters are checked in order and only the first missing
                // one is reported; the error JSON is still served as a normal response.
                if (!prms.ContainsKey("resultKey"))
                {
                    OverviewContentJSONstring =
                        "{\"error\":\"Cannot get overview content - Parameter 'resultKey' is missing.\"}";
                }
                else if (!prms.ContainsKey("direction"))
                {
                    OverviewContentJSONstring =
                        "{\"error\":\"Cannot get overview content - Parameter 'direction' is missing.\"}";
                }
                else if (!prms.ContainsKey("template"))
                {
                    OverviewContentJSONstring =
                        "{\"error\":\"Cannot get overview content - Parameter 'template' is missing.\"}";
                }
                else
                {
                    try
                    {
                        OverviewContentJSONstring = BrowserForm.CreategetOverviewContentJSON(prms);
                    }
                    catch (Exception e)
                    {
                        // If building the JSON fails, the failure is logged and the default "{}"
                        // is still registered below, so the page gets an empty object rather than
                        // no local answer.
                        var log = new[]
                        {
                                e.Source.ToString(), e.Message.ToString(), e.StackTrace.ToString()
                            };
                        // WriteAllLines replaces the file, so it keeps only the most recent
                        // failure; the other catch blocks in this method do the same with
                        // error.log, whereas FileProtector appends to it.
                        File.WriteAllLines("C:\\MTQuantAnalyzer\\Logs\\SQOverviewContentERROR_log.txt", log);
                    }
                }
                // Registration is keyed by the full request URL, query string included, so the
                // JSON answers only this exact URL.
                browserControl.RegisterResourceHandler(request.Url,
                    QuantAnalyzer.GenerateStreamFromString(OverviewContentJSONstring), "application/json");
            }

            if (request.Url.Contains("getAnnualStats?"))
            {
                try
                {
                    Dictionary<string, string> prms = QuantAnalyzer.parseURL(request.Url.Split('?').Last());

                    string AnnualStatsJSONstring = BrowserForm.CreategetAnnualStatsJSON(prms);
                    browserControl.RegisterResourceHandler(request.Url,
                        QuantAnalyzer.GenerateStreamFromString(AnnualStatsJSONstring), "application/json");
                }
                catch (Exception ex)
                {
                    // In this and the following branches no handler is registered when an
                    // exception occurs, so the request continues without the local JSON answer.
                    string[] log =
                    {
                            ex.Source.ToString(), ex.Message.ToString(), ex.StackTrace.ToString(), ex.TargetSite.ToString()
                        };
                    File.WriteAllLines("C:\\MTQuantAnalyzer\\Logs\\error.log", log);
                }
            }

            if (request.Url.Contains("getTrades?"))
            {
                try
                {
                    Dictionary<string, string> prms = QuantAnalyzer.parseURL(request.Url.Split('?').Last());

                    string TradesJSONstring = BrowserForm.CreategetTradesJSON(prms);
                    browserControl.RegisterResourceHandler(request.Url,
                        QuantAnalyzer.GenerateStreamFromString(TradesJSONstring), "application/json");
                }
                catch (Exception ex)
                {
                    string[] log =
                    {
                            ex.Source.ToString(), ex.Message.ToString(), ex.StackTrace.ToString(), ex.TargetSite.ToString()
                        };
                    File.WriteAllLines("C:\\MTQuantAnalyzer\\Logs\\error.log", log);
                }
            }

          

            if (request.Url.Contains("getDataItems?"))
            {
                try
                {
                    // The refresh flag on main_W is set first, then main_W.Update() is called for
                    // as long as getRefreshFlag returns false, so the items JSON is built only
                    // once that flag reads true.
                    QuantAnalyzer.main_W.setRefreshFlag(true);
                    while (!QuantAnalyzer.main_W.getRefreshFlag())
                    {
                        QuantAnalyzer.main_W.Update();
                    }

                    Dictionary<string, string> prms = QuantAnalyzer.parseURL(request.Url.Split('?').Last());

                    string getDataItemsJSONstring = BrowserForm.CreategetDataItemsJSON(prms);
                    browserControl.RegisterResourceHandler(request.Url,
                        QuantAnalyzer.GenerateStreamFromString(getDataItemsJSONstring), "application/json");
                }
                catch (Exception ex)
                {
                    string[] log =
                    {
                            ex.Source.ToString(), ex.Message.ToString(), ex.StackTrace.ToString(), ex.TargetSite.ToString()
                        };
                    File.WriteAllLines("C:\\MTQuantAnalyzer\\Logs\\error.log", log);
                }
            }

            if (request.Url.Contains("project/bannerDisplayed?"))
            {
                try
                {
                    Dictionary<string, string> prms = QuantAnalyzer.parseURL(request.Url.Split('?').Last());

                    string bannerDisplayedSuccessJSONstring = "{}";

                    //user_data
                    Dictionary<string, Tuple<int, int>> curMap = BrowserForm.user_data[DateTime.Now.ToString("dd.MM.yyyy")];
                    // user_data maps a day string in dd.MM.yyyy form to per-banner counters
                    // (displays, clicks); if today's key is absent the lookup above throws, the
                    // catch logs it, and nothing is counted or registered. A first display stores
                    // (1, 0).
                    if (!curMap.ContainsKey(prms["id"]))
                    {
                        curMap.Add(prms["id"], new Tuple<int, int>(1, 0));
                    }
                    else
                    {
                        // Tuple is immutable, so the entry is removed and re-added with the
                        // display count raised by one, e.g. (3, 1) becomes (4, 1).
                        Tuple<int, int> tempTuple = new Tuple<int, int>(curMap[prms["id"]].Item1, curMap[prms["id"]].Item2);
                        curMap.Remove(prms["id"]);
                        curMap.Add(prms["id"], new Tuple<int, int>(tempTuple.Item1 + 1, tempTuple.Item2));
                    }

                    browserControl.RegisterResourceHandler(request.Url,
                        QuantAnalyzer.GenerateStreamFromString(bannerDisplayedSuccessJSONstring), "application/json");
                }
                catch (Exception ex)
                {
                    string[] log =
                    {
                            ex.Source.ToString(), ex.Message.ToString(), ex.StackTrace.ToString(), ex.TargetSite.ToString()
                        };
                    File.WriteAllLines("C:\\MTQuantAnalyzer\\Logs\\error.log", log);
                }
            }

            if (request.Url.Contains("project/bannerClicked?"))
            {
                try
                {
                    Dictionary<string, string> prms = QuantAnalyzer.parseURL(request.Url.Split('?').Last());

                    string bannerClickedSuccessJSONstring = "{}";

                    //user_data
                    Dictionary<string, Tuple<int, int>> curMap = BrowserForm.user_data[DateTime.Now.ToString("dd.MM.yyyy")];
                    // A first click stores (0, 1); later clicks raise only the second item, e.g.
                    // (4, 1) becomes (4, 2).
                    if (!curMap.ContainsKey(prms["id"]))
                    {
                        curMap.Add(prms["id"], new Tuple<int, int>(0, 1));
                    }
                    else
                    {
                        Tuple<int, int> tempTuple = new Tuple<int, int>(curMap[prms["id"]].Item1, curMap[prms["id"]].Item2);
                        curMap.Remove(prms["id"]);
                        curMap.Add(prms["id"], new Tuple<int, int>(tempTuple.Item1, tempTuple.Item2 + 1));
                    }

                    // open link in default browser
                    string bannerUrl = Regex.Replace(prms["url"], "%2F", "/");
                    // Only the literal, case-sensitive "%2F" was turned into '/'; other percent
                    // escapes stay in the string. Process.Start is reached only when the text
                    // parses as an absolute http or https URI; otherwise nothing opens but the
                    // "{}" answer is still registered.
                    Uri bannerUri;
                    if (Uri.TryCreate(bannerUrl, UriKind.Absolute, out bannerUri) &&
                        (bannerUri.Scheme == Uri.UriSchemeHttp || bannerUri.Scheme == Uri.UriSchemeHttps))
                    {
                        Process.Start(bannerUrl);
                    }

                    //register server resource handler
                    browserControl.RegisterResourceHandler(request.Url,
                        QuantAnalyzer.GenerateStreamFromString(bannerClickedSuccessJSONstring), "application/json");
                }
                catch (Exception ex)
                {
                    string[] log =
                    {
                            ex.Source.ToString(), ex.Message.ToString(), ex.StackTrace.ToString(), ex.TargetSite.ToString()
                        };
                    File.WriteAllLines("C:\\MTQuantAnalyzer\\Logs\\error.log", log);
                }
            }

            if (request.Url.Contains("project/saveSettings?"))
            {
                try
                {
                    Dictionary<string, string> prms = QuantAnalyzer.parseURL(request.Url.Split('?').Last());

                    string settingsSuccessJSONstring = "{}";

                    // update user_settings
                    BrowserForm.user_settings["filterBalanceOrders"] =
                        Convert.ToBoolean(prms["filterBalanceOrders"]);
                    // Convert.ToBoolean accepts only "true" or "false" in any case; another value
                    // throws FormatException and a missing key throws KeyNotFoundException. The
                    // flags are assigned one at a time, so a failure on a later key leaves earlier
                    // ones already changed in memory while the file is not rewritten.
                    BrowserForm.user_settings["tradesByComments"] = Convert.ToBoolean(prms["tradesByComments"]);
                    BrowserForm.user_settings["tradesByMagicNumbers"] = Convert.ToBoolean(prms["tradesByMagicNumbers"]);
                    BrowserForm.user_settings["tradesBySymbols"] = Convert.ToBoolean(prms["tradesBySymbols"]);

                    // save settings to file - overwrite old file
                    string filePath = "C:\\MTQuantAnalyzer\\Resources\\MTANALYZER\\data\\settings.bin";
                    if (File.Exists(filePath))
                        File.Delete(filePath);
                    // The settings are serialized to JSON, encrypted by FileProtector.Encrypt into
                    // Base64 text, and turned into bytes by QuantAnalyzer.ToCharArray; reading the
                    // file back needs FileProtector.Decrypt with the same constants.
                    File.WriteAllBytes(filePath,
                            QuantAnalyzer.ToCharArray(FileProtector.Encrypt(JsonConvert.SerializeObject(BrowserForm.user_settings))));

                    //register server resource handler
                    browserControl.RegisterResourceHandler(request.Url,
                        QuantAnalyzer.GenerateStreamFromString(settingsSuccessJSONstring), "application/json");

                    // The script clicks the first element carrying both the btn and btn-primary
                    // classes, and runs after the JSON answer is registered.
                    browserControl.ExecuteScriptAsync(
                        "document.getElementsByClassName('btn btn-primary')[0].click()");
                }
                catch (Exception ex)
                {
                    string[] log =
                    {
                            ex.Source.ToString(), ex.Message.ToString(), ex.StackTrace.ToString(), ex.TargetSite.ToString()
                        };
                    File.WriteAllLines("C:\\MTQuantAnalyzer\\Logs\\error.log", log);
                }
            }

            // Both print markers follow the getTrades pattern, each with its own BrowserForm
            // builder.
            if (request.Url.Contains("tradeanalysis/print?"))
            {
                try
                {
                    Dictionary<string, string> prms = QuantAnalyzer.parseURL(request.Url.Split('?').Last());

                    string TradeAnalysisPrintJSONstring = BrowserForm.CreateTradeAnalysisPrintJSON(prms);
                    browserControl.RegisterResourceHandler(request.Url,
                        QuantAnalyzer.GenerateStreamFromString(TradeAnalysisPrintJSONstring), "application/json");
                }
                catch (Exception ex)
                {
                    string[] log =
                    {
                            ex.Source.ToString(), ex.Message.ToString(), ex.StackTrace.ToString(), ex.TargetSite.ToString()
                        };
                    File.WriteAllLines("C:\\MTQuantAnalyzer\\Logs\\error.log", log);
                }
            }

            if (request.Url.Contains("equitychart/print?"))
            {
                try
                {
                    Dictionary<string, string> prms = QuantAnalyzer.parseURL(request.Url.Split('?').Last());

                    string EquityPrintJSONstring = BrowserForm.CreateEquityChartPrintJSON(prms);
                    browserControl.RegisterResourceHandler(request.Url,
                        QuantAnalyzer.GenerateStreamFromString(EquityPrintJSONstring), "application/json");
                }
                catch (Exception ex)
                {
                    string[] log =
                    {
                            ex.Source.ToString(), ex.Message.ToString(), ex.StackTrace.ToString(), ex.TargetSite.ToString()
                        };
                    File.WriteAllLines("C:\\MTQuantAnalyzer\\Logs\\error.log", log);
                }
            }

            // The callback is only needed for answering asynchronously; this method always decides
            // synchronously, so it is disposed, and Continue lets the request proceed to any
            // handler registered above.
            callback.Dispose();

            return CefReturnValue
                .Continue;
        }

        public bool OnOpenUrlFromTab(IWebBrowser browserControl, IBrowser browser, IFrame frame, string targetUrl,
            WindowOpenDisposition targetDisposition, bool userGesture)
        {
            // Returning false leaves opening the URL to CEF's default handling.
            return false;
        }

        public bool OnCertificateError(IWebBrowser browserControl, IBrowser browser, CefErrorCode errorCode, string requestUrl,
            ISslInfo sslInfo, IRequestCallback callback)
        {
            // Returning false cancels the request that hit the certificate error instead of
            // proceeding.
            callback.Dispose();
            return false;
        }

        public void OnPluginCrashed(IWebBrowser browserControl, IBrowser browser, string pluginPath)
        {
            throw new Exception("Plugin crashed!");
        }

        public bool GetAuthCredentials(IWebBrowser browserControl, IBrowser browser, IFrame frame, bool isProxy, string host,
            int port, string realm, string scheme, IAuthCallback callback)
        {
            // Returning false cancels authentication, so requests that need server or proxy
            // credentials fail.
            callback.Dispose();
            return false;
        }

        public bool OnSelectClientCertificate(IWebBrowser browserControl, IBrowser browser, bool isProxy, string host, int port,
            X509Certificate2Collection certificates, ISelectClientCertificateCallback callback)
        {
            // Returning false without using the callback leaves client certificate selection to
            // CEF's default.
            callback.Dispose();
            return false;
        }

        public void OnRenderProcessTerminated(IWebBrowser browserControl, IBrowser browser, CefTerminationStatus status)
        {
            throw new Exception("Browser render process is terminated!");
        }

        public bool OnQuotaRequest(IWebBrowser browserControl, IBrowser browser, string originUrl, long newSize, IRequestCallback callback)
        {
            // Returning false cancels the storage quota request.
            callback.Dispose();
            return false;
        }

        public void OnResourceRedirect(IWebBrowser browserControl, IBrowser browser, IFrame frame, IRequest request, IResponse response,
            ref string newUrl)
        {
        }

        /// <summary>
        /// Only URLs that start with "mailto", compared case-sensitively, are passed to the
        /// operating system's protocol handler; any other external scheme is not executed.
        /// </summary>
        public bool OnProtocolExecution(IWebBrowser browserControl, IBrowser browser, string url)
        {
            //handle executing external (other than http/https/ftp/file) protocols
            return url.StartsWith("mailto");
        }

        public void OnRenderViewReady(IWebBrowser browserControl, IBrowser browser)
        {
        }

        public bool OnResourceResponse(IWebBrowser browserControl, IBrowser browser, IFrame frame, IRequest request, IResponse response)
        {
            // Returning false leaves the response unchanged, with no redirect or retry.
            return false;
        }

        public IResponseFilter GetResourceResponseFilter(IWebBrowser browserControl, IBrowser browser, IFrame frame, IRequest request, IResponse response)
        {
            // Returning null applies no filter to response bodies.
            return null;
        }

        public void OnResourceLoadComplete(IWebBrowser browserControl, IBrowser browser, IFrame frame, IRequest request, IResponse response,
            UrlRequestStatus status, long receivedContentLength)
        {
        }

        public bool OnBeforeBrowse(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool userGesture, bool isRedirect)
        {
            //Return true to cancel the navigation or false to allow the navigation to proceed
            return false;
        }

        public bool CanGetCookies(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request)
        {
            // Both cookie checks return true, so every request may send and store cookies.
            return true;
        }

        public bool CanSetCookie(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, Cookie cookie)
        {
            return true;
        }
    }
}
