// Stands in for the VolanoChat server, a commercial Java server that can't be had here, for the
// tests and for trying the UIs. It speaks the VolanoChat protocol for the packets that the client
// sends, and EnterPrivate, keeping its rooms and their members in memory. No authentication,
// version check, pings or admin.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

using JallaRel.Xvcc.Volano.Client;
using static JallaRel.Xvcc.Volano.Client.VolanoClient;

namespace VolanoChatServer
{
    public class ChatServer
    {
        const int NameTaken = 3, NoSuchRoom = 5;

        class Member
        {
            public string Name, Profile;
            public VolanoStream Stream;
        }

        TcpListener _listener;
        Dictionary<string, List<Member>> _rooms = new Dictionary<string, List<Member>>();
        int _privateRoomId;

        public static void Main(string[] args)
        {
            string[] rooms = args.Length > 1 ? args.Skip(1).ToArray() : new[] { "Lobby", "Chat" };
            ChatServer server = new ChatServer(args.Length > 0 ? int.Parse(args[0]) : 8000, rooms);
            Console.WriteLine("VolanoChat stand-in on 127.0.0.1:{0}, rooms: {1}", server.Port, string.Join(", ", rooms));
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Listens on 127.0.0.1 at that port (0: a free one, see Port).
        /// </summary>
        public ChatServer(int port, params string[] rooms)
        {
            foreach (string room in rooms)
            {
                _rooms[room] = new List<Member>();
            }
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            this.Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
            new Thread(this.Accept) { IsBackground = true }.Start();
        }

        public int Port { get; private set; }

        void Accept()
        {
            while (true)
            {
                VolanoStream stream = new VolanoStream(_listener.AcceptTcpClient().GetStream());
                new Thread(() => this.Serve(stream)) { IsBackground = true }.Start();
            }
        }

        void Serve(VolanoStream stream)
        {
            try
            {
                while (true)
                {
                    int id = stream.ReadUInt16();
                    stream.ReadInt32();
                    switch (id)
                    {
                        case Access: this.OnAccess(stream); break;
                        case UserList: this.OnUserList(stream); break;
                        case EnterRoom: this.OnEnterRoom(stream); break;
                        case Chat: this.OnChat(stream); break;
                        case ExitRoom: this.OnExitRoom(stream.ReadUtf(), stream.ReadUtf(), stream); break;
                        case EnterPrivate: this.OnEnterPrivate(stream); break;
                        default: return;
                    }
                }
            }
            catch (IOException)
            {
            }
            finally
            {
                lock (_rooms)
                {
                    foreach (string room in _rooms.Keys)
                    {
                        this.OnExitRoom(room, null, stream);
                    }
                }
            }
        }

        void OnAccess(VolanoStream stream)
        {
            string[] fields = Enumerable.Range(0, 11).Select(i => stream.ReadUtf()).ToArray();
            Console.WriteLine("Access: applet version {0}, document base {1}, os.name {2}", fields[1], fields[2], fields[8]);
            stream.WritePacket(Access, Confirm, Okay, _rooms.Keys.ToArray(), new byte[0]);
        }

        void OnUserList(VolanoStream stream)
        {
            string room = stream.ReadUtf();
            lock (_rooms)
            {
                List<Member> members;
                bool found = _rooms.TryGetValue(room, out members);
                stream.WritePacket(UserList, Confirm, room, found ? Okay : 2 /* NO_SUCH_ROOM */, found ? 1 : 0, "", Entries(members));
            }
        }

        void OnEnterRoom(VolanoStream stream)
        {
            string profile = stream.ReadUtf(), room = stream.ReadUtf(), name = stream.ReadUtf();
            lock (_rooms)
            {
                List<Member> members;
                int result = !_rooms.TryGetValue(room, out members) ? NoSuchRoom : members.Any(m => m.Name == name) ? NameTaken : Okay;
                if (result != Okay)
                {
                    stream.WritePacket(EnterRoom, Confirm, profile, room, name, result, 0, 0, 0);
                    return;
                }
                foreach (Member member in members)
                {
                    Tell(member, EnterRoom, profile, room, name, "", "false", "false");
                }
                members.Add(new Member { Name = name, Profile = profile, Stream = stream });
                stream.WritePacket(EnterRoom, Confirm, profile, room, name, Okay, 1, members.Count, Entries(members));
            }
        }

        void OnChat(VolanoStream stream)
        {
            stream.ReadBoolean();
            int roomId = stream.ReadInt32();
            string room = stream.ReadUtf();
            stream.ReadUtf();
            string text = stream.ReadUtf();
            lock (_rooms)
            {
                Member sender = this.Find(room, m => m.Stream == stream);
                if (sender != null)
                {
                    foreach (Member member in _rooms[room].Where(m => m != sender))
                    {
                        Tell(member, Chat, false, roomId, room, sender.Name, text);
                    }
                }
                stream.WritePacket(Chat, Confirm, false, roomId, room, "", "");
            }
        }

        /// <summary>
        /// The connection leaves the room (the name it sends is not needed), and the others are told.
        /// </summary>
        void OnExitRoom(string room, string name, VolanoStream stream)
        {
            lock (_rooms)
            {
                Member leaver = this.Find(room, m => m.Stream == stream);
                if (leaver != null)
                {
                    _rooms[room].Remove(leaver);
                    foreach (Member member in _rooms[room])
                    {
                        Tell(member, ExitRoom, room, leaver.Name);
                    }
                }
            }
        }

        void OnEnterPrivate(VolanoStream stream)
        {
            string room = stream.ReadUtf(), from = stream.ReadUtf(), to = stream.ReadUtf();
            lock (_rooms)
            {
                Member sender = this.Find(room, m => m.Stream == stream);
                Member receiver = this.Find(room, m => m.Name == to);
                if (sender != null && receiver != null)
                {
                    int privateRoomId = ++_privateRoomId;
                    Tell(receiver, EnterPrivate, room, sender.Name, to, privateRoomId, "", sender.Profile);
                    stream.WritePacket(EnterPrivate, Confirm, room, sender.Name, to, privateRoomId, "", receiver.Profile);
                }
            }
        }

        /// <summary>
        /// Sends an indication to another member; where its connection has dropped, its own thread removes it.
        /// </summary>
        static void Tell(Member member, int id, params object[] fields)
        {
            try
            {
                member.Stream.WritePacket(id, Indication, fields);
            }
            catch (IOException)
            {
            }
        }

        IEnumerable<Member> Members(string room)
        {
            List<Member> members;
            return _rooms.TryGetValue(room, out members) ? members : Enumerable.Empty<Member>();
        }

        Member Find(string room, Func<Member, bool> match)
        {
            return this.Members(room).FirstOrDefault(match);
        }

        /// <summary>
        /// A user list: the count, then each member's name, profile, host, member and link.
        /// </summary>
        static object[] Entries(List<Member> members)
        {
            members = members ?? new List<Member>();
            return new object[] { members.Count }
                .Concat(members.SelectMany(m => new object[] { m.Name, m.Profile, "", "false", "false" })).ToArray();
        }
    }
}
