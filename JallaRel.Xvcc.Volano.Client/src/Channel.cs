/*
 * Represents one room as seen by the user in Myself. Join, Part and SendMessage send request
 * packets through the owning VolanoClient. The client's read thread decodes the server's replies
 * and calls the internal On* methods through Raise, and those methods update Users and raise this
 * channel's events. Users is replaced by a new collection on every user list, so read it again
 * after UserListReceived or Joined rather than keeping an old reference.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace JallaRel.Xvcc.Volano.Client
{
    /// <summary>
    /// A public room of the server, as seen by one user: Myself.
    /// </summary>
    public class Channel
    {
        VolanoClient _client;

        public event EventHandler<ChannelEventArgs> Joined;
        public event EventHandler<MessageEventArgs> Message;
        public event EventHandler<PartEventArgs> Parted;
        public event EventHandler<QueryEventArgs> Query;
        public event EventHandler<UserListEventArgs> UserListReceived;

        internal Channel(VolanoClient client, string name, User myself)
        {
            _client = client;
            this.Name = name;
            this.Myself = myself;
            this.Users = new ObservableCollection<User>();
        }

        public string Name { get; private set; }

        public User Myself { get; private set; }

        public ObservableCollection<User> Users { get; private set; }

        public void Join()
        {
            // The fields go out as profile, room, nick. ReadEnterRoom reads them back in this
            // order from the server's Confirm or Indication.
            _client.Send(VolanoClient.EnterRoom, this.Myself.Profile, this.Name, this.Myself.Nick);
        }

        public void Part()
        {
            _client.Send(VolanoClient.ExitRoom, this.Name, this.Myself.Nick);
        }

        public void SendMessage(string message)
        {
            // The fields are a false flag, room id 0, room name, nick and text, the same layout
            // ReadChat reads. Only incoming chats with room id 0 are turned into Message events.
            _client.Send(VolanoClient.Chat, false, 0, this.Name, this.Myself.Nick, message);
        }

        internal void OnUserListReceived(List<User> users)
        {
            // The list replaces the collection instead of being merged into it, so handlers bound
            // to the previous collection see no further Add or Remove.
            this.Users = new ObservableCollection<User>(users);
            if (this.UserListReceived != null)
                this.UserListReceived(this, new UserListEventArgs(this));
        }

        /// <summary>
        /// This is called with the Confirm for this user's own EnterRoom. On success it fills Users
        /// first so Joined handlers already see the members. On a refusal it raises Parted with
        /// Self, and Users is left untouched.
        /// </summary>
        internal void OnEntered(bool okay, List<User> users)
        {
            if (okay)
            {
                this.OnUserListReceived(users);
                if (this.Joined != null)
                    this.Joined(this, new ChannelEventArgs(EventDetails.Self, this.Myself, this));
            }
            else if (this.Parted != null)
            {
                this.Parted(this, new PartEventArgs(EventDetails.Self, this.Myself));
            }
        }

        internal void OnUserEntered(User user)
        {
            this.Users.Add(user);
            if (this.Joined != null)
                this.Joined(this, new ChannelEventArgs(EventDetails.OtherUser, user, this));
        }

        internal void OnUserExited(string nick)
        {
            // Myself is null for channels the client creates on its own, as for user lists of
            // rooms nobody called CreateChannel for. In that case every exit is treated as another
            // user's.
            if (this.Myself != null && nick == this.Myself.Nick)
            {
                if (this.Parted != null)
                    this.Parted(this, new PartEventArgs(EventDetails.Self, this.Myself));
                return;
            }
            // For an unknown nick, FindUser returns a new User. User does not override equality,
            // so Remove then finds nothing and Users stays unchanged, but Parted is still raised.
            User user = this.FindUser(nick);
            this.Users.Remove(user);
            if (this.Parted != null)
                this.Parted(this, new PartEventArgs(EventDetails.OtherUser, user));
        }

        internal void OnMessage(string nick, string text)
        {
            if (this.Message != null)
                this.Message(this, new MessageEventArgs(this.FindUser(nick), text));
        }

        internal void OnQuery(User otherUser)
        {
            if (this.Query != null)
                this.Query(this, new QueryEventArgs(otherUser, new Query(otherUser.Nick)));
        }

        /// <summary>
        /// Returns the first member with that nick. If there is none, it returns a new User with
        /// that nick and an empty profile, so event arguments never carry a null user.
        /// </summary>
        User FindUser(string nick)
        {
            return this.Users.FirstOrDefault(user => user.Nick == nick) ?? new User(nick, "");
        }
    }
}
