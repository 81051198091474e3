/*
 * Carries one log line from a chat window to Log subscribers; the private setter fixes the message
 * at construction.
 */
using System;

namespace JallaRel.Xvcc.WpfUI
{
    public class LogEventArgs : EventArgs
    {
        string _message;

        public string Message
        {
            get { return _message; }
            private set { _message = value; }
        }

        public LogEventArgs(string message)
        {
            this.Message = message;
        }
    }
}
