// Stands in for the analytics API server that AnalyticsManager uploads its hourly reports to.
// Usage: dotnet run --project stubs/AnalyticsServer -- PORT FOLDER
using System;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Xml.Linq;

namespace AnalyticsServer
{
    public static class Server
    {
        // Listens on 127.0.0.1:port and stores each new report in folder; Stop() the result to end it.
        public static HttpListener Start(int port, string folder)
        {
            Directory.CreateDirectory(folder);
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); }
                    catch (Exception) { return; }   // stopped
                    Handle(context, folder);
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        static void Handle(HttpListenerContext context, string folder)
        {
            string body;
            using (var reader = new StreamReader(context.Request.InputStream))
                body = reader.ReadToEnd();
            var fields = HttpUtility.ParseQueryString(body);
            string xml = fields["inline_xml"];
            int status;
            string name = null;
            try
            {
                XElement root = XElement.Parse(xml);
                name = (string)root.Attribute("machine_id") + "_" + (string)root.Attribute("app_id") + "_" +
                       (string)root.Attribute("timestamp_from");
                name = Regex.Replace(name, "[^A-Za-z0-9_-]", "-") + ".xml";
                string path = Path.Combine(folder, name);
                if (File.Exists(path))
                    status = 409;
                else
                {
                    File.WriteAllText(path, xml);
                    status = 200;
                }
            }
            catch (Exception)
            {
                status = 400;   // no inline_xml, or not XML
            }
            Console.WriteLine(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + " api_key=" +
                              fields["api_key"] + " -> " + status + (name != null ? " " + name : ""));
            context.Response.StatusCode = status;
            context.Response.Close();
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("usage: AnalyticsServer PORT FOLDER");
                return;
            }
            Server.Start(int.Parse(args[0]), args[1]);
            Console.WriteLine("analytics server on http://127.0.0.1:" + args[0] + "/, reports in " + Path.GetFullPath(args[1]));
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
