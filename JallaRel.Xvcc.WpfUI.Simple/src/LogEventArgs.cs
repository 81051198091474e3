/*
 * Carries a read-only line of text that the host writes to its log.
 */
namespace JallaRel.Xvcc.WpfUI
{
    public class LogEventArgs : System.EventArgs
    {
        public LogEventArgs(string message)
        {
            this.Message = message;
        }

        public string Message { get; private set; }
    }
}
