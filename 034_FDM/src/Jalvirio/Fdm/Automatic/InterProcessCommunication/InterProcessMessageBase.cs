using System;

namespace Jalvirio.Fdm.Automatic.InterProcessCommunication
{
    /// <summary>
    /// Base of every message exchanged between the automatic service and its clients.
    /// </summary>
    [Serializable]
    public abstract class InterProcessMessageBase
    {
        protected InterProcessMessageBase(string sender)
        {
            Sender = sender;
        }

        public string Sender { get; set; }
    }
}
