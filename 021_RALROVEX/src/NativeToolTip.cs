/*
 * Drives a Win32 balloon tooltip in tracking mode: code places it just below one WinForms control,
 * shows it, and a timer hides it again. SetControl must run first, because it creates the tooltip
 * window, makes it topmost and registers a single tool described by _toolInfo. Show then sends
 * only what changed since the last call (title and icon, text, or the control's screen position),
 * activates the tip if it is hidden, and restarts the timer. The timer's tick calls Hide, which
 * deactivates the tip. Every message that takes a TOOLINFO gets a fresh unmanaged copy, which is
 * freed right after the send.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using System.Windows.Forms;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces
{
    internal class NativeTooltip : NativeWindow
    {
        /// <summary>
        /// Window class of the common tooltip control; the Tts values are its window styles, the
        /// Ttf value a tool flag and the Ttm values message identifiers.
        /// </summary>
        private const string TooltipClassName = "tooltips_class32";
        private const int TtsAlwaysTip = 0x01;
        private const int TtsNoPrefix = 0x02;
        private const int TtsBalloon = 0x40;
        private const int TtfIdIsHwnd = 0x0001;
        private const int SwpNoSizeNoMoveNoActivate = 0x0013;
        private const int TtmAddToolW = 0x0432;
        private const int TtmSetToolInfoW = 0x0434;

        private Control _control;
        /// <summary>
        /// Reused by every message; its rect and lpszText also hold the values last sent, which
        /// Show compares against.
        /// </summary>
        private NativeMethods.TOOLINFO _toolInfo;
        /// <summary>
        /// A WinForms timer, so Tick runs on the UI thread that owns the tooltip window.
        /// </summary>
        private readonly Timer _timer;
        /// <summary>
        /// True from an activating Show until the next Hide; it decides whether Show sends the
        /// activation and whether Hide does anything.
        /// </summary>
        private bool _toolTipShown;
        /// <summary>
        /// Together with _title, this starts as None and null, so a first Show with no title and no
        /// icon sends no title message.
        /// </summary>
        private TooltipIcon _icon;
        private string _title;

        [SecurityPermission(SecurityAction.LinkDemand)]
        public NativeTooltip()
        {
            var perm = new System.Security.Permissions.SecurityPermission(PermissionState.Unrestricted);
            perm.Assert();

            _timer = new Timer
            {
                Enabled = false
            };
            _timer.Tick += HandleTick;

            _icon = TooltipIcon.None;
        }

        /// <summary>
        /// Stopping first makes each Show lead to a single Hide instead of one per interval.
        /// </summary>
        private void HandleTick(object sender, EventArgs e)
        {
            _timer.Stop();
            Hide();
        }

        [SecurityPermission(SecurityAction.LinkDemand)]
        public void Hide()
        {
            if (!_toolTipShown)
                return;

            // Why is this here?
            // Without it, the previous text of the tooltip is shown when the mouse hovers over a diffrent
            // control and the requested tooltip takes longer to show up than the system does to show an empty tooltip.
            var ptrToolInfo = Marshal.AllocHGlobal(_toolInfo.cbSize);
            Marshal.StructureToPtr(_toolInfo, ptrToolInfo, false);
            // A zero wParam deactivates the tracking tip.
            NativeMethods.SendMessageHelper(Handle, NativeMethods.TTM_TRACKACTIVATE, 0, ptrToolInfo);
            Marshal.FreeHGlobal(ptrToolInfo);

            _toolTipShown = false;
        }

        /// <summary>
        /// Must run before Show, which reads _control and _toolInfo. Reading the control's Handle
        /// creates the control's window if it does not exist yet.
        /// </summary>
        public void SetControl(Control control)
        {
            _control = control;

            var createParams = new CreateParams
            {
                ClassName = TooltipClassName,
                Style = unchecked((int)NativeMethods.WS_POPUP) | TtsAlwaysTip | TtsNoPrefix | TtsBalloon
            };
            CreateHandle(createParams);

            _toolInfo = new NativeMethods.TOOLINFO
            {
                cbSize = Marshal.SizeOf(typeof(NativeMethods.TOOLINFO)),
                uFlags = NativeMethods.TTF_SUBCLASS | NativeMethods.TTF_TRACK | NativeMethods.TTF_TRANSPARENT | TtfIdIsHwnd,
                hwnd = _control.Handle,
                uId = Handle,
                hinst = IntPtr.Zero,
                lpszText = ""
            };

            // Keeps the tip above non-topmost windows without moving, resizing or activating it.
            var success = NativeMethods.SetWindowPos(Handle,
                NativeMethods.TOPMOST,
                0,
                0,
                0,
                0,
                SwpNoSizeNoMoveNoActivate);
            System.Diagnostics.Trace.Assert(success != 0, "success != 0");

            var ptrToolInfo = Marshal.AllocHGlobal(_toolInfo.cbSize);
            Marshal.StructureToPtr(_toolInfo, ptrToolInfo, false);
            NativeMethods.SendMessageHelper(Handle, TtmAddToolW, 0, ptrToolInfo);
            Marshal.FreeHGlobal(ptrToolInfo);
        }

        /// <summary>
        /// Returns the control's client area in screen coordinates. Only left and top are
        /// converted, so right and bottom are rebuilt from the size. A 200 by 30 client area whose
        /// origin is at screen (100, 50) gives left 100, top 50, right 300, bottom 80.
        /// </summary>
        private static NativeMethods.RECT GetScreenRect(IntPtr handle)
        {
            var rect = new NativeMethods.RECT();

            var success = NativeMethods.GetClientRect(handle, ref rect);
            System.Diagnostics.Trace.Assert(success != 0, "NativeMethods.GetClientRect(handle, ref rect) != 0 (1)");

            var width = rect.right - rect.left;
            var height = rect.bottom - rect.top;

            success = NativeMethods.ClientToScreen(handle, ref rect);
            System.Diagnostics.Trace.Assert(success != 0, "NativeMethods.ClientToScreen(handle, ref rect) != 0 (2)");

            rect.right = rect.left + width;
            rect.bottom = rect.top + height;

            return rect;
        }

        /// <summary>
        /// Field-by-field equality that lets Show skip repositioning when the control has neither
        /// moved nor resized.
        /// </summary>
        private static bool CompareRect(NativeMethods.RECT r1, NativeMethods.RECT r2)
        {
            if (r1.top != r2.top)
                return false;
            if (r1.left != r2.left)
                return false;
            if (r1.right != r2.right)
                return false;
            if (r1.bottom != r2.bottom)
                return false;

            return true;
        }

        /// <summary>
        /// Delay is in milliseconds and must be at least 1, which is the smallest interval the
        /// WinForms timer accepts.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand)]
        public void Show(
            string title,
            string text,
            TooltipIcon icon,
            int delay)
        {
            if (delay < 1)
                throw new ArgumentOutOfRangeException("delay");

            var clientRect = GetScreenRect(_control.Handle);

            // On the first Show the stored rect is all zeros, so any control with a size counts as
            // moved.
            var different = !CompareRect(clientRect, _toolInfo.rect);
            if (different)
                _toolInfo.rect = clientRect;

            var newText = text != _toolInfo.lpszText;

            if (newText)
                _toolInfo.lpszText = text;

            // Copied after the rect and text updates above, so the unmanaged copy carries the new
            // values.
            var ptrToolInfo = Marshal.AllocHGlobal(_toolInfo.cbSize);
            Marshal.StructureToPtr(_toolInfo, ptrToolInfo, false);

            if (_title != title || _icon != icon)
            {
                _title = title;
                _icon = icon;

                // The icon goes in as wParam; its values 0 to 3 match the tooltip API's none,
                // info, warning and error icons. A null title is sent as an empty string.
                var param = (int)_icon;
                var ptrTitle = Marshal.StringToHGlobalAuto(_title ?? String.Empty);
                NativeMethods.SendMessageHelper(Handle, NativeMethods.TTM_SETTITLE, param, ptrTitle);
                Marshal.FreeHGlobal(ptrTitle);
            }

            if (newText)
                NativeMethods.SendMessageHelper(Handle, NativeMethods.TTM_UPDATETIPTEXT, 0, ptrToolInfo);

            if (different)
            {
                // The tool info is resent so that the new rect takes effect. The tip is then
                // placed 5 pixels right of the control's left edge and 5 below its bottom, with x
                // in the low word and y in the high word. For the control at (100, 50) measuring
                // 200 by 30, that gives (105, 85).
                NativeMethods.SendMessageHelper(Handle, TtmSetToolInfoW, 0, ptrToolInfo);
                NativeMethods.SendMessageHelper(
                    Handle,
                    NativeMethods.TTM_TRACKPOSITION,
                    0,
                    new IntPtr(NativeMethods.MAKELONG(_toolInfo.rect.left + 5, _toolInfo.rect.bottom + 5)));
            }

            if (!_toolTipShown)
            {
                // A nonzero wParam activates the tip; it is sent only while the tip is hidden.
                NativeMethods.SendMessageHelper(Handle, NativeMethods.TTM_TRACKACTIVATE, -1, ptrToolInfo);
            }

            Marshal.FreeHGlobal(ptrToolInfo);

            _toolTipShown = true;

            // Restarting the timer on every call means a repeated Show keeps the tip up for delay
            // milliseconds counted from the latest call.
            _timer.Stop();
            _timer.Interval = delay;
            _timer.Start();
        }

        public enum TooltipIcon { None = 0, Info = 1, Warning = 2, Error = 3 };
    }
}
