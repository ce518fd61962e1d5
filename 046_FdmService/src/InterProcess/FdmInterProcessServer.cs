/*
 * Runs the service's side of a .NET Remoting IPC link to tray clients. Start opens an IpcChannel
 * that the Everyone group may use and registers InterProcessService as a singleton. It then gets a
 * proxy to that service, registers a MessageHandler under ServerKey and starts a background ping
 * thread. The public Send methods wrap their data in message objects and hand them to
 * SendPublicMessage. SendPublicMessage delivers each message to a fixed list of three client
 * names, but only while IsRunning is true. Incoming messages pass a sender-prefix check and are
 * dispatched by type, and pings are answered. Stop unregisters and drops the channel, and Dispose
 * or the finalizer runs Stop once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Serialization.Formatters;
using System.Security.Permissions;
using System.Security.Principal;
using System.Threading;
using LANLAVAN.Fdm.Common.Branding.Properties;
using Jalvirio.Fdm.Automatic.InterProcessCommunication;
using Jalvirio.Fdm.Automatic.WindowsService.Database;
using Jalvirio.Fdm.Automatic.WindowsService.Schedule.Jobs;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Automatic.WindowsService.InterProcess
{
    using Resources = EH.Fdm.Common.Branding.Properties.Resources;
    public sealed class FdmInterProcessServer :IDisposable
    {
        #region Properties
        /// <summary>
        /// Static because the instance initializer of clients reads it, and C# forbids an instance
        /// field initializer from reading another instance field.
        /// </summary>
        private static string ClientName = string.Format("{0} IPC Client", Resources.TrayIconShortName);
        /// <summary>
        /// ServerName is the sender of KeepAlive pings and the display name in Register; ServerKey
        /// is the registration key and the sender of all other outgoing messages.
        /// </summary>
        private readonly string ServerName = string.Format("{0} IPC Server", Resources.AutomaticServiceName);
        private readonly string ServerKey = string.Format("{0} IPC Server", Resources.AutomaticServiceName);
        private readonly string IpcPortName = string.Format("{0} Space", Resources.AutomaticServiceName);
        /// <summary>
        /// Milliseconds KeepAlive sleeps between pings.
        /// </summary>
        private const int AliveTimeout = 4000;

        /// <summary>
        /// Holds the last job settings message sent by SendJobSettings.
        /// </summary>
        InterProcessJobSettingsMessage currentExecutedJob;


        /// <summary>
        /// Explizit cached affiliated clients.
        /// </summary>
        private List<string> clients = new List<string>(new[] { ClientName, ClientName + " 1", ClientName + " 2" });

        /// <summary>
        /// IPC Access.
        /// </summary>
        private InterProcessService ips;
        /// <summary>
        /// Created anew in each Start, where OnMessageReceived is attached to it.
        /// </summary>
        private MessageHandler messageHandler;
        /// <summary>
        /// Null before Start and after a successful Stop; Dispose and IsChannelRegistered treat
        /// null as not started.
        /// </summary>
        private IpcChannel ipcServerChannel;

        private EventLogger logger = EventLogger.Instance;

        /// <summary>
        /// All or nothing pings: Bool flag used by Alive.
        /// </summary>
        private bool allowAliveMessage = true;

        /// <summary>
        /// Thread pinging on BusyFlagsChanged
        /// </summary>
        private Thread pingThread;

        /// <summary>
        /// Set by the first Dispose call so later calls, including the finalizer's, return at once.
        /// </summary>
        private bool isDisposed;

        /// <summary>
        /// Gate for all sending: true only after every Start step succeeded, and false again after
        /// any Stop.
        /// </summary>
        public bool IsRunning { get; private set; }
        #endregion Properties


        #region Constructors
        public FdmInterProcessServer()
        {
            this.IsRunning = false;
        }

        /// <summary>
        /// The finalizer runs the same Dispose, whose empty catch keeps exceptions off the
        /// finalizer thread.
        /// </summary>
        ~FdmInterProcessServer()
        {
            Dispose();
        }
        #endregion Constructors

        #region Methods

        #region Public Methods

        public void Dispose()
        {
            try {
                if (this.isDisposed) {
                    return;
                }

                // The flag is set before Stop, so even if Stop throws, Dispose is not attempted
                // again.
                this.isDisposed = true;

                // A server that was never started has no channel to release.
                if (this.ipcServerChannel == null) {
                    return;
                }

                this.Stop();
            } catch (Exception) {
            }
        }

        /// <summary>
        /// Starts this instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        [SecurityPermission(SecurityAction.Demand)]
        public void Start()
        {
            // Synchronized locks on the instance, so Start, Stop and the synchronized senders
            // never overlap; a second Start while running does nothing.
            if (IsRunning) {
                return;
            }

            try {
                BinaryServerFormatterSinkProvider ipcServerSinkProvider = new BinaryServerFormatterSinkProvider();
                BinaryClientFormatterSinkProvider ipcClientSinkProvider = new BinaryClientFormatterSinkProvider();
                // Full lets the channel deserialize custom types and object references, such as
                // the handler passed to Register, which the default Low level refuses.
                ipcServerSinkProvider.TypeFilterLevel = TypeFilterLevel.Full;

                Hashtable ipcProps = new Hashtable();
                ipcProps["priority"] = "20";                                // Higher value is used primarily.
                ipcProps["portName"] = this.IpcPortName; // Register Type: "ipc://{Port Name}/{BaseUri}"
                ipcProps["exclusiveAddressUse"] = false;                    // Don't use this address exclusively.
                ipcProps["name"] = "ipc";                                   // Channel name.

                // Translating the well-known World SID gives the local, possibly localized, name
                // of the Everyone group for authorizedGroup, so processes of any local account may
                // open the port.
                SecurityIdentifier worldSid = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
                NTAccount worldAccount = (NTAccount)worldSid.Translate(typeof(NTAccount));
                ipcProps["authorizedGroup"] = worldAccount.Value;

                this.ipcServerChannel = new IpcChannel(ipcProps, ipcClientSinkProvider, ipcServerSinkProvider);
                // Checked by channel name ("ipc"), so after Stop and Start the channel and
                // well-known type are registered again only if no channel of that name remains.
                if (!IsChannelRegistered) {
                    ChannelServices.RegisterChannel(this.ipcServerChannel, false);
                    RemotingConfiguration.RegisterWellKnownServiceType(typeof(InterProcessService), "InterProcessService", WellKnownObjectMode.Singleton);
                }

                this.messageHandler = new MessageHandler();
                this.messageHandler.OnMessageReceived += OnMessageReceived;

                // The proxy goes through the IPC channel just registered, so even these in-process
                // calls are remoting calls.
                this.ips = (InterProcessService)Activator.GetObject(typeof(InterProcessService), string.Format("ipc://{0}/InterProcessService", IpcPortName));
                // Registering under ServerKey must precede the pings and is undone by
                // UnRegister(ServerKey) in Stop.
                this.ips.Register(ServerKey, ServerName, this.messageHandler);

                // Stop clears this flag; without resetting it the new ping thread would leave its
                // loop immediately.
                this.allowAliveMessage = true;
                // A background thread does not keep the process alive, and copying the cultures
                // keeps formatting on the ping thread the same as the caller's.
                this.pingThread = new Thread(this.KeepAlive) { CurrentCulture = Thread.CurrentThread.CurrentCulture, CurrentUICulture = Thread.CurrentThread.CurrentUICulture, IsBackground = true };
                this.pingThread.Start();
                // Set last, so if any step above throws, IsRunning stays false, sends are
                // suppressed and a later Start runs every step again.
                this.IsRunning = true;
            } catch (Exception ex) {
                logger.Error(ex, "FdmInterProcessServer can't start processing!");
            }
        }

        /// <summary>
        /// Stops this instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        [SecurityPermission(SecurityAction.Demand)]
        public bool Stop()
        {
            // Stopping a server that is not running counts as success.
            if (!IsRunning) {
                return true;
            }

            try {

                if (this.ips == null || this.ipcServerChannel == null) {
                    return true;
                }

                // Suspend extra output during removal
                this.allowAliveMessage = false;

                // The ping thread is not joined; it sees the cleared flag after its current sleep
                // of up to AliveTimeout and leaves the loop.
                this.ips.UnRegister(ServerKey);

                // Once the channel is unregistered and set to null, IsChannelRegistered reports
                // false and Dispose skips Stop.
                if (IsChannelRegistered) {
                    ChannelServices.UnregisterChannel(this.ipcServerChannel);
                }

                this.ipcServerChannel = null;
                return true;

            } catch (Exception ex) {
                logger.Error(ex, "FdmInterProcessServer can't stop processing!");
            } finally {
                // Runs for every path through the try, including the early return above, so Stop
                // always leaves IsRunning false; false is returned only when an exception was
                // caught.
                this.IsRunning = false;
            }

            return false;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void SendAutomaticState (bool isServiceActiv, bool isReadValues, bool isDeleteValues, bool isBinaryExport,
            bool isExcelExport, bool isPrintTemplate, bool isTimeSynchronize, bool isPdfExport, bool isWebExport, bool isCertificationExport)
        {
            try {
                // The ten flags are forwarded in order, with ServerKey appended as the sender.
                SendPublicMessage(new InterProcessStateMessage(isServiceActiv, isReadValues, isDeleteValues, isBinaryExport,
                    isExcelExport, isPrintTemplate, isTimeSynchronize, isPdfExport, isWebExport, isCertificationExport, ServerKey));
            } catch (Exception ex) {
                logger.Error(ex, "FdmInterProcessServer SendAutomaticState Error.");
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void SendBuisyFlag (bool isBuisy)
        {
            try {
                SendPublicMessage(new InterProcessBuisyMessage(isBuisy, ServerKey));
            } catch (Exception ex) {
                logger.Error(ex, "FdmInterProcessServer SendBuisyFlag Error.");
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void SendError(InterProcessErrorMessage.ErrorIds errorId, string errorTxt, string infoTxt)
        {
            try {
                SendPublicMessage(new InterProcessErrorMessage(errorId, errorTxt, infoTxt, ServerKey));
            } catch (Exception ex) {
                logger.Error(ex, "FdmInterProcessServer SendError Error.");
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void SendInfo(string infoTxt)
        {
            try {
                SendPublicMessage(new InterProcessTextMessage(infoTxt, ServerKey));
            } catch (Exception ex) {
                logger.Error(ex, "FdmInterProcessServer SendInfo Error.");
            }
        }

        /// <summary>
        /// Times are formatted as "yyyy-MM-dd HH:mm:ss" without conversion, a null PreviousFireTime
        /// stays null, and a null job throws inside the try and is only logged.
        /// </summary>
        public void SendJobSettings(FdmAutomaticJobBase job, bool isRunning)
        {
            try {
                SendPublicMessage(currentExecutedJob = new InterProcessJobSettingsMessage(ServerKey, job.Id, job.IsActiv, job.DeviceTemplateName, job.Typ, job.Name, "",
                    job.NextFireTime.ToString("yyyy-MM-dd HH:mm:ss"),
                    job.PreviousFireTime == null ? null : ((DateTime)job.PreviousFireTime).ToString("yyyy-MM-dd HH:mm:ss"),
                    job.FireTime.ToString("yyyy-MM-dd HH:mm:ss"),
                    job.StartTime.ToString("yyyy-MM-dd HH:mm:ss"), isRunning));
            } catch (Exception ex) {
                logger.Error(ex, "FdmInterProcessServer SendJobSettings Error.");
            }
        }

        /// <summary>
        /// Info from TopologyManager.Refresh()
        /// </summary>
        /// <param name="jobList"></param>
        public void SendJobSettingsUpdated(List<JobScheduleSettings> jobList)
        {
            try {
                // Checking once here logs a single error instead of one per job from
                // SendPublicMessage.
                if (!IsRunning) {
                    logger.Error("FdmInterProcessServer.SendJobSettingsUpdated !IsRunning || message ==null");
                    return;
                }

                // Sends one message per job; a null jobList throws and is caught below.
                foreach (JobScheduleSettings jobScheduleSettings in jobList) {
                    // Unlike SendJobSettings, NextFireTime is converted with ToLocalTime, which
                    // treats a value of Kind Unspecified as UTC. The other time fields are empty
                    // and IsRunning is false.
                    SendPublicMessage(new InterProcessJobSettingsMessage(ServerKey) {
                        JobName = jobScheduleSettings.JobName,
                        JobId = jobScheduleSettings.JobId,
                        IsActiv = jobScheduleSettings.IsJobActiv,
                        JobType = jobScheduleSettings.JobType,
                        DeviceTemplateDescription = jobScheduleSettings.DeviceTemplateName,
                        NextFireTime = jobScheduleSettings.Trigger.NextFireTime == null
                                           ? null
                                           : ((DateTime)jobScheduleSettings.Trigger.NextFireTime).ToLocalTime().
                                                 ToString("yyyy-MM-dd HH:mm:ss"),
                        PreviousFireTime = string.Empty,
                        FireTime = string.Empty,
                        StartTime = string.Empty,
                        IsRunning = false
                    });
                }
            } catch (Exception ex) {
                logger.Error(ex, "FdmInterProcessServer.FdmInterProcessServer SendJobSettingsChanged Error.");
            }
        }

        public void SendJobSettingsChanged()
        {
            try {
                // A message with only the sender key set, carrying no job data.
                SendPublicMessage(new InterProcessJobSettingsMessage(ServerKey));
            } catch (Exception ex) {
                logger.Error(ex, "FdmInterProcessServer SendJobSettingsChanged Error.");
            }
        }
        #endregion Public Methods

        #region Private Methods

        #region Aliveness

        /// <summary>
        /// Checks the channel registration.
        /// Possible after Stop/Start in the same session.
        /// </summary>
        /// <returns></returns>
        private bool IsChannelRegistered
        {
            // With no channel there is nothing to look up, so this reports false.
            get {
                if (this.ipcServerChannel == null) {
                    return false;
                }

                foreach (IChannel registeredChannel in ChannelServices.RegisteredChannels) {
                    // Any registered channel named "ipc" matches, not only this instance's.
                    if (registeredChannel.ChannelName.Equals(this.ipcServerChannel.ChannelName)) {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Sends Ping/Keep Alive messages.
        /// </summary>
        private void KeepAlive()
        {
            // One message object is reused for every ping, with only TimeStamp changing per send.
            var ping = new InterProcessPingMessage(ServerName);
            while (allowAliveMessage) {
                // Exceptions are logged and the loop continues, so failed sends do not end the
                // thread; only a cleared allowAliveMessage does.
                try {
                    // Wait before processing.
                    Thread.Sleep(AliveTimeout);

                    // Update timestamp.
                    ping.TimeStamp = DateTime.Now.ToBinary();
                    SendPublicMessage(ping);

                } catch (Exception ex) {
                    logger.Error(ex, "FdmInterProcessServer KeepAlive Error.");
                }
            }
        }

        #endregion Aliveness

        #region Handling of Incomming Messages

        private void OnInterProcessJobSettingsMessage(InterProcessJobSettingsMessage message)
        {
            // Ignores messages while stopped and logs the rejection.
            if (!IsRunning || message == null) {
                logger.Error("FdmInterProcessServer.OnInterProcessJobSettingsMessage !IsRunning || message ==null");
                return;
            }
            FdmAutomaticServiceController service = FdmAutomaticServiceController.Instance;
        }

        private void OnInterProcessStateMessage()
        {
            FdmAutomaticServiceController service = FdmAutomaticServiceController.Instance;
        }

        private void OnInterProcessDatabaseMessage(InterProcessDatabaseMessage message)
        {
            FdmAutomaticServiceController service = FdmAutomaticServiceController.Instance;
        }

        private void OnInterProcessSingleStateMessage(InterProcessSingleStateMessage message)
        {

        }

        private void OnInterProcessTextMessage(InterProcessTextMessage message)
        {

        }

        private void OnInterProcessPingMessage(InterProcessPingMessage message)
        {
            if (message == null) {
                return;
            }

            // The reply is a new ping with ServerKey as sender and goes to every known client, not
            // only the one that pinged.
            SendPublicMessage(new InterProcessPingMessage(ServerKey));
        }
        #endregion Handling of Incomming Messages

        #region Communication

        /// <summary>
        /// Sends the public message to all known clients.
        /// </summary>
        /// <param name="message">The message.</param>
        private void SendPublicMessage(InterProcessMessageBase message)
        {
            // Every suppressed send is logged separately, including each ping sent after Stop.
            if (!IsRunning) {
                logger.Error("FdmInterProcessClient.SendPublicMessage !IsRunning");
                return;
            }
            // Sends go out in list order; if one throws, the remaining clients get nothing and the
            // exception reaches the calling Send method's catch.
            foreach (var client in this.clients) {
                this.ips.SendMessage(client, message);
            }
        }

        /// <summary>
        /// Determines whether the specified client is part of the well known client collection.
        /// </summary>
        /// <param name="client">The client.</param>
        /// <returns>
        /// 	<c>true</c> if [is well known client] [the specified client]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsWellKnownClient(string client)
        {
            if (string.IsNullOrEmpty(client)) {
                return false;
            }

            // A sender is accepted when it starts with any listed name, so "<ClientName> 7"
            // matches because it begins with ClientName.
            return this.clients.Exists(client.StartsWith);
        }

        /// <summary>
        /// Called when [message received].
        /// </summary>
        /// <param name="message">The message.</param>
        private void OnMessageReceived(InterProcessMessageBase message)
        {
            // Null messages and unknown senders are dropped without logging.
            if (message == null || !IsWellKnownClient(message.Sender)) {
                return;
            }

            // Dispatch uses the first matching type check in this order.
            if (message is InterProcessPingMessage) {
                OnInterProcessPingMessage((InterProcessPingMessage)message);
            } else if (message is InterProcessTextMessage) {
                OnInterProcessTextMessage((InterProcessTextMessage)message);
            } else if (message is InterProcessStateMessage) {
                OnInterProcessStateMessage();
            } else if (message is InterProcessSingleStateMessage) {
                OnInterProcessSingleStateMessage((InterProcessSingleStateMessage)message);
            } else if (message is InterProcessDatabaseMessage) {
                OnInterProcessDatabaseMessage((InterProcessDatabaseMessage)message);
            } else if (message is InterProcessJobSettingsMessage) {
                OnInterProcessJobSettingsMessage((InterProcessJobSettingsMessage)message);
            }
        }
        #endregion Communication

        #endregion Private Methods

        #endregion Methods
    }
}
