// Stand-in for the CefSharp.WinForms package: the browser control the analyzer's window hosts.
// No page is rendered and no script runs. It does the one job of the browser the analyzer
// depends on: before each request it asks the RequestHandler, as the browser does, and then
// answers with what was registered for exactly that URL.
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace CefSharp.WinForms
{
    public class ChromiumWebBrowser : Control, IWebBrowser
    {
        private readonly Dictionary<string, byte[]> resources = new Dictionary<string, byte[]>();

        public ChromiumWebBrowser(string address, object requestContext)
        {
        }

        public IRequestHandler RequestHandler { get; set; }

        public void RegisterResourceHandler(string url, Stream stream, string mimeType)
        {
            using (MemoryStream copy = new MemoryStream())
            {
                stream.CopyTo(copy);
                resources[url] = copy.ToArray();
            }
        }

        /// <summary>There is no page to run the script in.</summary>
        public void ExecuteScriptAsync(string script)
        {
        }

        /// <summary>One request of the page: the handler runs first, then the registered answer is read.</summary>
        public string Load(string url)
        {
            if (RequestHandler != null)
            {
                RequestHandler.OnBeforeResourceLoad(this, null, null, new Request(url), new RequestCallback());
            }
            byte[] body;
            return resources.TryGetValue(url, out body) ? Encoding.UTF8.GetString(body) : null;
        }

        private class Request : IRequest
        {
            public Request(string url)
            {
                Url = url;
            }

            public string Url { get; private set; }
        }

        private class RequestCallback : IRequestCallback
        {
            public void Dispose()
            {
            }
        }
    }
}
