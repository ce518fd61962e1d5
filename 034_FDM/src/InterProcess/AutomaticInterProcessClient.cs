/*
 * Connects this process to the automatic service over a .NET Remoting IPC channel and passes
 * messages from that service on to subscribers. Start registers a client channel on a random port,
 * gets a proxy to the remote InterProcessService at a port named after the service, and registers
 * a local MessageHandler under a fixed client key; Stop unregisters both. Incoming messages go
 * through OnInternMessageReceived, which accepts only those sent under the server key and invokes
 * each subscriber asynchronously. Start, Stop and Restart are synchronized on the instance, and
 * IsRunning makes repeated starts or stops return without doing anything.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Security.Permissions;
using System.Security.Principal;

using Jalvirio.Fdm.Automatic.InterProcessCommunication;

using Jalvirio.Shared.Logging;

using EH.Fdm.Common.Branding.Properties;

namespace Jalvirio.Fdm.Plugin.AutomaticPlugin.InterProcess
{
    public class AutomaticInterProcessClient : IDisposable
    {
        #region Private Members

        /// <summary>
        /// ClientName and ClientKey hold the same text; the key is what Register, UnRegister and
        /// the job settings request are given.
        /// </summary>
        private readonly string ClientName = string.Format("{0} IPC Client 1", Resources.TrayIconShortName);
        private readonly string ClientKey = string.Format("{0} IPC Client 1", Resources.TrayIconShortName);
        /// <summary>
        /// Requests are addressed to this key, and incoming messages whose Sender differs from it
        /// are ignored.
        /// </summary>
        private readonly string ServerKey = string.Format("{0} IPC Server", Resources.AutomaticServiceName);
        private readonly string IpcPortName = string.Format("{0} Space", Resources.AutomaticServiceName);

        private InterProcessService interProcessService;
        private MessageHandler messageHandler;
        private IpcChannel ipcClientChannel;

        private readonly EventLogger logger = EventLogger.Instance;

        private event EventHandler<InterProcessEventArgs> onMessageReceived;
        private DateTime lastPingReceived = new DateTime(2009, 1, 1);
        #endregion

        #region Constructor

        public AutomaticInterProcessClient()
        {
        }
        #endregion

        #region Destructor

        /// <summary>
        /// The finalizer calls Stop, which unregisters from the remote service if the client is
        /// still running.
        /// </summary>
        ~AutomaticInterProcessClient()
        {
            Stop();
        }
        #endregion

        #region Control Methods

        [MethodImpl(MethodImplOptions.Synchronized)]
        [SecurityPermission(SecurityAction.Demand)]
        public bool Start()
        {
            // A second Start while running does nothing and reports success.
            if (IsRunning)
            {
                return true;
            }

            try
            {
                IDictionary dictionary = new Hashtable();

                dictionary["exclusiveAddressUse"] = false;
                // A new GUID port name per Start keeps this client's channel from colliding with
                // other clients' channels.
                dictionary["portName"] = System.Guid.NewGuid().ToString();
                dictionary["priority"] = "20";
                dictionary["name"] = "ipc";

                // Grants the Everyone group access to the channel, translated from its well-known
                // SID to the local account name so the name matches the system language.
                SecurityIdentifier worldSid = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
                NTAccount ntAccount = (NTAccount)worldSid.Translate(typeof(NTAccount));

                dictionary["authorizedGroup"] = ntAccount.Value;

                ipcClientChannel = new IpcChannel(dictionary, null, null);

                // Registration is skipped if a channel with the same name is already registered;
                // this channel is named "ipc", so any registered channel of that name counts.
                if (!IsChannelRegistered)
                {
                    ChannelServices.RegisterChannel(ipcClientChannel, false);
                }

                messageHandler = new MessageHandler();
                messageHandler.OnMessageReceived += OnInternMessageReceived;

                // Activator.GetObject only builds a proxy; the first remote call is the UnRegister
                // below, and if the service cannot be reached it throws and Start returns false.
                interProcessService = (InterProcessService)Activator.GetObject
                    (typeof(InterProcessService), string.Format("ipc://{0}/InterProcessService", IpcPortName));

                // Unregistering first clears any earlier registration under the same key before
                // the new handler is registered.
                interProcessService.UnRegister(ClientKey);
                interProcessService.Register(ClientKey, ClientName, messageHandler);
                IsRunning = true;

                return IsRunning;
            }
            catch (Exception e)
            {
                logger.Error(e, "FdmInterProcessClient can't start processing!");
            }
            return false;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        [SecurityPermission(SecurityAction.Demand)]
        public bool Stop()
        {
            if (!IsRunning)
            {
                return true;
            }

            try
            {
                // With either reference missing there is nothing to release; the finally block
                // still marks the client as stopped.
                if (ipcClientChannel == null || interProcessService == null)
                {
                    return true;
                }

                interProcessService.UnRegister(ClientKey);
                if (IsChannelRegistered)
                {
                    ChannelServices.UnregisterChannel(ipcClientChannel);
                }

                ipcClientChannel = null;

                return true;
            }
            catch (Exception e)
            {
                logger.Error(e, "FdmInterProcessClient can't stop processing!");
            }
            finally
            {
                // IsRunning becomes false even when unregistering throws, so a later Start builds
                // a new channel.
                IsRunning = false;
            }
            return false;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        [SecurityPermission(SecurityAction.Demand)]
        public bool Restart()
        {
            // Start runs only if Stop returns true; Stop returns false when unregistering or
            // removing the channel throws.
            return Stop() && Start();
        }

        #endregion

        #region Public Properties

        public bool IsRunning { get; private set; }

        public bool IsValid
        {
            // True only while lastPingReceived lies less than ten seconds in the past.
            get { return lastPingReceived.AddSeconds(10) > DateTime.Now; }
        }

        #endregion

        #region Events

        public event EventHandler<InterProcessEventArgs> OnMessageReceived
        {
            add { onMessageReceived += value; }
            remove { onMessageReceived -= value; }
        }
        #endregion

        #region Public Methods

        public bool ReceiveAllJobTriggerSettings()
        {
            try
            {
                // Returns false without sending anything when the client has not been started.
                if (!IsRunning || messageHandler == null)
                {
                    return false;
                }

                // The request carries ClientKey; the method returns true once it is sent and does
                // not wait for any reply.
                interProcessService.SendMessage(ServerKey,
                                                new InterProcessJobSettingsMessage(ClientKey));
                return true;
            }
            catch (Exception e)
            {
                logger.Error("AutomaticInterProcessClient.ReceiveAllJobTriggerSettings Error. " + e);
            }
            return false;
        }
        #endregion

        #region Private Helpers
        #region Properties

        private bool IsChannelRegistered
        {
            get
            {
                if (ipcClientChannel == null)
                {
                    return false;
                }
                // Channels are compared by name only, so any registered channel named "ipc" counts
                // as this one.
                foreach (IChannel channel in ChannelServices.RegisteredChannels)
                {
                    if (channel.ChannelName.Equals(ipcClientChannel.ChannelName))
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        #endregion

        #region EventHandling

        private void OnInternMessageReceived(InterProcessMessageBase message)
        {
            // Drops null messages, messages from any sender other than ServerKey, and messages
            // that arrive while nobody is subscribed.
            if (message == null || !ServerKey.Equals(message.Sender) || onMessageReceived == null)
            {
                return;
            }
            InterProcessEventArgs args = new InterProcessEventArgs(message);
            // Each subscriber is started separately with BeginInvoke, so a slow or throwing
            // handler does not hold up the others or the remoting thread; the handler is passed as
            // state so the callback can call EndInvoke on it.
            foreach (EventHandler<InterProcessEventArgs> handler in onMessageReceived.GetInvocationList())
            {
                handler.BeginInvoke(this, args,
                           OnMessageFiredCallback, handler);
            }
        }

        // ends the asynchronous invocation of the event handlers
        private void OnMessageFiredCallback(IAsyncResult ar)
        {
            // EndInvoke rethrows whatever the handler threw, and that exception is discarded here.
            try
            {
                ((EventHandler<InterProcessEventArgs>)ar.AsyncState).EndInvoke(ar);
            }
            catch (Exception)
            {
                // asynchronous invoke, but no way of catching that. just ignore
            }
        }
        #endregion
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // Does nothing when no channel exists, as before Start or after a Stop that got as far
            // as clearing the channel.
            if (ipcClientChannel == null)
            {
                return;
            }
            Stop();
        }

        #endregion
    }

    #region Result Classes

    public class InterProcessEventArgs : EventArgs
    {
        public InterProcessEventArgs(InterProcessMessageBase message)
        {
            // Hands the received message to subscribers unchanged.
            Result = message;
        }

        public InterProcessMessageBase Result { get; private set; }
    }
    #endregion
}
