/*
 * Wraps an event so that a remote sender can raise it in the receiving process:
 * InterProcessService calls Receive, and Receive passes the message on to the subscribers.
 */
using System;

namespace Jalvirio.Fdm.Automatic.InterProcessCommunication
{
    public delegate void MessageReceivedHandler(InterProcessMessageBase message);

    /// <summary>
    /// Receives the messages sent to one registered client or server.
    /// </summary>
    public class MessageHandler : MarshalByRefObject
    {
        public event MessageReceivedHandler OnMessageReceived;

        public void Receive(InterProcessMessageBase message)
        {
            // Copying the delegate first means a subscriber removed on another thread cannot leave
            // it null between the check and the call.
            MessageReceivedHandler handler = OnMessageReceived;
            if (handler != null)
            {
                handler(message);
            }
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
