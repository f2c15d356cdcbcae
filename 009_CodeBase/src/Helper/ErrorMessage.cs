/*
 * Holds a full and a short form of one message, both set once by the constructor and read-only
 * afterwards.
 */
namespace CodeBase.Helper
{
    public class ErrorMessage
    {
        public ErrorMessage( string fullMessage, string shortMessage )
        {
            FullMessage = fullMessage;
            ShortMessage = shortMessage;
        }

        public string FullMessage { get; private set; }

        public string ShortMessage { get; private set; }
    }
}
