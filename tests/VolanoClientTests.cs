using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

using JallaRel.Xvcc.Volano.Client;
using VolanoChatServer;
using Xunit;

namespace Xvcc.Tests
{
    /// <summary>
    /// The client against the stand-in VolanoChat server on 127.0.0.1; each handler logs a line.
    /// </summary>
    public class VolanoClientTests
    {
        ChatServer _server = new ChatServer(0, "Lobby", "Chat");
        List<string> _events = new List<string>();

        class QueuingContext : SynchronizationContext
        {
            public BlockingCollection<Action> Posted = new BlockingCollection<Action>();

            public override void Post(SendOrPostCallback callback, object state)
            {
                Posted.Add(() => callback(state));
            }
        }

        [Fact]
        public void ConnectRaisesConnectedAndTheRoomsOnTheContextTheClientWasMadeOn()
        {
            QueuingContext context = new QueuingContext();
            Connect(context);
            Action posted;
            Assert.True(context.Posted.TryTake(out posted, 5000));
            Assert.Empty(_events);
            posted();
            Assert.Equal(new[] { "connected", "rooms Lobby,Chat" }, _events);
        }

        [Fact]
        public void UserListNamesWhoIsInTheRoom()
        {
            Join("alice");
            Expect("alice: joined Self alice");
            Connect().SendGetUserList("Lobby");
            Expect("user list Lobby alice");
        }

        [Fact]
        public void JoinIsSeenBySelfAndByTheOthers()
        {
            Channel alice = Join("alice");
            Expect("alice: users alice", "alice: joined Self alice");
            Join("bob");
            Expect("bob: users alice,bob", "bob: joined Self bob", "alice: joined OtherUser bob");
            Assert.Equal(new[] { "alice", "bob" }, alice.Users.Select(user => user.Nick));
        }

        [Fact]
        public void MessageReachesTheOthersAndIsNotEchoed()
        {
            Channel alice = Join("alice");
            Channel bob = Join("bob");
            Expect("alice: joined OtherUser bob");
            alice.SendMessage("möp");
            Expect("bob: message alice möp");
            bob.SendMessage("hi");
            Expect("alice: message bob hi");
            Assert.Single(_events, e => e.StartsWith("alice: message"));
        }

        [Fact]
        public void PartIsSeenByTheOthers()
        {
            Channel alice = Join("alice");
            Channel bob = Join("bob");
            Expect("alice: joined OtherUser bob");
            bob.Part();
            Expect("alice: parted OtherUser bob");
            Assert.Equal(new[] { "alice" }, alice.Users.Select(user => user.Nick));
        }

        [Fact]
        public void PrivateChatOpenedByAnotherUserRaisesQuery()
        {
            Join("alice");
            Expect("alice: joined Self alice");
            VolanoStream carol = new VolanoStream(new TcpClient("127.0.0.1", _server.Port).GetStream());
            carol.WritePacket(VolanoClient.Access, VolanoClient.Request, new object[11]);
            carol.WritePacket(VolanoClient.EnterRoom, VolanoClient.Request, "carol's profile", "Lobby", "carol");
            carol.WritePacket(VolanoClient.EnterPrivate, VolanoClient.Request, "Lobby", "carol", "alice");
            Expect("alice: query carol carol's profile carol");
        }

        [Fact]
        public void NickAlreadyInTheRoomGivesPartedSelf()
        {
            Join("alice");
            Expect("alice: joined Self alice");
            Join("alice");
            Expect("alice: parted Self alice");
        }

        [Fact]
        public void HandshakePingAndRemovalAsARealServerSendsThem()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            SynchronizationContext.SetSynchronizationContext(null);
            VolanoClient client = new VolanoClient(new ConnectionArgs(new IPEndPoint(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port))
            {
                AppletVersion = "ö\0\U0001D11E", AppletUrl = "b", ServerUrl = "c", JvmVendor = "d", JvmVendorUrl = "e",
                JvmVersion = "f", JvmClassVersion = "g", Platform = "h", WindowsVersion = "i", Architecture = "j"
            });
            client.ChannelListReceived += (s, e) => Log("rooms " + string.Join(",", e.Channels));
            client.CreateChannel("r", new User("me", "")).Parted += (s, e) => Log("parted " + e.EventDetails);
            client.Connect();
            NetworkStream server = listener.AcceptTcpClient().GetStream();
            server.ReadTimeout = 5000;
            BinaryReader reader = new BinaryReader(server);

            // Access: the default room "", then the fields in order, in Java's modified UTF-8.
            byte[] modifiedUtf8 = { 0, 10, 0xC3, 0xB6, 0xC0, 0x80, 0xED, 0xA0, 0xB4, 0xED, 0xB4, 0x9E };
            byte[] access = new byte[] { 0, 1, 0, 0, 0, 1, 0, 0 }.Concat(modifiedUtf8)
                .Concat("bcdefghij".SelectMany(c => new byte[] { 0, 1, (byte)c })).ToArray();
            Assert.Equal(access, reader.ReadBytes(access.Length));

            // Access confirm: OKAY, one room, a challenge that the client reads past; then a Ping request.
            byte[] confirm = new byte[] { 0, 1, 0, 0, 0, 4, 0, 0, 0, 1, 0, 0, 0, 1 }.Concat(modifiedUtf8)
                .Concat(new byte[] { 8, 1, 2, 3, 4, 5, 6, 7, 8, 0, 0xD5, 0, 0, 0, 1 }).ToArray();
            server.Write(confirm, 0, confirm.Length);
            Expect("rooms ö\0\U0001D11E");
            Assert.Equal(new byte[] { 0, 0xD5, 0, 0, 0, 3 }, reader.ReadBytes(6));

            // An ExitRoom indication for a room that no channel was created for is read past.
            server.Write(new byte[] { 0, 208, 0, 0, 0, 2, 0, 1, (byte)'x', 0, 1, (byte)'y' }, 0, 12);

            // An ExitRoom indication that names oneself: one was removed from the room.
            server.Write(new byte[] { 0, 208, 0, 0, 0, 2, 0, 1, (byte)'r', 0, 2, (byte)'m', (byte)'e' }, 0, 13);
            Expect("parted Self");
        }

        VolanoClient Connect(SynchronizationContext context = null)
        {
            SynchronizationContext.SetSynchronizationContext(context);
            VolanoClient client = new VolanoClient(new ConnectionArgs(new IPEndPoint(IPAddress.Loopback, _server.Port)));
            client.Connected += delegate { Log("connected"); };
            client.ChannelListReceived += (s, e) => Log("rooms " + string.Join(",", e.Channels));
            client.UserListReceived += (s, e) => Log("user list " + e.Channel.Name + " " + string.Join(",", e.Channel.Users));
            client.Connect();
            return client;
        }

        Channel Join(string nick)
        {
            Channel channel = Connect().CreateChannel("Lobby", new User(nick, nick + "'s profile"));
            channel.Joined += (s, e) => Log(nick + ": joined " + e.EventDetails + " " + e.User.Nick);
            channel.Parted += (s, e) => Log(nick + ": parted " + e.EventDetails + " " + e.User.Nick);
            channel.Message += (s, e) => Log(nick + ": message " + e.User.Nick + " " + e.Message);
            channel.Query += (s, e) => Log(nick + ": query " + e.OtherUser.Nick + " " + e.OtherUser.Profile + " " + e.Query.Name);
            channel.UserListReceived += (s, e) => Log(nick + ": users " + string.Join(",", channel.Users));
            channel.Join();
            return channel;
        }

        void Log(string e)
        {
            lock (_events)
            {
                _events.Add(e);
            }
        }

        void Expect(params string[] expected)
        {
            Assert.True(SpinWait.SpinUntil(() => { lock (_events) return expected.All(_events.Contains); }, 5000),
                "expected: " + string.Join("; ", expected) + "; got: " + string.Join("; ", _events));
        }
    }
}
