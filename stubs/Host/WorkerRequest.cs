// Stand-in for the web server of SharePoint (not the real product): one request of the
// HttpListener, as ASP.NET reads and answers it.
namespace CYROMEX.StandInHost
{
    using System;
    using System.IO;
    using System.Net;
    using System.Threading;
    using System.Web;
    using System.Web.Hosting;

    public class WorkerRequest : SimpleWorkerRequest
    {
        private HttpListenerContext context;
        private byte[] body;
        private MemoryStream output = new MemoryStream();

        public WorkerRequest(HttpListenerContext context)
            : base(context.Request.Url.AbsolutePath.TrimStart('/'), context.Request.Url.Query.TrimStart('?'), null)
        {
            this.context = context;
            this.Ended = new ManualResetEvent(false);
            MemoryStream input = new MemoryStream();
            context.Request.InputStream.CopyTo(input);
            this.body = input.ToArray();
        }

        public ManualResetEvent Ended { get; private set; }

        public override string GetHttpVerbName()
        {
            return this.context.Request.HttpMethod;
        }

        public override string GetUriPath()
        {
            return this.context.Request.Url.AbsolutePath;
        }

        public override string GetFilePath()
        {
            return this.context.Request.Url.AbsolutePath;
        }

        public override string GetPathInfo()
        {
            // Always empty here, unlike IIS, which gives the path text after the file's name (for
            // /a.aspx/b, it gives /b).
            return string.Empty;
        }

        public override string GetRawUrl()
        {
            return this.context.Request.RawUrl;
        }

        public override string GetFilePathTranslated()
        {
            return Path.Combine(HttpRuntime.AppDomainAppPath, this.context.Request.Url.AbsolutePath.TrimStart('/'));
        }

        public override string GetKnownRequestHeader(int index)
        {
            return this.context.Request.Headers[GetKnownRequestHeaderName(index)];
        }

        public override string GetUnknownRequestHeader(string name)
        {
            return this.context.Request.Headers[name];
        }

        public override byte[] GetPreloadedEntityBody()
        {
            return this.body;
        }

        public override bool IsEntireEntityBodyIsPreloaded()
        {
            return true;
        }

        public override void SendStatus(int statusCode, string statusDescription)
        {
            // Only the code is set and the description ASP.NET passes is dropped, so HttpListener
            // sends its own default text for the code.
            this.context.Response.StatusCode = statusCode;
        }

        public override void SendKnownResponseHeader(int index, string value)
        {
            this.SendUnknownResponseHeader(GetKnownResponseHeaderName(index), value);
        }

        public override void SendUnknownResponseHeader(string name, string value)
        {
            if (name == "Content-Type")
            {
                this.context.Response.ContentType = value;
            }
            else if (name == "Location")
            {
                this.context.Response.RedirectLocation = value;
            }
            else if (name != "Content-Length" && name != "Transfer-Encoding" && name != "Connection")
            {
                this.context.Response.AddHeader(name, value);
            }
        }

        public override void SendResponseFromMemory(byte[] data, int length)
        {
            this.output.Write(data, 0, length);
        }

        public override void SendResponseFromFile(string filename, long offset, long length)
        {
            using (FileStream file = File.OpenRead(filename))
            {
                file.Seek(offset, SeekOrigin.Begin);
                byte[] data = new byte[length < 0 ? file.Length - offset : length];
                file.Read(data, 0, data.Length);
                this.output.Write(data, 0, data.Length);
            }
        }

        /// <summary>
        /// Left empty, so output stays in memory until EndOfRequest sends it whole with a
        /// Content-Length, unlike IIS, which can send buffered output to the client on each flush.
        /// </summary>
        public override void FlushResponse(bool finalFlush)
        {
        }

        public override void EndOfRequest()
        {
            this.context.Response.ContentLength64 = this.output.Length;
            this.context.Response.OutputStream.Write(this.output.ToArray(), 0, (int)this.output.Length);
            this.context.Response.Close();
            this.Ended.Set();
        }
    }
}
