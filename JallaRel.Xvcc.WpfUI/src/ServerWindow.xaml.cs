using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using JallaRel.Xvcc.Volano.Client;
using System.Net;


namespace JallaRel.Xvcc.WpfUI
{
    public partial class ServerWindow : AvalonDock.DocumentContent, IChatWindow
    {
        public event EventHandler<LogEventArgs> Log;
        public event EventHandler<NewDocumentEventArgs> NewDocumentRequired;
        VolanoClient _volanoClient;


        #region ServerWindow(...)
        public ServerWindow()
        {
            InitializeComponent();

            _volanoClient = new VolanoClient();
            _volanoClient.Connected += new EventHandler(_volanoClient_Connected);
            _volanoClient.ChannelListReceived += new EventHandler<ChannelListEventArgs>(_volanoClient_ChannelListReceived);
            _volanoClient.UserListReceived += new EventHandler<UserListEventArgs>(_volanoClient_UserListReceived);

            IPEndPoint serverEP = new IPEndPoint(Dns.GetHostAddresses(Properties.Settings.Default.ServerHost)[0], Properties.Settings.Default.ServerPort);
            ConnectionArgs ca = new ConnectionArgs(serverEP);
            ca.AppletVersion = "2.6.2.1";
            ca.AppletUrl = "http://www.chat4free.de/chateingang.html";
            ca.Architecture = "x86";
            ca.JvmClassVersion = "5.0.0";
            ca.JvmVendor = "Sun Microsystems Inc.";
            ca.JvmVendorUrl = "http://java.sun.com/";
            ca.JvmVersion = "1.6.0_13";
            ca.Platform = "Windows Vista";
            ca.ServerUrl = "http://chat.chat4free.de/";
            ca.WindowsVersion = "6.0";

            _volanoClient.Connect(ca);
        }
        #endregion
        #region _volanoClient_ChannelListReceived(...)
        void _volanoClient_ChannelListReceived(object sender, ChannelListEventArgs e)
        {
            foreach (string s in e.Channels)
            {
                channelsListView.Items.Add(s);
            }
        } 
        #endregion
        #region _volanoClient_UserListReceived(...)
        void _volanoClient_UserListReceived(object sender, UserListEventArgs e)
        {
            foreach (User user in e.Channel.Users)
            {
                usersListView.Items.Add(user);
            }
        }
        #endregion       
        #region _volanoClient_Connected(...)
        void _volanoClient_Connected(object sender, EventArgs e)
        {
            OnLog(new LogEventArgs("Connected!"));
        } 
        #endregion

        #region channelsListView_MouseDoubleClick (...)
        private void channelsListView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Channel channel = _volanoClient.CreateChannel((string)channelsListView.SelectedItem ?? "N/A", new User(nickTextBox.Text, profileTextBox.Text));
            ChannelWindow channelWindow = new ChannelWindow(channel);
            
            this.OnNewDocumentRequired(new NewDocumentEventArgs(channelWindow));
        }
        #endregion

        private void channelsListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.usersListView.Items.Clear();
            _volanoClient.SendGetUserList(channelsListView.SelectedItem as string);
        }


        #region OnLog(...) & OnNewDocumentRequired(...)

        protected virtual void OnLog(LogEventArgs e)
        {
            if (this.Log != null)
            {
                this.Log(this, e);
            }
        }


        protected virtual void OnNewDocumentRequired(NewDocumentEventArgs e)
        {
            if (this.NewDocumentRequired != null)
            {
                this.NewDocumentRequired(this, e);
            }
        }
        #endregion
    }
}
