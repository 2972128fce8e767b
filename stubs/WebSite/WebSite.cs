// Stand-in for the service's web site and its upload web service, for running and testing the
// diagnostic tool on a machine that has neither. It is not the real service. It listens on
// 127.0.0.1 only, serves the files of its site folder (settings XML, HTTP ping pages, downloads and
// a generated speed-test file) and answers the SOAP 1.1 calls UploadSpeedTest and
// CreateAttachToIncident of Service1.asmx: it checks the account with HTTP basic authentication,
// answers "OK" only when it received the data, and keeps each incident in a folder of its own.
// Usage: WebSite.exe [port] [user] [password] [site folder] [incident folder]
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace StandIn
{
    public class WebSite : IDisposable
    {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Tns = "http://tempuri.org/";

        private readonly HttpListener _listener = new HttpListener();
        private readonly string _folder;
        private readonly string _incidentFolder;
        private int _incidents;

        public string User;
        public string Password;

        public WebSite(int port, string user, string password, string folder, string incidentFolder)
        {
            User = user;
            Password = password;
            _folder = folder;
            _incidentFolder = incidentFolder;
            _listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
        }

        public static void Main(string[] args)
        {
            var here = AppDomain.CurrentDomain.BaseDirectory;
            using (var site = new WebSite(args.Length > 0 ? int.Parse(args[0]) : 8765,
                                          args.Length > 1 ? args[1] : "diag",
                                          args.Length > 2 ? args[2] : "upload-pass",
                                          args.Length > 3 ? args[3] : Path.Combine(here, "site"),
                                          args.Length > 4 ? args[4] : Path.Combine(here, "incidents")))
            {
                site.Start();
                Console.WriteLine("Listening on {0}", site._listener.Prefixes.First());
                Thread.Sleep(Timeout.Infinite);
            }
        }

        public void Start()
        {
            // The speed-test file is made here rather than kept in the repository.
            var speedTestFile = Path.Combine(_folder, "10MB.dat");
            if (!File.Exists(speedTestFile))
                File.WriteAllBytes(speedTestFile, new byte[10 * 1024 * 1024]);
            _listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private void Listen()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return; // closed
                }
                new Thread(() => Handle(context)) { IsBackground = true }.Start();
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var response = context.Response;
            try
            {
                if (context.Request.HttpMethod == "POST")
                    AnswerSoap(context);
                else
                    ServeFile(context.Request.Url.AbsolutePath, response);
            }
            catch (Exception ex)
            {
                // Such as a client that went away in the middle of a download.
                Console.WriteLine(ex.Message);
                response.Abort();
                return;
            }
            response.Close();
        }

        private void ServeFile(string path, HttpListenerResponse response)
        {
            var file = Path.GetFullPath(Path.Combine(_folder, Uri.UnescapeDataString(path).TrimStart('/')));
            if (!file.StartsWith(Path.GetFullPath(_folder)) || !File.Exists(file))
            {
                response.StatusCode = 404;
                return;
            }
            var ext = Path.GetExtension(file);
            response.ContentType = ext == ".html" ? "text/html" : ext == ".xml" ? "text/xml" : "application/octet-stream";
            var data = File.ReadAllBytes(file);
            response.ContentLength64 = data.Length;
            response.OutputStream.Write(data, 0, data.Length);
        }

        private void AnswerSoap(HttpListenerContext context)
        {
            var expected = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(User + ":" + Password));
            if (context.Request.Headers["Authorization"] != expected)
            {
                context.Request.InputStream.CopyTo(Stream.Null); // read, so the connection can be used again
                context.Response.StatusCode = 401;
                context.Response.AddHeader("WWW-Authenticate", "Basic realm=\"Service1\"");
                return;
            }

            var call = XDocument.Load(context.Request.InputStream).Root.Element(Soap + "Body").Elements().First();
            string result;
            switch (call.Name.LocalName)
            {
                case "UploadSpeedTest":
                    var data = Bytes(call, "data");
                    result = data != null && data.Length > 0 ? "OK" : "No data received";
                    break;
                case "CreateAttachToIncident":
                    result = KeepIncident(call);
                    break;
                default:
                    context.Response.StatusCode = 500;
                    result = "Unknown call " + call.Name.LocalName;
                    break;
            }

            var answer = new XDocument(new XElement(Soap + "Envelope",
                new XAttribute(XNamespace.Xmlns + "soap", Soap),
                new XElement(Soap + "Body",
                    new XElement(Tns + (call.Name.LocalName + "Response"),
                        new XElement(Tns + (call.Name.LocalName + "Result"), result)))));
            var bytes = Encoding.UTF8.GetBytes(answer.Declaration + answer.ToString(SaveOptions.DisableFormatting));
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        private string KeepIncident(XElement call)
        {
            var ticket = (string)call.Element(Tns + "ticket");
            var logFile = Bytes(call, "logFile");
            var pingTestFile = Bytes(call, "pingTestFile");
            var screenshotName = (string)call.Element(Tns + "screenshotName");
            var screenshot = Bytes(call, "screenshot");
            if (string.IsNullOrEmpty(ticket))
                return "No ticket text received";
            if (logFile == null || pingTestFile == null)
                return "The log file or the ping test file is missing";
            if (!string.IsNullOrEmpty(screenshotName) && screenshot == null)
                return "The screenshot is missing";

            var folder = Path.Combine(_incidentFolder, "incident-" + Interlocked.Increment(ref _incidents));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "ticket.txt"), ticket);
            File.WriteAllBytes(Path.Combine(folder, "logfile.txt"), logFile);
            File.WriteAllBytes(Path.Combine(folder, "pingtest.txt"), pingTestFile);
            if (!string.IsNullOrEmpty(screenshotName))
                File.WriteAllBytes(Path.Combine(folder, Path.GetFileName(screenshotName)), screenshot);
            return "OK";
        }

        private static byte[] Bytes(XElement call, string name)
        {
            var element = call.Element(Tns + name);
            return element == null ? null : Convert.FromBase64String(element.Value);
        }
    }
}
