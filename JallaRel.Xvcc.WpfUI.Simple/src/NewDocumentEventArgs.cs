/*
 * Carries a docking document from a chat window to the host, which shows it.
 */
using AvalonDock;

namespace JallaRel.Xvcc.WpfUI
{
    public class NewDocumentEventArgs : System.EventArgs
    {
        public NewDocumentEventArgs(DocumentContent documentContent)
        {
            this.DocumentToAdd = documentContent;
        }

        public DocumentContent DocumentToAdd { get; private set; }
    }
}
