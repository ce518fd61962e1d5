using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Threading;
using EH.Fdm.Common.Branding.Properties;
using Jalvirio.Fdm.Automatic.WindowsService.Database;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.LiveDataServers;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Automatic.WindowsService.LiveData
{
    using Resources = EH.Fdm.Common.Branding.Properties.Resources;
    /// <summary>
    /// Management class for the live data server.
    /// </summary>
    public class LiveDataManager
    {
        private readonly EventLogger logger = EventLogger.GetLogger(Settings.Default.Logger);

        /// <summary>
        /// Current data server settings.
        /// </summary>
        private IAutomaticDataServerSettings dataServerSettings;

       private FdmDatabaseAdapter databaseAccess;

        /// <summary>
        /// The server instance.
        /// </summary>
        private LiveDataServer liveDataServer;

        /// <summary>
        /// The thread, which will check for updated settings.
        /// </summary>
        private Thread updateThread;

        private string hostName;

       /// <summary>
        /// Enables the live data manager to abortany operations.
        /// </summary>
        private bool abort;

        /// <summary>
        /// Cons.
        /// </summary>
        /// <param name="dbAdapter"></param>
        public LiveDataManager(FdmDatabaseAdapter dbAdapter)
        {
            databaseAccess = dbAdapter;
        }

        /// <summary>
        /// Starts the live data server and the thread, which checks for settings changes.
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Start()
        {
            if (IsRunning())
            {
                return;
            }

            try
            {
                // read hostname
                hostName = Dns.GetHostName();

                // read settings
                List<IAutomaticDataServerSettings> allSettings = databaseAccess.GetAllDataServerSettings();

                // create new settings, if we don't have usefull IAutomaticDataServerSettings for this pc.
                dataServerSettings = allSettings.FindLast(s => s.HostName!= null && s.HostName.Equals(hostName));
                if (dataServerSettings == null)
                {
                    dataServerSettings = databaseAccess.InsertOrUpdateDataServerSettings(new AutomaticDataServerSettings() { HostName = hostName, Port = Int32.Parse(Resources.LiveDataServerDefaultPort), Activ = true });
                }

                if (dataServerSettings.Activ)
                {
                    // create and start live data server.
                    liveDataServer = new LiveDataServer();
                    liveDataServer.BeginStart(dataServerSettings.Port);
                }

                // start update thread, which will check settings changes.
                updateThread = new Thread(Check4SettingsUpdates)
                                   {
                                       IsBackground = true,
                                       CurrentCulture = Thread.CurrentThread.CurrentCulture,
                                       CurrentUICulture = Thread.CurrentThread.CurrentUICulture
                                   };
                updateThread.Start();
            }
            catch (Exception e)
            {
                this.logger.Error(string.Format("LiveDataManager.Start error. Message: {0}, Trace: {1}", e.Message, e.StackTrace));
            }
        }

        /// <summary>
        /// Stop the server.
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Stop()
        {
            abort = true;

            if (!IsRunning())
            {
                return;
            }
            try
            {
                liveDataServer.BeginStop();
            }
            catch (Exception e)
            {
                this.logger.Error(string.Format("LiveDataManager.Stop error. Message: {0}, Trace: {1}", e.Message, e.StackTrace));
            }
        }

        /// <summary>
        /// Returns if the server is running or not.
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public bool IsRunning()
        {
            try
            {
                return liveDataServer != null && liveDataServer.IsStarted;
            }
            catch (Exception e)
            {
                this.logger.Error(string.Format("LiveDataManager.IsRunning error. Message: {0}, Trace: {1}", e.Message, e.StackTrace));
            }
            return false;
        }

        /// <summary>
        /// Checks if the server should be stopped, started or restarted.
        /// </summary>
        /// <returns></returns>
        private void Check4SettingsUpdates()
        {
            while (!abort)
            {
                try
                {
                    // read items from db.
                    List<IAutomaticDataServerSettings> allSettings = databaseAccess.GetAllDataServerSettings();

                    // get needed setting ans remove old entries
                    List<IAutomaticDataServerSettings> serverSettingsFromDb = allSettings.FindAll(s => s.HostName != null &&  s.HostName.Equals(hostName));
                    IAutomaticDataServerSettings serverSettings = null;
                    if (serverSettingsFromDb == null || serverSettingsFromDb.Count <= 0)
                    {
                        serverSettings = databaseAccess.InsertOrUpdateDataServerSettings(new AutomaticDataServerSettings()
                        {
                            HostName = hostName,
                            Port = Int32.Parse(Resources.LiveDataServerDefaultPort),
                            Activ = true
                        });
                    }
                    else
                    {
                        serverSettings = serverSettingsFromDb.FindLast(s => s.HostName != null && s.HostName.Equals(hostName));
                        List<IAutomaticDataServerSettings> listToDelete = serverSettingsFromDb.FindAll(s => s.Id != serverSettings.Id);
                        foreach (IAutomaticDataServerSettings settingToDelete in listToDelete)
                        {
                            databaseAccess.DeleteDataServerSettings(settingToDelete);
                        }
                    }

                    // stop if not activ
                    if (!serverSettings.Activ)
                    {
                        if (liveDataServer != null && liveDataServer.IsStarted)
                        {
                            liveDataServer.BeginStop();
                        }
                        continue;
                    }

                    // create instance
                    liveDataServer = liveDataServer ?? new LiveDataServer();

                    // start update if not running
                    if (!liveDataServer.IsStarted)
                    {
                        liveDataServer.BeginStart(serverSettings.Port);
                    }

                    // compare ports, stop if they have changed and wait for restart with new settings.
                    if (serverSettings.Port != liveDataServer.Port)
                    {
                        liveDataServer.BeginStop();

                        // wait for termnination until timeout.
                        DateTime start = DateTime.Now;
                        TimeSpan timeout = new TimeSpan(0, 0, 15);
                        while (liveDataServer.IsStarted && DateTime.Now.CompareTo(start.Add(timeout)) < 0)
                        {
                            Thread.Sleep(150);
                        }

                        dataServerSettings = serverSettings;

                        // restart server with new options, after terminate.
                        liveDataServer.BeginStart(serverSettings.Port);
                    }
                }
                catch (Exception e)
                {
                    this.logger.Error(string.Format("LiveDataManager.Check4SettingsUpdates error. Message: {0}, Trace: {1}", e.Message, e.StackTrace));
                }
                finally
                {
                    Thread.Sleep(10000);
                }
            } // while
        }
    }
}
