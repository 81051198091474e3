using System;
using System.Windows;
using System.Windows.Controls;

using System.Windows.Threading;
using JallaRel.Xvcc.Volano.Client;

namespace JallaRel.Xvcc.WpfUI
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region MainWindow(...) & Methods
        public MainWindow()
        {
            InitializeComponent();

            this.mainDockingManager.PropertyChanged+=new System.ComponentModel.PropertyChangedEventHandler(mainDockingManager_PropertyChanged);
        }

        void mainDockingManager_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            
            if(e.PropertyName == "ActiveContent" && mainDockingManager.ActiveContent != null)
            {
                System.Diagnostics.Trace.WriteLine("ActiveContent changed to: " + mainDockingManager.ActiveContent.Title);
            }
            else
            if(e.PropertyName == "ActiveDocument" && mainDockingManager.ActiveDocument != null)
            {
                System.Diagnostics.Trace.WriteLine("ActiveDocument changed to: " + mainDockingManager.ActiveDocument.Title);
            }
        }
        #endregion

        #region expander1_Collapsed (Expander) - Testing
        private void expander1_Collapsed(object sender, RoutedEventArgs e)
        {
        }
        #endregion

        private void connectButton_Click(object sender, RoutedEventArgs e)
        {
            ServerWindow serverWindow = new ServerWindow();
            this.AddDocument(serverWindow);            
        }

        private void testWindowButton_Click(object sender, RoutedEventArgs e)
        {
            new TestWindow2().Show();
        }

        private void IChatWindow_Log(object sender, LogEventArgs e)
        {
            this.logRichTextbox.AppendText(string.Format("[{0}] {1}{2}", DateTime.Now.ToLongTimeString(), e.Message, Environment.NewLine));
            this.logRichTextbox.ScrollToEnd();
        }

        private void IChatWindow_NewDocumentRequired(object sender, NewDocumentEventArgs e)
        {
            this.AddDocument(e.DocumentToAdd);
        }

        private void AddDocument(AvalonDock.DocumentContent documentContent)
        {
            IChatWindow chatWindow = documentContent as IChatWindow;
   
            if (chatWindow != null)
            {                              
                chatWindow.Log += new EventHandler<LogEventArgs>(this.IChatWindow_Log);
                chatWindow.NewDocumentRequired += new EventHandler<NewDocumentEventArgs>(this.IChatWindow_NewDocumentRequired); 
            }
            this.mainDockingManager.Show(documentContent); 
        }
    }
}
