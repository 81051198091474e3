/*
 * Carries the room names from the server's successful Access reply, passed on unchanged in the
 * server's order.
 */
using System;

namespace JallaRel.Xvcc.Volano.Client
{
    public class ChannelListEventArgs : EventArgs
    {
        internal ChannelListEventArgs(string[] channels)
        {
            this.Channels = channels;
        }

        public string[] Channels { get; private set; }
    }
}
