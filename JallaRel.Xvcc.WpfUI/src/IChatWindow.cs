/*
 * Events that a chat window raises to its host: log lines and requests to dock new document tabs.
 */
using System;

namespace JallaRel.Xvcc.WpfUI
{
    interface IChatWindow
    {
        event EventHandler<LogEventArgs> Log;
        event EventHandler<NewDocumentEventArgs> NewDocumentRequired;
    }
}
