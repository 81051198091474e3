/*
 * Carries the data for a Joined event: Self or OtherUser, the user who entered, and the channel
 * they entered. Only code in this assembly can create one.
 */
using System;

namespace JallaRel.Xvcc.Volano.Client
{
    public class ChannelEventArgs : EventArgs
    {
        internal ChannelEventArgs(EventDetails eventDetails, User user, Channel channel)
        {
            this.EventDetails = eventDetails;
            this.User = user;
            this.Channel = channel;
        }

        public EventDetails EventDetails { get; private set; }

        public User User { get; private set; }

        public Channel Channel { get; private set; }
    }
}
