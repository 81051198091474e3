/*
 * Shows one chat channel as a docked document tab. It subscribes to the channel's join, message,
 * part, query and user-list events and renders each one as a paragraph in the rich text box, and
 * it sends typed text when Return is pressed. An incoming private query is not shown here; it is
 * passed up through NewDocumentRequired with a new QueryWindow so the host can add that tab. A
 * dispatcher timer, started and stopped by a checkbox, posts a random short message at random
 * intervals. Closing the window stops the timer and parts the channel.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

using JallaRel.Xvcc.Volano.Client;
using AvalonDock;

namespace JallaRel.Xvcc.WpfUI
{
    /// <summary>
    /// Interaction logic for ChannelWindow.xaml
    /// </summary>
    public partial class ChannelWindow : DocumentContent, IChatWindow
    {
        public event EventHandler<LogEventArgs> Log;
        public event EventHandler<NewDocumentEventArgs> NewDocumentRequired;
        /// <summary>
        /// Stays null when the parameterless constructor is used; every handler, SendMessage and
        /// Window_Closing assume it is set.
        /// </summary>
        Channel _channel;

        System.Windows.Threading.DispatcherTimer _idleTimer;

        public ChannelWindow()
        {
            this.InitializeComponent();          
        }

        /// <summary>
        /// The handlers are attached before Join so that any events Join triggers already reach
        /// this window.
        /// </summary>
        public ChannelWindow(Channel channel) : this()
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

            // The timer is bound to this window's Dispatcher, so Tick runs on the UI thread and
            // may touch controls; it starts only when the checkbox is checked.
            _idleTimer = new System.Windows.Threading.DispatcherTimer(
                System.Windows.Threading.DispatcherPriority.Normal,
                this.Dispatcher);
            _idleTimer.Tick += new EventHandler(this._idleTimer_Tick);
        }

        /// <summary>
        /// Each tick sends one message and then draws a new interval, so the gaps between messages
        /// vary.
        /// </summary>
        private void _idleTimer_Tick(object sender, EventArgs e)
        {
            SendMessage(GetRandomMessage());
            _idleTimer.Interval = GetRandomTimeSpan();
        }

        static string GetRandomMessage()
        {
            string[] msgs = { "hm", "blah", "lala", "möp", "humppa!", "duffdaraduff" };
            return msgs[(new Random()).Next(msgs.Length)];
        }

        /// <summary>
        /// Random.Next excludes its upper bound, so this yields 10 to 24 minutes plus 0 to 58
        /// seconds; for example, draws of 12 and 30 give 00:12:30.
        /// </summary>
        static TimeSpan GetRandomTimeSpan()
        {
            Random rnd = new Random();
            return new TimeSpan(0, rnd.Next(10, 25), rnd.Next(0, 59));
        }

        void _channel_Joined(object sender, ChannelEventArgs e)
        {
            if (e.EventDetails == EventDetails.OtherUser)
            {
                AppendToRtf(string.Format("User joined: {0}", e.User.Nick));
            }
            else
            {
                AppendToRtf(string.Format("I joined the channel '{0}'", e.Channel.Name));
            }
        }

        void _channel_Message(object sender, MessageEventArgs e)
        {
            AppendToRtf(string.Format("{0}: {1}", e.User.Nick, e.Message));
        }

        void _channel_Parted(object sender, PartEventArgs e)
        {
            if (e.EventDetails == EventDetails.OtherUser)
            {
                AppendToRtf(string.Format("User left: {0}", e.User.Nick));
            }
            else if (e.EventDetails == EventDetails.Self)
            {
                AppendToRtf("I left the channel. Idle kick?");
            }
        }

        void _channel_Query(object sender, QueryEventArgs e)
        {
            // The query is not shown here; it is logged, and the host is asked to dock a new
            // QueryWindow built around it.
            this.OnLog(new LogEventArgs(string.Format("Query received from '{0}'", e.OtherUser)));            
            this.OnNewDocumentRequired(new NewDocumentEventArgs(new QueryWindow(e.Query)));
        }

        void _channel_UserListReceived(object sender, UserListEventArgs e)
        {
            // Reassigns the same Users collection so the list view takes up the received user
            // list.
            this.usersListView.ItemsSource = _channel.Users;            
        }



        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            _idleTimer.Stop();
            _channel.Part();
        }

        private void messageTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                SendMessage();
            }
        }

        /// <summary>
        /// Prefixes the current time in the culture's long time format, giving output such as
        /// "[14:03:21] User joined: bob".
        /// </summary>
        private void AppendToRtf(string text)
        {
            Paragraph p = new Paragraph();
            p.Inlines.Add(string.Format("[{0}] {1}", DateTime.Now.ToLongTimeString(), text));
            AppendToRtf(p);
        }

        private void AppendToRtf(Block block)
        {
            this.messagesRichTextBox.Document.Blocks.Add(block);
            this.messagesRichTextBox.ScrollToEnd();
        }

        /// <summary>
        /// The text box is cleared even when its text was empty and nothing was sent.
        /// </summary>
        private void SendMessage()
        {
            this.SendMessage(messageTextBox.Text);

            messageTextBox.Clear();
        }

        /// <summary>
        /// Empty text is skipped. Sent text is echoed locally as "&lt;nick&gt; text" in a
        /// TextBlock, without the timestamp that incoming lines get.
        /// </summary>
        private void SendMessage(string message)
        {
            if (message.Length > 0)
            {
                _channel.SendMessage(message);

                Paragraph paragraph = new Paragraph();
                TextBlock textBlock = new TextBlock(new Run(string.Format("<{0}> {1}",
                    _channel.Myself.Nick,
                    message)));
                paragraph.Inlines.Add(textBlock);
                AppendToRtf(paragraph);
            }
        }



        /// <summary>
        /// The null check avoids raising the event when no host has subscribed.
        /// </summary>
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

        /// <summary>
        /// The interval is set before Start, so the first message also comes after a random delay.
        /// </summary>
        private void antiIdleTimerCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            _idleTimer.Interval = GetRandomTimeSpan();
            _idleTimer.Start();
        }

        private void antiIdleTimerCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            _idleTimer.Stop();
        }
    }
}
