// Stand-in for the CefSharp package's request-handling interfaces: the types the analyzer's
// BrowserRequestHandler implements and receives. Only the members it uses are here.
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;

namespace CefSharp
{
    public interface IWebBrowser
    {
        void RegisterResourceHandler(string url, Stream stream, string mimeType);
        void ExecuteScriptAsync(string script);
    }

    public interface IBrowser
    {
    }

    public interface IFrame
    {
    }

    /// <summary>
    /// CefSharp's IRequest also carries the method, headers and post data, and its Url can be set;
    /// this stub gives only a read-only Url.
    /// </summary>
    public interface IRequest
    {
        string Url { get; }
    }

    public interface IResponse
    {
    }

    public interface IRequestCallback : IDisposable
    {
    }

    public interface IAuthCallback : IDisposable
    {
    }

    public interface ISelectClientCertificateCallback : IDisposable
    {
    }

    public interface ISslInfo
    {
    }

    public interface IResponseFilter
    {
    }

    /// <summary>
    /// CefSharp's Cookie has name, value, domain, path and expiry members; this stub's Cookie has
    /// none.
    /// </summary>
    public class Cookie
    {
    }

    public enum CefReturnValue
    {
        Cancel, Continue, ContinueAsync
    }

    public enum WindowOpenDisposition
    {
        Unknown, CurrentTab, SingletonTab, NewForegroundTab, NewBackgroundTab, NewPopup, NewWindow, SaveToDisk, OffTheRecord, IgnoreAction
    }

    /// <summary>
    /// CefSharp defines many more error codes; this stub keeps only None and Failed, with the
    /// library's values.
    /// </summary>
    public enum CefErrorCode
    {
        None = 0, Failed = -2
    }

    public enum CefTerminationStatus
    {
        AbnormalTermination, ProcessWasKilled, ProcessCrashed, OutOfMemory
    }

    public enum UrlRequestStatus
    {
        Unknown, Success, IoPending, Canceled, Failed
    }

    public interface IRequestHandler
    {
        CefReturnValue OnBeforeResourceLoad(IWebBrowser browserControl, IBrowser browser, IFrame frame, IRequest request, IRequestCallback callback);
        bool OnOpenUrlFromTab(IWebBrowser browserControl, IBrowser browser, IFrame frame, string targetUrl, WindowOpenDisposition targetDisposition, bool userGesture);
        bool OnCertificateError(IWebBrowser browserControl, IBrowser browser, CefErrorCode errorCode, string requestUrl, ISslInfo sslInfo, IRequestCallback callback);
        void OnPluginCrashed(IWebBrowser browserControl, IBrowser browser, string pluginPath);
        bool GetAuthCredentials(IWebBrowser browserControl, IBrowser browser, IFrame frame, bool isProxy, string host, int port, string realm, string scheme, IAuthCallback callback);
        bool OnSelectClientCertificate(IWebBrowser browserControl, IBrowser browser, bool isProxy, string host, int port, X509Certificate2Collection certificates, ISelectClientCertificateCallback callback);
        void OnRenderProcessTerminated(IWebBrowser browserControl, IBrowser browser, CefTerminationStatus status);
        bool OnQuotaRequest(IWebBrowser browserControl, IBrowser browser, string originUrl, long newSize, IRequestCallback callback);
        void OnResourceRedirect(IWebBrowser browserControl, IBrowser browser, IFrame frame, IRequest request, IResponse response, ref string newUrl);
        bool OnProtocolExecution(IWebBrowser browserControl, IBrowser browser, string url);
        void OnRenderViewReady(IWebBrowser browserControl, IBrowser browser);
        bool OnResourceResponse(IWebBrowser browserControl, IBrowser browser, IFrame frame, IRequest request, IResponse response);
        IResponseFilter GetResourceResponseFilter(IWebBrowser browserControl, IBrowser browser, IFrame frame, IRequest request, IResponse response);
        void OnResourceLoadComplete(IWebBrowser browserControl, IBrowser browser, IFrame frame, IRequest request, IResponse response, UrlRequestStatus status, long receivedContentLength);
        bool OnBeforeBrowse(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool userGesture, bool isRedirect);
        bool CanGetCookies(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request);
        bool CanSetCookie(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, Cookie cookie);
    }
}
