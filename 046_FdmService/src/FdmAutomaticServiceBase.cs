/*
 * A Windows service base class that runs its work on its own thread. OnStart creates an unsignaled
 * manual-reset event and starts Run on a new thread. OnStop sets that event, waits up to 30
 * seconds for the thread to finish and then aborts it, and reports exit code 0. OnShutdown goes
 * through the same stop path. Run is virtual; by default it only blocks until the event is set.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Threading;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Automatic.WindowsService
{
    public class FdmAutomaticServiceBase : ServiceBase
    {
        #region private specials

        /// <summary>
        /// Sequential layout makes the fields marshal in their declared order. That order matches
        /// the native SERVICE_STATUS structure that SetServiceStatus expects.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct SERVICE_STATUS
        {
            #region declarations

            public int serviceType;
            public int currentState;
            public int controlsAccepted;
            public int win32ExitCode;
            public int serviceSpecificExitCode;
            public int checkPoint;
            public int waitHint;

            #endregion
        }

        /// <summary>
        /// These values lie in 128–255, the range Windows reserves for service-defined control
        /// codes.
        /// </summary>
        private enum SimpleServiceCustomCommands
        {
            StopWorker = 128,
            RestartWorker = 129,
            CheckWorker = 130
        }

        /// <summary>
        /// These values match the Win32 SERVICE_* current-state constants.
        /// </summary>
        public enum State
        {
            SERVICE_STOPPED = 0x00000001,
            SERVICE_START_PENDING = 0x00000002,
            SERVICE_STOP_PENDING = 0x00000003,
            SERVICE_RUNNING = 0x00000004,
            SERVICE_CONTINUE_PENDING = 0x00000005,
            SERVICE_PAUSE_PENDING = 0x00000006,
            SERVICE_PAUSED = 0x00000007
        }

        private const int WaitBeforeShutdown = 5000;

        /// <summary>
        /// The event is manual-reset, so once it is set it stays signaled, and every later wait in
        /// Run returns at once.
        /// </summary>
        private ManualResetEvent shutdownEvent;

        [DllImport("ADVAPI32.DLL", EntryPoint = "SetServiceStatus")]
        private static extern bool SetServiceStatus(IntPtr hServiceStatus, ref SERVICE_STATUS lpServiceStatus);

        private SERVICE_STATUS serviceStatus;
        private Thread thread;
        #endregion

        #region constructors

        protected FdmAutomaticServiceBase()
        {
            // Pause, continue and session-change notifications are turned off, so the service
            // control manager sends only stop and shutdown, which reach OnStop and OnShutdown.
            CanPauseAndContinue = false;
            CanHandleSessionChangeEvent = false;
            CanShutdown = true;
            CanStop = true;
        }

        #endregion

        #region protected methods

        protected override void OnStart(string[] args)
        {
            // The event is created before the thread starts so that Run never sees it as null. A
            // new, unsignaled event is made on every start.
            shutdownEvent = new ManualResetEvent(false);
            thread = new Thread(Run);
            thread.Start();
        }

        protected override void OnStop()
        {
            if (shutdownEvent != null)
            {
                shutdownEvent.Set();
            }

            if (thread != null && thread.IsAlive)
            {
                // After signaling, the worker gets 30000 ms to return from Run; if it is still
                // running, it is aborted.
                if (!thread.Join(30000))
                {
                    thread.Abort();
                }

                // Clearing the reference makes a second OnStop, for example a shutdown after a
                // stop, skip the join.
                thread = null;
            }

            ExitCode = 0;
            base.OnStop();
        }

        protected override void OnShutdown()
        {
            // Shutdown goes through OnStop, so the worker is signaled and joined the same way as
            // on a normal stop.
            OnStop();
            base.OnShutdown();
        }

        protected virtual void Run()
        {
            // The null check covers Run being called without OnStart, in which case it returns at
            // once.
            if (shutdownEvent != null)
                shutdownEvent.WaitOne();
        }

        #endregion
    }
}
