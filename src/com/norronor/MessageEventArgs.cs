/*
 * Event arguments carrying one message string, set in the constructor and exposed read-only.
 */
using UnityEngine;

namespace com.norronor
{
    public class MessageEventArgs : System.EventArgs
    {
        string _message;

        public MessageEventArgs(string message)
        {
            _message = message;
        }

        public string Message
        {
            get { return _message; }
        }
    }
}
