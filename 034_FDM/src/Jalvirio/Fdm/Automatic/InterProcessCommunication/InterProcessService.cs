/*
 * Keeps a table from key to handler that is shared by every caller of one remoted instance.
 * Register and UnRegister edit the table, and SendMessage looks up a handler and calls it. Every
 * access to the table happens under a lock on the dictionary, and a failed delivery removes the
 * key.
 */
using System;
using System.Collections.Generic;

namespace Jalvirio.Fdm.Automatic.InterProcessCommunication
{
    /// <summary>
    /// The remoted post office: clients and the server register their handler under a key and send messages to a key.
    /// </summary>
    public class InterProcessService : MarshalByRefObject
    {
        private readonly Dictionary<string, MessageHandler> handlers = new Dictionary<string, MessageHandler>();

        public void Register(string key, string name, MessageHandler handler)
        {
            lock (handlers)
            {
                // The indexer overwrites, so registering an existing key replaces its handler.
                handlers[key] = handler;
            }
        }

        public void UnRegister(string key)
        {
            lock (handlers)
            {
                handlers.Remove(key);
            }
        }

        public bool SendMessage(string key, InterProcessMessageBase message)
        {
            MessageHandler handler;
            lock (handlers)
            {
                if (!handlers.TryGetValue(key, out handler))
                {
                    return false;
                }
            }
            // The call runs outside the lock, so a slow receiver does not block other sends or
            // registrations.
            try
            {
                handler.Receive(message);
                return true;
            }
            catch (Exception)
            {
                // the receiving process is gone
                UnRegister(key);
                return false;
            }
        }

        /// <summary>
        /// Returning null gives the remoted object a lease that never expires.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
