/*
 * Connects a VolanoClient, built with default ConnectionArgs, as soon as the window is
 * constructed, and acts as the server browser. The received channel list fills the channel list.
 * Selecting a channel clears the user list and requests that channel's users, which the user-list
 * handler then appends. Double-clicking a channel creates a Channel for the nick and profile typed
 * in the text boxes, wraps it in a ChannelWindow, and passes it to the host through
 * NewDocumentRequired. Connection success is reported through Log.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using AvalonDock;
using JallaRel.Xvcc.Volano.Client;

namespace JallaRel.Xvcc.WpfUI
{
    /// <summary>
    /// ServerWindow
    /// </summary>
    public partial class ServerWindow : DocumentContent, IChatWindow
    {
        VolanoClient _volanoClient;

        public event EventHandler<LogEventArgs> Log;
        public event EventHandler<NewDocumentEventArgs> NewDocumentRequired;

        public ServerWindow()
        {
            this.InitializeComponent();

            _volanoClient = new VolanoClient(new ConnectionArgs());
            // Handlers are attached before Connect, so events raised while connecting are
            // observed.
            _volanoClient.Connected += new EventHandler(_volanoClient_Connected);
            _volanoClient.ChannelListReceived += new EventHandler<ChannelListEventArgs>(_volanoClient_ChannelListReceived);
            _volanoClient.UserListReceived += new EventHandler<UserListEventArgs>(_volanoClient_UserListReceived);
            _volanoClient.Connect();
        }

        void _volanoClient_ChannelListReceived(object sender, ChannelListEventArgs e)
        {
            // Channel names are appended to whatever the list already holds.
            foreach (string channel in e.Channels)
            {
                channelsListView.Items.Add(channel);
            }
        }

        void _volanoClient_Connected(object sender, EventArgs e)
        {
            OnLog(new LogEventArgs("Connected!"));
        }

        void _volanoClient_UserListReceived(object sender, UserListEventArgs e)
        {
            // Users are read from the channel carried in the event, not from a separate list in
            // the arguments.
            foreach (User user in e.Channel.Users)
            {
                usersListView.Items.Add(user);
            }
        }

        private void channelsListView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A null or non-string selection yields the channel name "N/A"; the new user takes the
            // current nick and profile text.
            Channel channel = _volanoClient.CreateChannel(this.channelsListView.SelectedItem as string ?? "N/A",
                new User(nickTextBox.Text, profileTextBox.Text));
            ChannelWindow channelWindow = new ChannelWindow(channel);
            this.OnNewDocumentRequired(new NewDocumentEventArgs(channelWindow));
        }

        private void channelsListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing first keeps the previous channel's users from mixing with the reply to this
            // request.
            this.usersListView.Items.Clear();
            _volanoClient.SendGetUserList(this.channelsListView.SelectedItem as String);
        }

        protected virtual void OnLog(LogEventArgs e)
        {
            // Copying the delegate first means a subscriber removed between the null check and the
            // call cannot cause a null invocation.
            EventHandler<LogEventArgs> handler = this.Log;
            if (handler != null)
                handler(this, e);
        }

        protected virtual void OnNewDocumentRequired(NewDocumentEventArgs e)
        {
            EventHandler<NewDocumentEventArgs> handler = this.NewDocumentRequired;
            if (handler != null)
                handler(this, e);
        }
    }
}
