/*
 * Downloads a URL to a local path synchronously through WebClient, using the system proxy and
 * default credentials. StartDownload returns false without trying when no network interface is
 * reported available. It also returns false, after overwriting the error log, when anything
 * throws. DownloadFile is a one-call wrapper around the constructor and StartDownload.
 */
using System;
using System.IO;
using System.Net;
using System.ComponentModel;
using System.Diagnostics;
using System.Net.NetworkInformation;

namespace QuantAnalyzer.Stats
{
    public class FileDownloader
    {
        private readonly string _url;
        private readonly string _fullPathToSave;
        private bool _result;

        public FileDownloader(string url, string fullPathWhereToSave)
        {
            // Null or empty arguments throw ArgumentNullException; the second check names the
            // parameter "fullPathToSave".
            if (string.IsNullOrEmpty(url)) throw new ArgumentNullException("url");
            if (string.IsNullOrEmpty(fullPathWhereToSave)) throw new ArgumentNullException("fullPathToSave");

            this._url = url;
            this._fullPathToSave = fullPathWhereToSave;
        }

        public bool StartDownload(int timeout)
        {
            try
            {

                if (NetworkInterface.GetIsNetworkAvailable())
                {
                    // Removing an old copy first means the File.Exists check after the download
                    // reflects this attempt only.
                    if (File.Exists(_fullPathToSave))
                    {
                        File.Delete(_fullPathToSave);
                    }

                    // ServicePointManager is process-wide, so this protocol set applies to every
                    // later request in the process.
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

                    using (WebClient client = new WebClient())
                    {
                        client.UseDefaultCredentials = true;
                        client.Proxy = WebRequest.GetSystemWebProxy();

                        // DownloadFile blocks until the transfer ends and throws WebException on
                        // failure, which lands in the catch below.
                        client.DownloadFile(new Uri(_url), _fullPathToSave);

                        return !(_result) && File.Exists(_fullPathToSave);
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                string[] strArray = { e.Source.ToString(), e.Message.ToString(), e.StackTrace.ToString() };
                // Any failure overwrites the log file with source, message and stack trace, in
                // the Logs directory the window makes at its start.
                System.IO.File.WriteAllLines(@"C:\MTQuantAnalyzer\Logs\error.log", strArray);

                return false;
            }
        }

        private void WebClientDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            
        }

        private void WebClientDownloadCompleted(object sender, AsyncCompletedEventArgs args)
        {
            _result = !args.Cancelled;

            if (!_result)
            {
                // WriteAllText replaces the whole log with the error text.
                System.IO.File.WriteAllText(@"C:\MTQuantAnalyzer\Logs\error.log", args.Error.ToString());
            }            
        }

        public static bool DownloadFile(string url, string fullPathToSave, int timeoutInMilliSec)
        {
            return new FileDownloader(url, fullPathToSave).StartDownload(timeoutInMilliSec);
        }
    }
}
