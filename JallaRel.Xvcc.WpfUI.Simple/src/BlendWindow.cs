/*
 * A window whose constructor only loads its markup-defined layout through InitializeComponent.
 */
namespace JallaRel.Xvcc.WpfUI {
    
    
    /// <summary>
    /// BlendWindow
    /// </summary>
    public partial class BlendWindow : System.Windows.Window {
        
        public BlendWindow() {
            this.InitializeComponent();
        }
    }
}
