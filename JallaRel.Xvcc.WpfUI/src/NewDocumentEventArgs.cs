/*
 * Carries the DocumentContent that a chat window wants added to the host's docking area. The
 * document is set once in the constructor and is read-only afterwards.
 */
using System;
using AvalonDock;

namespace JallaRel.Xvcc.WpfUI
{
    public class NewDocumentEventArgs : EventArgs
    {  
        private DocumentContent _documentToAdd;

        /// <summary>
        /// A null document is stored as given, without any check.
        /// </summary>
        public NewDocumentEventArgs(DocumentContent documentContent)
        {
            this.DocumentToAdd = documentContent;          
        }

        public DocumentContent DocumentToAdd
        {
            get { return _documentToAdd; }
            private set { _documentToAdd = value; }
        }
    }          
}
