/*
 * Listens for TCP connections on all local addresses and stores each accepted client in a
 * dictionary, starting the next asynchronous accept once each one ends.
 */
using System;
using System.Net;
using System.Net.Sockets;

using System.Collections.Generic;

using System.Diagnostics;

namespace JallaRel.Xvcc.Volano.Server {
    public class VolanoServer {
        private TcpListener _tcpListener;

        private Dictionary<string, TcpClient> _tcpClients = new Dictionary<string, TcpClient>();

        public VolanoServer(int port) {
            _tcpListener = new TcpListener(IPAddress.Any, port);
            _tcpListener.Start();

            _tcpListener.BeginAcceptTcpClient(new AsyncCallback(AcceptTcpClient), null);
        }

        private void AcceptTcpClient(IAsyncResult ar) {
            // Keys count up from "1", so with two clients stored the next one is filed under "3".
            _tcpClients.Add((_tcpClients.Count + 1).ToString(), _tcpListener.EndAcceptTcpClient(ar));

            Debug.WriteLine("Clients connected: " + _tcpClients.Count);

            _tcpListener.BeginAcceptTcpClient(new AsyncCallback(AcceptTcpClient), null);
        }
    }
}
