// Stand-in for the vendor's update server and banner (ad) server, which cannot be reached here.
// It serves the files of one folder by URL path (ninstall/mtqa/update_info.xml, mtqa/update.zip),
// and takes the usage upload (a POST to recheck/mtqa with the form fields t and b), appending each
// one to recheck.txt in that folder. It listens on 127.0.0.1 only.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;

namespace VendorServer
{
    public class Server
    {
        public const string UploadFile = "recheck.txt";

        readonly string folder;
        readonly HttpListener listener = new HttpListener();

        public Server(string folder, int port)
        {
            this.folder = folder;
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public void Start()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                Answer(context);
            }
        }

        void Answer(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath.TrimStart('/');
            byte[] body;
            if (context.Request.HttpMethod == "POST" && path == "recheck/mtqa")
            {
                string form = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                var fields = HttpUtility.ParseQueryString(form);
                File.AppendAllText(Path.Combine(folder, UploadFile), fields["t"] + "\t" + fields["b"] + "\n");
                body = Encoding.UTF8.GetBytes("success");
            }
            else
            {
                string file = Path.Combine(folder, path);
                if (!File.Exists(file))
                {
                    context.Response.StatusCode = 404;
                    context.Response.Close();
                    return;
                }
                body = File.ReadAllBytes(file);
            }
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        /// <summary>Usage: VendorServer.exe FOLDER PORT</summary>
        public static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: VendorServer.exe FOLDER PORT");
                return 2;
            }
            Server server = new Server(args[0], int.Parse(args[1]));
            server.Start();
            Console.WriteLine("Serving " + args[0] + " on http://127.0.0.1:" + args[1] + "/");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
