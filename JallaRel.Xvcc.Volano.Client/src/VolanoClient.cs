/*
 * Talks to a chat server over one TCP connection and turns its packets into events. Connect opens
 * the socket, sends the Access request and starts a background thread running Read. Read
 * dispatches each packet by id to a Read* method, which consumes that packet's fields and hands
 * any event work to Raise. Channels are kept by room name in _channels, and CreateChannel must run
 * before a room's packets arrive for subscribers to see them. Send may be called from any thread,
 * because VolanoStream serializes whole packets under a lock.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace JallaRel.Xvcc.Volano.Client
{
    /// <summary>
    /// A connection to a VolanoChat server. Its events, and the channels', are raised on the
    /// SynchronizationContext it was made on, or else on the thread that reads the server's packets.
    /// </summary>
    public class VolanoClient
    {
        /// <summary>
        /// These are the packet ids, written as the 16-bit first field of every packet.
        /// </summary>
        internal const int Access = 1, Chat = 203, EnterPrivate = 205, EnterRoom = 206, ExitRoom = 208, Ping = 213, UserList = 216;
        /// <summary>
        /// These are the packet types, the 32-bit second field. This client always sends Request
        /// (and Response for pings) and reads Confirm or Indication back.
        /// </summary>
        internal const int Request = 1, Indication = 2, Response = 3, Confirm = 4;
        /// <summary>
        /// This is the result code in Access and EnterRoom replies that means success. Any other
        /// value counts as failure.
        /// </summary>
        internal const int Okay = 1;

        ConnectionArgs _connectionArgs;
        VolanoStream _stream;
        /// <summary>
        /// The context is captured when the client is constructed. A client built on a UI thread
        /// therefore raises its events there, and one built without a context raises them on the
        /// read thread.
        /// </summary>
        SynchronizationContext _context = SynchronizationContext.Current;
        /// <summary>
        /// The dictionary is keyed by room name. CreateChannel writes it on the caller's thread,
        /// and ReadUserList may add to it on the read thread.
        /// </summary>
        ConcurrentDictionary<string, Channel> _channels = new ConcurrentDictionary<string, Channel>();

        public event EventHandler Connected;
        public event EventHandler<ChannelListEventArgs> ChannelListReceived;
        public event EventHandler<UserListEventArgs> UserListReceived;

        public VolanoClient()
            : this(new ConnectionArgs())
        {
        }

        public VolanoClient(ConnectionArgs connectionArgs)
        {
            _connectionArgs = connectionArgs;
        }

        public void Connect(ConnectionArgs connectionArgs)
        {
            _connectionArgs = connectionArgs;
            this.Connect();
        }

        /// <summary>
        /// Runs synchronously. If the TCP connect throws, no packet is sent and no read thread
        /// starts. Each call makes a new stream and starts another read thread.
        /// </summary>
        public void Connect()
        {
            ConnectionArgs ca = _connectionArgs;
            TcpClient tcpClient = new TcpClient(ca.EndPoint.AddressFamily);
            tcpClient.Connect(ca.EndPoint);
            _stream = new VolanoStream(tcpClient.GetStream());
            _stream.WritePacket(Access, Request, "", ca.AppletVersion, ca.AppletUrl, ca.ServerUrl, ca.JvmVendor, ca.JvmVendorUrl,
                ca.JvmVersion, ca.JvmClassVersion, ca.Platform, ca.WindowsVersion, ca.Architecture);

            Thread thread = new Thread(this.Read);
            // The thread is a background thread, so an open connection does not keep the process
            // alive.
            thread.IsBackground = true;
            thread.Start();
        }

        public void SendGetUserList(string room)
        {
            this.Send(UserList, room);
        }

        public Channel CreateChannel(string name, User myself)
        {
            // An existing channel of the same name is replaced, and later packets for that room go
            // only to the new one.
            return _channels[name] = new Channel(this, name, myself);
        }

        internal void Send(int id, params object[] fields)
        {
            _stream.WritePacket(id, Request, fields);
        }

        /// <summary>
        /// Every Read* method must consume all of its packet's fields. A field left unread would
        /// shift all following packets. An unknown id ends the loop, since its length cannot be
        /// known. IOException, which includes the EndOfStreamException thrown at the end of the
        /// stream, also ends the thread without raising anything.
        /// </summary>
        void Read()
        {
            try
            {
                while (true)
                {
                    int id = _stream.ReadUInt16();
                    int type = _stream.ReadInt32();
                    switch (id)
                    {
                        case Access: this.ReadAccess(); break;
                        case UserList: this.ReadUserList(); break;
                        case EnterRoom: this.ReadEnterRoom(type); break;
                        case ExitRoom: this.ReadExitRoom(); break;
                        case Chat: this.ReadChat(type); break;
                        case EnterPrivate: this.ReadEnterPrivate(type); break;
                        // Pings are answered at once on the read thread with a Response packet
                        // that has no fields.
                        case Ping: _stream.WritePacket(Ping, Response); break;
                        default: return;
                    }
                }
            }
            catch (IOException)
            {
            }
        }

        void ReadAccess()
        {
            int result = _stream.ReadInt32();
            string[] rooms = _stream.ReadStrings();
            // This reads a one-byte length and then that many bytes, which are discarded.
            _stream.ReadBytes();
            // On a failed Access nothing is raised, and the loop goes on reading packets.
            if (result == Okay)
            {
                this.Raise(delegate
                {
                    if (this.Connected != null)
                        this.Connected(this, EventArgs.Empty);
                    if (this.ChannelListReceived != null)
                        this.ChannelListReceived(this, new ChannelListEventArgs(rooms));
                });
            }
        }

        void ReadUserList()
        {
            string room = _stream.ReadUtf();
            _stream.ReadInt32();
            _stream.ReadInt32();
            _stream.ReadUtf();
            List<User> users = this.ReadUsers();
            // A room with no channel gets one with a null Myself, and that channel is kept. The
            // factory runs on the read thread.
            Channel channel = _channels.GetOrAdd(room, name => new Channel(this, name, null));
            this.Raise(delegate
            {
                channel.OnUserListReceived(users);
                if (this.UserListReceived != null)
                    this.UserListReceived(this, new UserListEventArgs(channel));
            });
        }

        void ReadEnterRoom(int type)
        {
            // Confirm and Indication packets both begin with profile, room and nick. Only the
            // fields after these differ.
            string profile = _stream.ReadUtf(), room = _stream.ReadUtf(), nick = _stream.ReadUtf();
            Channel channel = this.GetChannel(room);
            // A Confirm answers this user's own Join. Any other type is treated as another user
            // entering, built from the nick and profile read above.
            if (type == Confirm)
            {
                int result = _stream.ReadInt32();
                _stream.ReadInt32();
                _stream.ReadInt32();
                List<User> users = this.ReadUsers();
                this.Raise(delegate { channel.OnEntered(result == Okay, users); });
            }
            else
            {
                _stream.ReadUtf();
                _stream.ReadUtf();
                _stream.ReadUtf();
                this.Raise(delegate { channel.OnUserEntered(new User(nick, profile)); });
            }
        }

        void ReadExitRoom()
        {
            Channel channel = this.GetChannel(_stream.ReadUtf());
            string nick = _stream.ReadUtf();
            this.Raise(delegate { channel.OnUserExited(nick); });
        }

        void ReadChat(int type)
        {
            _stream.ReadBoolean();
            int roomId = _stream.ReadInt32();
            Channel channel = this.GetChannel(_stream.ReadUtf());
            string nick = _stream.ReadUtf(), text = _stream.ReadUtf();
            // Only indications in room 0 are delivered. Other types, such as the server's answer
            // to our own chat, and other room ids are read and dropped.
            if (type == Indication && roomId == 0)
            {
                this.Raise(delegate { channel.OnMessage(nick, text); });
            }
        }

        void ReadEnterPrivate(int type)
        {
            Channel channel = this.GetChannel(_stream.ReadUtf());
            string from = _stream.ReadUtf();
            _stream.ReadUtf();
            _stream.ReadInt32();
            _stream.ReadUtf();
            string profile = _stream.ReadUtf();
            if (type == Indication)
            {
                this.Raise(delegate { channel.OnQuery(new User(from, profile)); });
            }
        }

        List<User> ReadUsers()
        {
            List<User> users = new List<User>();
            // The count comes first. A count of zero or below gives an empty list.
            for (int count = _stream.ReadInt32(); count > 0; count--)
            {
                // Each entry begins with nick and then profile, the argument order of the User
                // constructor.
                users.Add(new User(_stream.ReadUtf(), _stream.ReadUtf()));
                // Each user entry has three more strings after nick and profile, and they are
                // skipped.
                _stream.ReadUtf();
                _stream.ReadUtf();
                _stream.ReadUtf();
            }
            return users;
        }

        /// <summary>
        /// The channel of that room; a room that no channel was created for gets one that nobody
        /// listens to, so that its packets are read past.
        /// </summary>
        Channel GetChannel(string room)
        {
            Channel channel;
            // The new channel is not stored, so each packet for an unknown room gets a separate
            // channel whose events have no handlers.
            return _channels.TryGetValue(room, out channel) ? channel : new Channel(this, room, null);
        }

        /// <summary>
        /// With a context, the action is posted and runs later on that context. The values it uses
        /// were all read before the post, so the read thread can go straight on to the next packet.
        /// </summary>
        void Raise(Action action)
        {
            if (_context != null)
                _context.Post(delegate { action(); }, null);
            else
                action();
        }
    }
}
