/*
 * Hosts the docking manager that holds every chat document. The connect button opens a
 * ServerWindow. AddDocument subscribes to the Log and NewDocumentRequired events of any
 * IChatWindow before showing it. Documents that those windows request, such as channels and
 * queries, therefore pass back through AddDocument and are wired the same way, and all their log
 * lines land in the shared log box. Changes of the active content or document are written to
 * Trace.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Diagnostics;

using AvalonDock;

namespace JallaRel.Xvcc.WpfUI
{
    /// <summary>
    /// MainWindow
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Constructors

        public MainWindow()
        {
            this.InitializeComponent();
            this.mainDockingManager.PropertyChanged += new PropertyChangedEventHandler(mainDockingManager_PropertyChanged);
        }

        #endregion

        #region Methods

        void mainDockingManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only these two property names are traced, and a null active item is skipped so that
            // Title is never read from null.
            if (e.PropertyName == "ActiveContent" && this.mainDockingManager.ActiveContent != null)
            {
                Trace.WriteLine("ActiveContent changed to: " + this.mainDockingManager.ActiveContent.Title);
            }
            else if (e.PropertyName == "ActiveDocument" && this.mainDockingManager.ActiveDocument != null)
            {
                Trace.WriteLine("ActiveDocument changed to: " + this.mainDockingManager.ActiveDocument.Title);
            }
        }

        #endregion

        private void connectButton_Click(object sender, RoutedEventArgs e)
        {
            ServerWindow serverWindow = new ServerWindow();
            AddDocument(serverWindow);
        }

        private void testWindowButton_Click(object sender, RoutedEventArgs e)
        {
            // Opened as a separate top-level window rather than a docked document.
            new TestWindow2().Show();
        }

        private void IChatWindow_Log(object sender, LogEventArgs e)
        {
            logRichTextbox.AppendText("[" + DateTime.Now.ToLongTimeString() + "] " + e.Message + Environment.NewLine);
            logRichTextbox.ScrollToEnd();
        }

        private void IChatWindow_NewDocumentRequired(object sender, NewDocumentEventArgs e)
        {
            // Going through AddDocument gives a nested document the same event wiring, so a
            // channel's query window also logs here.
            this.AddDocument(e.DocumentToAdd);
        }

        private void AddDocument(DocumentContent documentContent)
        {
            IChatWindow chatWindow = documentContent as IChatWindow;
            // Documents that are not IChatWindow are shown but get no event subscriptions.
            if (chatWindow != null)
            {
                chatWindow.Log += new EventHandler<LogEventArgs>(IChatWindow_Log);
                chatWindow.NewDocumentRequired += new EventHandler<NewDocumentEventArgs>(IChatWindow_NewDocumentRequired);
            }
            this.mainDockingManager.Show(documentContent);
        }
    }
}
