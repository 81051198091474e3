/*
 * Carries the data for a Parted event: Self when this user left or was refused entry, and
 * OtherUser with that user when someone else left.
 */
using System;

namespace JallaRel.Xvcc.Volano.Client
{
    public class PartEventArgs : EventArgs
    {
        internal PartEventArgs(EventDetails eventDetails, User user)
        {
            this.EventDetails = eventDetails;
            this.User = user;
        }

        public EventDetails EventDetails { get; private set; }

        public User User { get; private set; }
    }
}
