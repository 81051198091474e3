using System.Windows;
using System.Windows.Controls;

namespace JallaRel.Xvcc.WpfUI
{
    /// <summary>
    /// Interaction logic for TestWindow2.xaml
    /// </summary>
    public partial class TestWindow2 : Window
    {
        public TestWindow2()
        {
            // Must run before any element declared in the XAML is used.
            this.InitializeComponent();
        }
    }
}
