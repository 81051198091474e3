/*
 * Shows one chat channel as a docked document. The constructor subscribes to the channel's join,
 * message, part, query and user-list events, joins the channel, and binds the user list. Each
 * event handler writes a timestamped paragraph into the message pane. Text typed and sent with
 * Enter goes to the channel and is echoed locally. An incoming query is reported through Log and
 * handed on as a new QueryWindow through NewDocumentRequired, so both take effect only if the host
 * subscribes. Window_Closing parts the channel.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

using AvalonDock;
using JallaRel.Xvcc.Volano.Client;

namespace JallaRel.Xvcc.WpfUI
{
    /// <summary>
    /// ChannelWindow
    /// </summary>
    public partial class ChannelWindow : DocumentContent, IChatWindow
    {
        #region Fields

        Channel _channel;

        public event EventHandler<LogEventArgs> Log;

        public event EventHandler<NewDocumentEventArgs> NewDocumentRequired;
        #endregion

        #region Constructors

        public ChannelWindow()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Handlers are attached before Join, so any event the channel raises from the join onward
        /// reaches this window.
        /// </summary>
        public ChannelWindow(Channel channel)
            : this()
        {
            _channel = channel;
            _channel.Joined += new EventHandler<ChannelEventArgs>(_channel_Joined);
            _channel.Message += new EventHandler<MessageEventArgs>(_channel_Message);
            _channel.Parted += new EventHandler<PartEventArgs>(_channel_Parted);
            _channel.Query += new EventHandler<QueryEventArgs>(_channel_Query);
            _channel.UserListReceived += new EventHandler<UserListEventArgs>(_channel_UserListReceived);
            _channel.Join();
            this.usersListView.ItemsSource = _channel.Users;
            this.Title = _channel.Name;
        }
        #endregion

        #region Methods

        void _channel_Joined(object sender, ChannelEventArgs e)
        {
            // Any value other than OtherUser is reported as our own join, while the part handler
            // below writes nothing for values other than OtherUser and Self.
            if (e.EventDetails == EventDetails.OtherUser)
            {
                AppendToRtf("User joined: " + e.User.Nick);
            }
            else
            {
                AppendToRtf(string.Format("I joined the channel '{0}'", e.Channel.Name));
            }
        }

        void _channel_Message(object sender, MessageEventArgs e)
        {
            AppendToRtf(e.User.Nick + ": " + e.Message);
        }

        void _channel_Parted(object sender, PartEventArgs e)
        {
            if (e.EventDetails == EventDetails.OtherUser)
            {
                AppendToRtf("User left: " + e.User.Nick);
            }
            else if (e.EventDetails == EventDetails.Self)
            {
                AppendToRtf("I left the channel. Idle kick?");
            }
        }

        void _channel_Query(object sender, QueryEventArgs e)
        {
            this.OnLog(new LogEventArgs(string.Format("Query received from '{0}'", e.OtherUser)));
            // The QueryWindow is only built here; it is shown by whichever host handles
            // NewDocumentRequired, and with no subscriber it is dropped.
            this.OnNewDocumentRequired(new NewDocumentEventArgs(new QueryWindow(e.Query)));
        }

        void _channel_UserListReceived(object sender, UserListEventArgs e)
        {
            // Rebinds the list to the channel's current Users collection each time a fresh user
            // list arrives.
            this.usersListView.ItemsSource = this._channel.Users;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            _channel.Part();
        }

        private void messageTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter sends; every other key is left to the text box.
            if (e.Key == Key.Enter)
            {
                SendMessage();
            }
        }

        /// <summary>
        /// Prefixes the current local time in long-time form, giving for example "[HH:mm:ss] User
        /// joined: bob", with the exact pattern set by the culture.
        /// </summary>
        private void AppendToRtf(string text)
        {
            Paragraph p = new Paragraph();
            p.Inlines.Add("[" + DateTime.Now.ToLongTimeString() + "] " + text);
            this.AppendToRtf(p);
        }

        private void AppendToRtf(Block block)
        {
            this.messagesRichTextBox.Document.Blocks.Add(block);
            // Scrolling after each block keeps the newest line in view.
            this.messagesRichTextBox.ScrollToEnd();
        }

        private void SendMessage()
        {
            SendMessage(this.messageTextBox.Text);
            // The box is cleared even when it was empty and nothing was sent.
            this.messageTextBox.Clear();
        }

        private void SendMessage(string message)
        {
            // Empty text is neither sent nor echoed, but whitespace-only text passes this check.
            if (message.Length > 0)
            {
                _channel.SendMessage(message);
                Paragraph p = new Paragraph();
                // Our own lines are echoed as "<nick> text", while incoming lines read "nick:
                // text". The echo also carries no timestamp, because it bypasses the string
                // overload.
                TextBlock textBlock = new TextBlock(new Run(string.Format("<{0}> {1}", _channel.Myself.Nick, message)));
                p.Inlines.Add(textBlock);
                this.AppendToRtf(p);
            }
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

        #endregion
    }
}
