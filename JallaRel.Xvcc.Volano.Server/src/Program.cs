/*
 * Sends trace output to the console, constructs a VolanoServer for the port in the first argument
 * or 8000, and keeps the main thread asleep forever.
 */
using System;
using System.Diagnostics;
using System.Threading;

namespace JallaRel.Xvcc.Volano.Server {
    class Program {
        static void Main(string[] args) {
            Trace.Listeners.Add(new ConsoleTraceListener());
            new VolanoServer(args.Length > 0 ? int.Parse(args[0]) : 8000);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
