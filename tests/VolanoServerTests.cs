using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

using JallaRel.Xvcc.Volano.Server;
using Xunit;

namespace Xvcc.Tests
{
    public class VolanoServerTests
    {
        [Fact]
        public void TracesHowManyClientsAreConnected()
        {
            StringWriter output = new StringWriter();
            TraceListener listener = new TextWriterTraceListener(output);
            Trace.Listeners.Add(listener);
            TcpListener portFinder = new TcpListener(IPAddress.Loopback, 0);
            portFinder.Start();
            int port = ((IPEndPoint)portFinder.LocalEndpoint).Port;
            portFinder.Stop();

            new VolanoServer(port);
            using (new TcpClient("127.0.0.1", port))
            using (new TcpClient("127.0.0.1", port))
            {
                Assert.True(SpinWait.SpinUntil(() => output.ToString().Contains("Clients connected: 2"), 5000), output.ToString());
            }
            Trace.Listeners.Remove(listener);
        }
    }
}
