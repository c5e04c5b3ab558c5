/*
 * Runs the example's page in a real ASP.NET host inside the test process and captures each answer.
 * On first use, Create copies the page to the root and to http/, copies the test output's DLLs
 * into bin, and starts an application host for Site there. The returned proxy's Get then runs in
 * the host's AppDomain. It captures status, headers and body through CaptureRequest and hands them
 * back in a serializable Reply.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Hosting;

namespace EvveNix.Tests
{
    /// <summary>What a request answered.</summary>
    [Serializable]
    public class Reply
    {
        public int Status;
        public string Headers;
        /// <summary>
        /// Holds the raw response bytes, so binary answers such as workbooks are read from here and
        /// not through Text.
        /// </summary>
        public byte[] Body;

        /// <summary>
        /// Decodes the body as UTF-8, which fits the page's text answers and error pages.
        /// </summary>
        public string Text
        {
            get { return Encoding.UTF8.GetString(Body); }
        }
    }

    /// <summary>
    /// An ASP.NET application hosted in this process over a temporary copy of the example's site,
    /// with the page at Default.aspx and at http/Default.aspx.
    /// </summary>
    public class Site : MarshalByRefObject
    {
        /// <summary>
        /// Lazy builds the one Site of a test run on first use; later calls share its host and its
        /// Root folder.
        /// </summary>
        static readonly Lazy<Site> instance = new Lazy<Site>(Create);

        public static Site Instance
        {
            get { return instance.Value; }
        }

        /// <summary>
        /// Null until Instance is first read, since Create is what sets it.
        /// </summary>
        public static string Root { get; private set; }

        static Site Create()
        {
            string output = AppDomain.CurrentDomain.BaseDirectory;
            Root = Path.Combine(Path.GetTempPath(), "evvenix-site-" + Guid.NewGuid().ToString("N")) + "/";
            // CreateApplicationHost loads the Site type inside the new AppDomain, which looks for
            // assemblies in the site's bin folder; the copied DLLs include this test assembly.
            Directory.CreateDirectory(Root + "bin");
            Directory.CreateDirectory(Root + "http");
            File.Copy(Path.Combine(output, "site", "Default.aspx"), Root + "Default.aspx");
            File.Copy(Path.Combine(output, "site", "Default.aspx"), Root + "http/Default.aspx");
            foreach (string dll in Directory.GetFiles(output, "*.dll"))
            {
                File.Copy(dll, Root + "bin/" + Path.GetFileName(dll));
            }
            // The result is a proxy across AppDomains, which works because Site derives from
            // MarshalByRefObject.
            return (Site)ApplicationHost.CreateApplicationHost(typeof(Site), "/", Root);
        }

        public Reply Get(string page, string query)
        {
            CaptureRequest request = new CaptureRequest(page, query);
            HttpRuntime.ProcessRequest(request);
            // The request may still be running when ProcessRequest returns, so this waits for
            // EndOfRequest. After a minute it goes on and returns whatever was captured, with
            // Status still 0 if no status was ever sent.
            request.Ended.WaitOne(TimeSpan.FromMinutes(1));
            return new Reply { Status = request.Status, Headers = request.Headers.ToString(), Body = request.Body.ToArray() };
        }

        /// <summary>
        /// Keeps the whole response in memory instead of writing it out. A page name such as
        /// http/Default.aspx becomes /http/Default.aspx with no path info.
        /// </summary>
        class CaptureRequest : SimpleWorkerRequest
        {
            public readonly ManualResetEvent Ended = new ManualResetEvent(false);
            public readonly MemoryStream Body = new MemoryStream();
            public readonly StringBuilder Headers = new StringBuilder();
            public int Status;
            readonly string page;

            public CaptureRequest(string page, string query)
                : base(page, query, TextWriter.Null)
            {
                this.page = page;
            }

            // SimpleWorkerRequest would take what follows the first '/' of the page as path info.
            public override string GetFilePath()
            {
                return "/" + page;
            }

            public override string GetUriPath()
            {
                return "/" + page;
            }

            public override string GetPathInfo()
            {
                return "";
            }

            /// <summary>
            /// Only the code is kept; the description text is dropped.
            /// </summary>
            public override void SendStatus(int statusCode, string statusDescription)
            {
                Status = statusCode;
            }

            /// <summary>
            /// Known headers arrive as indexes, turned back into their names so that Headers reads
            /// as plain "Name: value" lines.
            /// </summary>
            public override void SendKnownResponseHeader(int index, string value)
            {
                Headers.AppendLine(GetKnownResponseHeaderName(index) + ": " + value);
            }

            public override void SendUnknownResponseHeader(string name, string value)
            {
                Headers.AppendLine(name + ": " + value);
            }

            public override void SendResponseFromMemory(byte[] data, int length)
            {
                Body.Write(data, 0, length);
            }

            /// <summary>
            /// Releases the wait in Get once ASP.NET has finished the request, whether it succeeded
            /// or failed.
            /// </summary>
            public override void EndOfRequest()
            {
                Ended.Set();
            }
        }
    }
}
