/*
 * Shows a private query as a document titled with the query's name. The constructor that takes a
 * Query stores it and sets the title after the layout loads.
 */
using System.Windows;
using System.Windows.Controls;

using AvalonDock;
using JallaRel.Xvcc.Volano.Client;

namespace JallaRel.Xvcc.WpfUI
{
    /// <summary>
    /// QueryWindow
    /// </summary>
    public partial class QueryWindow : DocumentContent
    {
        private Query _query;

        public QueryWindow()
        {
            this.InitializeComponent();
        }

        public QueryWindow(Query query)
            : this()
        {
            _query = query;
            this.Title = _query.Name;
        }
    }
}
