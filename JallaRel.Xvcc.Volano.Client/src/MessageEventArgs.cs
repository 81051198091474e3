/*
 * Carries one chat line: the sender, taken from Users or newly made with an empty profile when the
 * nick is unknown, and the text.
 */
using System;

namespace JallaRel.Xvcc.Volano.Client
{
    public class MessageEventArgs : EventArgs
    {
        internal MessageEventArgs(User user, string message)
        {
            this.User = user;
            this.Message = message;
        }

        public User User { get; private set; }

        public string Message { get; private set; }
    }
}
