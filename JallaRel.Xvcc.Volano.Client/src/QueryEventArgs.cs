/*
 * Carries an incoming private chat: the user who opened it, with the nick and profile from the
 * packet, and a Query named after that nick.
 */
using System;

namespace JallaRel.Xvcc.Volano.Client
{
    public class QueryEventArgs : EventArgs
    {
        internal QueryEventArgs(User otherUser, Query query)
        {
            this.OtherUser = otherUser;
            this.Query = query;
        }

        public User OtherUser { get; private set; }

        public Query Query { get; private set; }
    }
}
