/*
 * Holds the server endpoint and the strings that Connect sends in its Access request. The request
 * is an empty first field followed by these properties in declaration order, from AppletVersion to
 * Architecture. Any property left null is written as an empty string. The parameterless
 * constructor targets port 8000 on the loopback address.
 */
using System.Net;

namespace JallaRel.Xvcc.Volano.Client
{
    /// <summary>
    /// Where to connect, and what the Access request tells the server about the applet.
    /// </summary>
    public class ConnectionArgs
    {
        public ConnectionArgs()
            : this(new IPEndPoint(IPAddress.Loopback, 8000))
        {
        }

        public ConnectionArgs(IPEndPoint endPoint)
        {
            this.EndPoint = endPoint;
        }

        public IPEndPoint EndPoint { get; set; }

        public string AppletVersion { get; set; }

        public string AppletUrl { get; set; }

        public string ServerUrl { get; set; }

        public string JvmVendor { get; set; }

        public string JvmVendorUrl { get; set; }

        public string JvmVersion { get; set; }

        public string JvmClassVersion { get; set; }

        public string Platform { get; set; }

        public string WindowsVersion { get; set; }

        public string Architecture { get; set; }
    }
}
