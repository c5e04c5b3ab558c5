using System;
using System.IO;
using System.Web;
using System.Web.Hosting;

namespace EvveNix.Example
{
    /// <summary>
    /// Hosts ASP.NET in this process over the site folder, processes one request for Default.aspx
    /// with the query string given on the command line, and prints the response.
    /// </summary>
    public class Host : MarshalByRefObject
    {
        static void Main(string[] args)
        {
            string site = Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory + "../");
            Host host = (Host)ApplicationHost.CreateApplicationHost(typeof(Host), "/", site);
            Console.WriteLine(host.Process(args.Length > 0 ? args[0] : ""));
        }

        public string Process(string query)
        {
            StringWriter writer = new StringWriter();
            HttpRuntime.ProcessRequest(new SimpleWorkerRequest("Default.aspx", query, writer));
            return writer.ToString();
        }
    }
}
