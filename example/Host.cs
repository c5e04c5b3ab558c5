using System;
using System.IO;
using System.Web;
using System.Web.Hosting;

namespace EvveNix.Example
{
    /// <summary>
    /// Hosts ASP.NET in this process over the site folder, processes one request for http/Default.aspx
    /// with the query string given on the command line, and writes the response body's bytes to
    /// standard output.
    /// </summary>
    public class Host : MarshalByRefObject
    {
        static void Main(string[] args)
        {
            string site = Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory + "../");
            Host host = (Host)ApplicationHost.CreateApplicationHost(typeof(Host), "/", site);
            host.Process(args.Length > 0 ? args[0] : "");
        }

        public void Process(string query)
        {
            HttpRuntime.ProcessRequest(new StandardOutputRequest(query));
        }

        class StandardOutputRequest : SimpleWorkerRequest
        {
            const string Page = "/http/Default.aspx";
            readonly Stream output = Console.OpenStandardOutput();

            public StandardOutputRequest(string query)
                : base(Page.Substring(1), query, TextWriter.Null)
            {
            }

            // SimpleWorkerRequest would take what follows the first '/' of the page as path info.
            public override string GetFilePath()
            {
                return Page;
            }

            public override string GetUriPath()
            {
                return Page;
            }

            public override string GetPathInfo()
            {
                return "";
            }

            public override void SendResponseFromMemory(byte[] data, int length)
            {
                output.Write(data, 0, length);
            }
        }
    }
}
