/*
 * A window whose constructor only loads its markup-defined layout.
 */
namespace JallaRel.Xvcc.WpfUI {
    
    
    /// <summary>
    /// TestWindow2
    /// </summary>
    public partial class TestWindow2 : System.Windows.Window {
        
        public TestWindow2() {
            this.InitializeComponent();
        }
    }
}
