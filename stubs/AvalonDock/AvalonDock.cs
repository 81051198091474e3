// Stands in for AvalonDock 1.x, the docking library of the UIs, which no package registry here
// serves. Only what the UIs use, laid out plainly: the panes are tab controls, their contents tabs
// (a middle click on a tab closes it), and a resizing panel splits its room evenly.
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace AvalonDock
{
    public class DockingManager : ContentControl, INotifyPropertyChanged
    {
        ManagedContent _activeContent;
        DocumentContent _activeDocument;

        public event PropertyChangedEventHandler PropertyChanged;

        public ManagedContent ActiveContent
        {
            get { return _activeContent; }
            set { _activeContent = value; OnPropertyChanged("ActiveContent"); }
        }

        public DocumentContent ActiveDocument
        {
            get { return _activeDocument; }
            set { _activeDocument = value; OnPropertyChanged("ActiveDocument"); }
        }

        /// <summary>
        /// Puts the document into the layout's DocumentPane and makes it the active one.
        /// </summary>
        public void Show(DocumentContent document)
        {
            DocumentPane pane = ((Panel)Content).Children.OfType<DocumentPane>().First();
            pane.Items.Add(document);
            pane.SelectedItem = document;
            ActiveDocument = document;
            ActiveContent = document;
        }

        void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public class ResizingPanel : UniformGrid
    {
        Orientation _orientation;

        public Orientation Orientation
        {
            get { return _orientation; }
            set
            {
                _orientation = value;
                Rows = value == Orientation.Horizontal ? 1 : 0;
                Columns = value == Orientation.Vertical ? 1 : 0;
            }
        }
    }

    public class DocumentPane : TabControl
    {
    }

    public class DockablePane : TabControl
    {
    }

    public class ManagedContent : TabItem
    {
        public event CancelEventHandler Closing;

        public string Title
        {
            get { return Header as string; }
            set { Header = value; }
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.ChangedButton != MouseButton.Middle)
                return;
            CancelEventArgs args = new CancelEventArgs();
            if (Closing != null)
                Closing(this, args);
            if (!args.Cancel)
                ((ItemsControl)Parent).Items.Remove(this);
        }
    }

    public class DocumentContent : ManagedContent
    {
    }

    public class DockableContent : ManagedContent
    {
    }
}
