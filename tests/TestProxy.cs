using System.Net;
using System.Net.Sockets;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FreeSMS.Tests
{
    /// <summary>
    /// Points the program's proxy at this machine, so that no test reaches the operators' sites.
    /// </summary>
    static class TestProxy
    {
        public static void PointAt(int port)
        {
            Core.Config.Connection.IsProxyEnable = true;
            Core.Config.Connection.ProxyServerAddress = "127.0.0.1";
            Core.Config.Connection.ProxyServerPort = port;
            Core.Config.Connection.UseProxyCredentials = false;
        }
        public static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
