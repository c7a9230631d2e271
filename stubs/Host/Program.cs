// Stand-in for the web server of SharePoint (not the real product): lays out a web root with the
// pages under /_layouts/, the user controls under /_controltemplates/, the features and the
// assemblies in bin/, and serves it on 127.0.0.1 at the port it is given.
namespace CYROMEX.StandInHost
{
    using System;
    using System.IO;
    using System.Web.Hosting;

    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            string webRoot = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "web");
            string bin = Directory.CreateDirectory(Path.Combine(webRoot, "bin")).FullName;
            foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
            {
                if (file.EndsWith(".dll") || file.EndsWith(".exe") || file.EndsWith("site.xml"))
                {
                    File.Copy(file, Path.Combine(bin, Path.GetFileName(file)), true);
                }
            }

            Listener listener = (Listener)ApplicationHost.CreateApplicationHost(typeof(Listener), "/", webRoot);
            Console.WriteLine("Serving http://127.0.0.1:" + port + "/");
            listener.Run(port);
        }
    }
}
