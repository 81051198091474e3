using System.Windows;
using System.Windows.Controls;

namespace JallaRel.Xvcc.WpfUI
{
    /// <summary>
    /// Interaction logic for BlendWindow.xaml
    /// </summary>
    public partial class BlendWindow : Window
    {
        public BlendWindow()
        {
            // Loads the window's XAML; named elements are unset until this runs.
            this.InitializeComponent();
        }
    }
}
