/*
 * Names the channel whose Users collection was just replaced by a user list from the server.
 */
using System;

namespace JallaRel.Xvcc.Volano.Client
{
    public class UserListEventArgs : EventArgs
    {
        internal UserListEventArgs(Channel channel)
        {
            this.Channel = channel;
        }

        public Channel Channel { get; private set; }
    }
}
