/*
 * Logs the user off once no keyboard or mouse input has arrived for a set number of minutes. A
 * Windows Forms message filter records the time of each input message, and a thread-pool timer
 * compares that time with the limit every ten seconds. The limit, read from the database settings,
 * is the live-view interval while at least one live view is registered as visible, and the normal
 * interval otherwise. A login or ongoing device communication restarts the countdown. When the
 * limit passes, windows are forced closed and the user is logged out, on the window manager's UI
 * thread where one is available.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Jalvirio.Fdm.Common.Interfaces.IAutoLogoffService;
using Jalvirio.Fdm.Common.SharedUserInterfaces;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Common.AccessControlService.AutoLogoff
{
    /// <summary>
    /// Logs the user off after a time without keyboard or mouse input; while a live view is shown the longer
    /// live-view time applies, and no one is logged off while a device is being read. The settings are kept in
    /// the database's settings.
    /// </summary>
    public class AutoLogoffService : IAutoLogoffService, IMessageFilter
    {
        /// <summary>
        /// Setting keys in the structural database layer; values are stored as invariant-culture
        /// integer strings, with the enabled flag as 1 or 0.
        /// </summary>
        private const string EnabledKey = "AutoLogoff.IsEnabled";
        private const string IntervalKey = "AutoLogoff.Interval";
        private const string LiveViewIntervalKey = "AutoLogoff.LiveViewInterval";
        /// <summary>
        /// Fallback minutes used when a setting is missing or not an integer.
        /// </summary>
        private const int DefaultInterval = 10;
        private const int DefaultLiveViewInterval = 60;
        /// <summary>
        /// The timer fires first after ten seconds and then every ten seconds, so a logoff can come
        /// up to that long after the limit is reached.
        /// </summary>
        private static readonly TimeSpan CheckPeriod = TimeSpan.FromSeconds(10);
        private static readonly EventLogger logger = EventLogger.Instance;

        private readonly IAccessControlService _accessControlService;
        private readonly IDatabaseService _databaseService;
        private readonly IDeviceAccessService _deviceAccessService;
        private readonly IWindowManager _windowManager;
        /// <summary>
        /// Identifiers of the live views currently shown; written from the UI side and read on the
        /// timer thread, so each access locks the set.
        /// </summary>
        private readonly HashSet<Guid> _visibleLiveViews = new HashSet<Guid>();
        private readonly System.Threading.Timer _timer;
        private DateTime _lastActivity = DateTime.Now;

        public AutoLogoffService(IAccessControlService accessControlService, IDatabaseService databaseService,
                                 IDeviceAccessService deviceAccessService, IWindowManager windowManager)
        {
            _accessControlService = accessControlService;
            _databaseService = databaseService;
            _deviceAccessService = deviceAccessService;
            _windowManager = windowManager;
            // A fresh login restarts the countdown, so idle time before the login cannot log the
            // new user straight off.
            _accessControlService.LoggedIn += (sender, e) => _lastActivity = DateTime.Now;
            // Without this registration PreFilterMessage is never called, and the last-activity
            // time would only move on login or device communication.
            Application.AddMessageFilter(this);
            _timer = new System.Threading.Timer(OnCheck, null, CheckPeriod, CheckPeriod);
        }

        public string Name
        {
            get { return "AutoLogoffService"; }
        }

        public bool IsEnabled
        {
            // A missing or unparseable value reads as 0, so auto logoff stays off until it is
            // switched on.
            get { return ReadSetting(EnabledKey, 0) != 0; }
            set { WriteSetting(EnabledKey, value ? 1 : 0); }
        }

        /// <summary>Minutes without input after which the user is logged off.</summary>
        public int Interval
        {
            get { return ReadSetting(IntervalKey, DefaultInterval); }
            set { WriteSetting(IntervalKey, value); }
        }

        /// <summary>Minutes without input after which the user is logged off while a live view is shown.</summary>
        public int LiveViewInterval
        {
            get { return ReadSetting(LiveViewIntervalKey, DefaultLiveViewInterval); }
            set { WriteSetting(LiveViewIntervalKey, value); }
        }

        public void SetLiveViewVisibility(Guid liveViewIdentifier, bool isVisible)
        {
            lock (_visibleLiveViews)
            {
                // Adding an identifier twice keeps one entry, and removing an unknown one does
                // nothing, so repeated show or hide calls have no further effect.
                if (isVisible)
                    _visibleLiveViews.Add(liveViewIdentifier);
                else
                    _visibleLiveViews.Remove(liveViewIdentifier);
            }
        }

        /// <summary>Notes keyboard and mouse input; lets every message through.</summary>
        public bool PreFilterMessage(ref Message m)
        {
            const int WM_KEYDOWN = 0x0100, WM_SYSKEYDOWN = 0x0104, WM_MOUSEMOVE = 0x0200, WM_MOUSEWHEEL = 0x020A;
            // 0x0100 to 0x0104 covers key down, key up, character and system key down messages;
            // 0x0200 to 0x020A covers mouse move, the mouse button messages and the wheel.
            if ((m.Msg >= WM_KEYDOWN && m.Msg <= WM_SYSKEYDOWN) || (m.Msg >= WM_MOUSEMOVE && m.Msg <= WM_MOUSEWHEEL))
                _lastActivity = DateTime.Now;
            // Returning false lets every message go on to its window, so the filter only observes.
            return false;
        }

        private void OnCheck(object state)
        {
            try
            {
                // No check while nobody is logged in, when user administration is off, or when
                // auto logoff is disabled; IsEnabled reads the database on each tick.
                if (_accessControlService.IsLoggedOut || !_accessControlService.IsUserAdministrationEnabled || !IsEnabled)
                    return;
                if (_deviceAccessService != null && _deviceAccessService.IsDeviceCommunicationInProgress)
                {
                    // Reading a device counts as activity, so the full interval starts again once
                    // communication ends.
                    _lastActivity = DateTime.Now;
                    return;
                }

                bool isLiveViewVisible;
                lock (_visibleLiveViews)
                {
                    isLiveViewVisible = _visibleLiveViews.Count > 0;
                }
                // One visible live view is enough to use the longer limit (60 minutes by default
                // instead of 10).
                int minutes = isLiveViewVisible ? LiveViewInterval : Interval;
                // Example: with Interval 10 and the last input at 9:00:00, the check at 9:09:55
                // returns here and the one at 9:10:05 goes on to log off.
                if (DateTime.Now - _lastActivity < TimeSpan.FromMinutes(minutes))
                    return;

                // Resetting first keeps the following ticks from queuing a second logoff before
                // the pending one has run.
                _lastActivity = DateTime.Now;
                MethodInvoker logoff = () =>
                {
                    _windowManager.ForceClosingOfAnyWindow();
                    _accessControlService.LogOut(true);
                };
                // Window closing and logout run on the thread that owns the window manager's
                // invoke object; BeginInvoke queues them without blocking the timer thread, and
                // without such an object they run here on the timer thread.
                if (_windowManager.InvokeObject != null && _windowManager.InvokeObject.InvokeRequired)
                    _windowManager.InvokeObject.BeginInvoke(logoff, null);
                else
                    logoff();
            }
            catch (Exception e)
            {
                // An exception escaping a timer callback would end the process, so errors are
                // logged and the next tick tries again.
                logger.Error(e, "AutoLogoffService.OnCheck");
            }
        }

        private int ReadSetting(string key, int defaultValue)
        {
            string value;
            int result;
            // Uses the stored value only when the key exists and its text is an invariant-culture
            // integer; otherwise the default, e.g. a stored "abc" for the interval gives 10.
            return _databaseService.StructuralDatabaseLayer.TryGetSetting(key, out value)
                && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
        }

        private void WriteSetting(string key, int value)
        {
            _databaseService.StructuralDatabaseLayer.SetSetting(key, value.ToString(CultureInfo.InvariantCulture));
        }
    }
}
