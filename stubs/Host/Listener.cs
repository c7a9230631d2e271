// Stand-in for the web server of SharePoint (not the real product): takes the requests on
// 127.0.0.1 in the web application's domain and hands them to ASP.NET one at a time.
namespace CYROMEX.StandInHost
{
    using System;
    using System.Net;
    using System.Web;

    public class Listener : MarshalByRefObject
    {
        public void Run(int port)
        {
            HttpListener httpListener = new HttpListener();
            httpListener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            httpListener.Start();
            while (true)
            {
                WorkerRequest request = new WorkerRequest(httpListener.GetContext());
                HttpRuntime.ProcessRequest(request);
                request.Ended.WaitOne();
            }
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
