/*
 * Document tab for one private conversation, created by ChannelWindow when a query arrives.
 */
using System.Windows;
using System.Windows.Controls;

using JallaRel.Xvcc.Volano.Client;
using AvalonDock;

namespace JallaRel.Xvcc.WpfUI
{
    /// <summary>
    /// Interaction logic for QueryWindow.xaml
    /// </summary>
    public partial class QueryWindow : DocumentContent
    {
        private Query _query;

        public QueryWindow()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Chains to this() so the XAML controls exist first, then keeps the query and uses its
        /// Name as the tab title.
        /// </summary>
        public QueryWindow(Query query) : this()
        {
            _query = query;
            this.Title = _query.Name;            
        }              
    }
}
