/*
 * Runs the host executable under mono on a free loopback port and kills it when the fixture is
 * disposed. Tests reach the host through BaseUrl.
 */
namespace CYROMEX.Tests.Pages
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;

    /// <summary>
    /// Starts the stand-in host as the README does, on a free port of 127.0.0.1.
    /// </summary>
    public class HostFixture : IDisposable
    {
        private Process host;

        public HostFixture()
        {
            // Binding to port 0 makes the system pick a free port, which is read back and released
            // so the host can take it.
            TcpListener portFinder = new TcpListener(IPAddress.Loopback, 0);
            portFinder.Start();
            int port = ((IPEndPoint)portFinder.LocalEndpoint).Port;
            portFinder.Stop();

            // The host is found four directories above the test output directory.
            string hostExe = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/Host/bin/Debug/net48/Host.exe"));
            this.host = Process.Start(new ProcessStartInfo("mono", "\"" + hostExe + "\" " + port) { UseShellExecute = false, RedirectStandardOutput = true });
            // Blocks until the host prints its first line, so the constructor returns only after
            // the host process has started writing.
            this.host.StandardOutput.ReadLine();
            this.BaseUrl = "http://127.0.0.1:" + port + "/";
        }

        public string BaseUrl { get; private set; }

        public void Dispose()
        {
            this.host.Kill();
        }
    }
}
