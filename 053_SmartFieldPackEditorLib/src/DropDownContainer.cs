/*
 * Hosts a drop-down content control in a borderless, topmost popup form, places it below the
 * owning editor, and can let the user resize it with a grip. SetContent parents the content,
 * re-runs RecalcLocation whenever the content resizes, and turns the message hook on.
 * OnMessageHooked watches for focus leaving the popup. The Return, F4 and Alt+Up/Down keys also
 * raise MustBeClosed, and a flag drops nested raises. DoModalLoop pumps messages until the form is
 * hidden, and hiding it turns the hook off. The mouse handlers track a resize direction and change
 * Bounds, never going below MinSize.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Reflection;

using System.Windows.Forms.Design;
using Skybound.Windows.Forms;

namespace RenbeTra.SmartFieldPackEditor
{
    /// <summary>
    /// Implements IMessageHookClient so the MessageHook built in the constructor can route hooked
    /// messages into OnMessageHooked.
    /// </summary>
    public class DropDownContainer : Form, IMessageHookClient
    {
        #region Events

        internal delegate void DropDownMustBeClosedEventHandler
        (
            object sender,
            DropDownContentClosedEventArgs e
        );

        /// <summary>
        /// Raised only through the two FireMustBeClosedEvent overloads. Nothing in this class hides
        /// the form in response, so subscribers must do it.
        /// </summary>
        internal event DropDownMustBeClosedEventHandler MustBeClosed;

        #endregion

        #region Methods

        /// <summary>
        /// Uninstall the message hook for this instance immediatelly
        /// </summary>
        public void CancelMessageHook()
        {
            if (_messageHook != null)
            {
                // Clears the same flag that SetContent sets and that OnVisibleChanged clears when
                // the form is hidden.
                _messageHook.HookMessages = false;
            }
        }
               
        #endregion

        #region Properties

        /// <summary>
        /// Only stores the flag, with no repaint or padding change. Set it before ResizeTop,
        /// because ResizeTop reserves grip padding only when this is already true.
        /// </summary>
        public bool Resizable
        {
            get { return _resizable; }
            set
            {
                _resizable = value;
            }
        }

        public bool ResizeTop
        {
            get { return _resizeTop; }
            set
            {
                // Both paddings are zeroed first so that switching sides never leaves padding on
                // both. The reserved row is the grip height plus one pixel for the separator line
                // that OnPaint draws.
                DockPadding.Top = 0;
                DockPadding.Bottom = 0;
                _resizeTop = value;
                if (_resizable)
                {
                    // The cached grip image is mirrored to match ResizeTop, so it must be rebuilt
                    // after this changes.
                    _resizeGripImage = null;

                    if (_resizeTop)
                        DockPadding.Top = ResizeGripHeight + 1;
                    else
                        DockPadding.Bottom = ResizeGripHeight + 1;
                }
            }
        }

        /// <summary>
        /// A null argument detaches the Resize handler, removes the current content and disposes
        /// it, and leaves the message hook as it is. A non-Control content is stored and given this
        /// container, but it is neither parented nor used for sizing. The hook is still enabled.
        /// </summary>
        public void SetContent(IDropDownContent control)
        {
            if (control == null)
            {
                if (_content != null)
                {
                    ((Control)_content).Resize -= new EventHandler(OnResizeContentControl);
                    Controls.Remove((Control)_content);
                    ((Control)_content).Dispose();
                    _content = null;
                }

                return;
            }

            _content = control;
            _content.DropDownContainer = this;
            Control c = _content as Control;
            if (c != null)
            {
                c.Resize += new EventHandler(OnResizeContentControl);
                c.Parent = this;
                // Runs after parenting so the form takes the content's size straight away.
                RecalcLocation();
            }
            _messageHook.HookMessages = true;
        }

        /// <summary>
        /// Sizes the form to the content and places it under the owning editor, aligned right (or
        /// at x 0 when the editor is right-to-left), using client coordinates plus half the border.
        /// Example: Width 200, ClientSize.Width 196, popup Width 150 gives x = 200 - 2 - 150 = 48.
        /// ClientSize.Height 20 and Height 24 give y = 20 + 2 - 1 = 21. The popup is then kept at
        /// least one pixel inside the working area horizontally. It flips above the editor if its
        /// bottom would pass the working area.
        /// </summary>
        private void RecalcLocation()
        {
            Control c = _content as Control;
            FieldPackEditor fpe = _parentField.OwnerFieldPack.OwnerEditor;

            Size = new Size(c.Width, c.Height);

            // The working area is taken from the screen under the mouse pointer, not the screen
            // under the editor.
            Rectangle rcSrc = Screen.FromPoint(Control.MousePosition).WorkingArea;
            Point pt = fpe.PointToScreen(new Point(
                fpe.IsRightToLeft ? 0 : (fpe.Width - (fpe.Width - fpe.ClientSize.Width)/2) - Width,
                fpe.ClientSize.Height + ((fpe.Height - fpe.ClientSize.Height) / 2) - 1));

            if (pt.X < rcSrc.Left + 1)
                pt.X = rcSrc.Left + 1;
            else if (pt.X + Width > rcSrc.Right - 1)
                pt.X = rcSrc.Right - Width - 1;

            if (pt.Y + Height > rcSrc.Bottom)
            {
                Point pt2 = fpe.PointToScreen(new Point(0, 0));

                // Puts the popup's bottom two pixels above the screen position of the editor's
                // client origin.
                pt.Y = pt2.Y - Height - 2;
            }
            
            Location = pt;
        }

        private void OnResizeContentControl(object sender, EventArgs e)
        {
            RecalcLocation();
        }
           
        public IDropDownContent DropDownContent
        {
            get { return _content; }
        }

        public Control ContentControl
        {
            get { return _content as Control; }
        }

        public int SelectedIndex
        {
            get
            {
                if (_content != null)
                {
                    return _content.GetSelectedIndex();
                }

                // -1 means no content is set.
                return -1;
            }
        }

        #endregion

        #region Construction
            static DropDownContainer()
            {
                // The grip is a square whose side is the horizontal scroll bar height. MinSize is
                // four scroll-bar thicknesses each way, so 17-pixel scroll bars give 68 x 68.
                ResizeGripHeight = SystemInformation.HorizontalScrollBarHeight;
                MinSize = new Size(
                    SystemInformation.VerticalScrollBarWidth * 4,
                    SystemInformation.HorizontalScrollBarHeight * 4);
            }

        /// <summary>
        /// Screen point that resize deltas are measured from. OnMouseDown sets it and OnMouseMove
        /// moves it forward on each step.
        /// </summary>
        private Point _resizeStartPoint = Point.Empty;
               

        public DropDownContainer(DropDownButtonField parentField)
        {
            _parentField = parentField;
            FormBorderStyle = FormBorderStyle.None;
            // Manual start position is needed so that the Location set by RecalcLocation is used
            // as given.
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
            ControlBox = false;
            MinimizeBox = false;
            MaximizeBox = false;
            SetStyle(Utilities.DoubleBufferStyle, true);
            // Automatic redraw on resize is off, so OnMouseMove calls Refresh itself when the
            // bounds actually change.
            SetStyle(ControlStyles.ResizeRedraw, false);

            // Catch cursor change for sizing scenarios
            SetStyle(ControlStyles.UserMouse, true);
            
            // The hook starts inactive here. SetContent switches it on.
            _messageHook = new MessageHook(this, this);
        }

        [CLSCompliant(false)]
        public bool OnMessageHooked(Control control, uint message, IntPtr wParam, IntPtr lParam)
        {
            if (message == WM_KILLFOCUS)
            {
                if (control != null && Contains(control))
                {
                    if (!Win32Calls.IsChild(Handle, wParam))
                    {
                        Control c = Control.FromHandle(wParam);
                        Point pt = _parentField.OwnerFieldPack.OwnerEditor.PointToClient(Control.MousePosition);

                        bool toBeClosed = true;

                        if (c == _parentField.OwnerFieldPack.OwnerEditor &&
                            _parentField.OwnerFieldPack.OwnerEditor.HitTest(pt) == _parentField)
                        {
                            toBeClosed = false;
                        }

                        if (toBeClosed)
                        {
                            FireMustBeClosedEvent(true, c);
                        }
                    }
                }
            }

            return false;
        }

        public void FireMustBeClosedEvent(bool reasonLostFocus, Control wndTakingFocus)
        {
            // Guards against re-entry, because a handler that hides the form or moves focus can
            // cause another WM_KILLFOCUS and a nested call while this one is still running.
            if (_insideFireMustBeClosedEvent)
                return;

            _insideFireMustBeClosedEvent = true;

            if (MustBeClosed != null)
            {
                MustBeClosed(this, new DropDownContentClosedEventArgs(reasonLostFocus, wndTakingFocus));
            }

            _insideFireMustBeClosedEvent = false;
        }

        /// <summary>
        /// Same guard, but raises the event with the validation flag instead of focus details. The
        /// keyboard shortcuts in ProcessKeyPreview use this overload.
        /// </summary>
        public void FireMustBeClosedEvent(bool toBeValidated)
        {
            if (_insideFireMustBeClosedEvent)
                return;

            _insideFireMustBeClosedEvent = true;

            if (MustBeClosed != null)
            {
                MustBeClosed(this, new DropDownContentClosedEventArgs(toBeValidated));
            }

            _insideFireMustBeClosedEvent = false;
        }

        /// <summary>
        /// Cached grip bitmap. It is cleared when ResizeTop is set and on every visibility change,
        /// then rebuilt on the next paint.
        /// </summary>
        private Bitmap _resizeGripImage;

        /// <summary>
        /// Draws the standard size grip through a transform that maps x to grip height + 1 - x.
        /// With ResizeTop it does the same for y. The grip therefore sits in a left corner,
        /// bottom-left or top-left, facing outward. BackColor is then made transparent so that only
        /// the grip strokes are drawn over the form.
        /// </summary>
        private Bitmap GetResizeGripImage(Graphics g)
        {
            if (_resizeGripImage == null)
            {
                _resizeGripImage = new Bitmap(ResizeGripHeight, ResizeGripHeight, g);

                using (Graphics gfx = Graphics.FromImage(_resizeGripImage))
                {
                    Matrix mtrx = new Matrix();

                    mtrx.Translate(ResizeGripHeight + 1,
                        ResizeTop ? ResizeGripHeight + 1 : (float)0);
                    mtrx.Scale(-1, ResizeTop ? -1 : 1);
                    
                    gfx.Transform = mtrx;

                    ControlPaint.DrawSizeGrip(gfx,
                        BackColor, 0, 0, ResizeGripHeight, ResizeGripHeight);

                    gfx.ResetTransform();
                }

                _resizeGripImage.MakeTransparent(BackColor);
            }

            return _resizeGripImage;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // The grip goes at y -1 when on top, or three pixels above the grip's normal bottom
            // position. The separator line runs the full width just outside the content edge,
            // inside the padding row reserved by ResizeTop. This depends on content being set.
            if (_resizable)
            {
                // Paint resizing grip
                Rectangle rc = new Rectangle(0, ResizeTop ? -1 : Height - ResizeGripHeight - 3, 
                    ResizeGripHeight, ResizeGripHeight);
                e.Graphics.DrawImage(GetResizeGripImage(e.Graphics), rc);

                // Paint line above/below for looks
                int y = ResizeTop ? ContentControl.Top - 1 : ContentControl.Bottom;
                Pen pn = new Pen(SystemColors.ControlDark, 1);
                e.Graphics.DrawLine(pn, 0, y, Width, y);
                pn.Dispose();
            }
        }

        #region Mouse handling

        /// <summary>
        /// NESW is the bottom-left grip and NWSE the top-left grip. Vertical is a strip half the
        /// grip height along the resizable edge.
        /// </summary>
        private enum MoveDirection
        {
            None,
            Vertical,
            NESW,
            NWSE
        }

        /// <summary>
        /// The corner square is tested before the strip, so it wins where they overlap. Example
        /// with grip 17, Height 200, bottom mode: the corner covers y 183-199 and x 0-16, and the
        /// strip covers y 192-199. So (5,195) is NESW, (100,195) is Vertical, and (100,185) is
        /// None.
        /// </summary>
        private MoveDirection GetMoveDirection(Point pt)
        {
            if (ResizeTop)
            {
                Rectangle rcNWSE = new Rectangle(0, 0, ResizeGripHeight, ResizeGripHeight);

                if (rcNWSE.Contains(pt))
                    return MoveDirection.NWSE;
            }
            else
            {
                Rectangle rcNESW = new Rectangle(0, Height - ResizeGripHeight, ResizeGripHeight, ResizeGripHeight);

                if (rcNESW.Contains(pt))
                    return MoveDirection.NESW;
            }

            int h = ResizeGripHeight / 2;
            Rectangle rcVertical = new Rectangle(0, ResizeTop ? 0 : Height - h, Width, h);

            if (rcVertical.Contains(pt))
                return MoveDirection.Vertical;

            return MoveDirection.None;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                _currentMoveDirection = GetMoveDirection(new Point(e.X, e.Y));

                if (_currentMoveDirection != MoveDirection.None)
                {
                    _resizeStartPoint = PointToScreen(new Point(e.X, e.Y));
                    // Capturing the mouse keeps OnMouseMove coming when the pointer leaves the
                    // form during a drag.
                    Capture = true;
                }
            }

            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (_currentMoveDirection != MoveDirection.None)
            {               
                Point pt = PointToScreen(new Point(e.X, e.Y));

                int dy = pt.Y - _resizeStartPoint.Y;
                // Only the corner grips change the width. Because the grip is on the left, moving
                // left gives a negative dx, which moves Left and widens the form.
                int dx = _currentMoveDirection != MoveDirection.Vertical ? 
                    pt.X - _resizeStartPoint.X : 0;

                // When clamped, dx is set so the width becomes exactly MinSize. The start point is
                // moved to the clamped edge plus the pointer's old offset from Left. Example:
                // Width 100, MinSize 68, Left 500, start 505, pointer at 550. Then dx is 32, the
                // new Left is 532, and the start point is 600 - 68 + 5 = 537.
                if (Width - dx < MinSize.Width)
                {
                    dx = Width - MinSize.Width;
                    _resizeStartPoint.X = Right - MinSize.Width + (_resizeStartPoint.X - Left);
                }
                else
                {
                    _resizeStartPoint.X = pt.X;
                }

                if (ResizeTop)
                {
                    if (Height - dy < MinSize.Height)
                    {
                        dy = Height - MinSize.Height;
                        _resizeStartPoint.Y = Bottom - MinSize.Height + (_resizeStartPoint.Y - Top);
                    }
                    else
                    {
                        _resizeStartPoint.Y = pt.Y;
                    }
                }
                else
                {
                    // In bottom mode, dragging up shrinks the form. Example: Top 300, Height 100,
                    // start 398, pointer at 340. The raw dy of -58 is clamped to -32, so the
                    // height is 68, and the start point becomes 300 + 68 + (398 - 400) = 366.
                    if (Height + dy < MinSize.Height)
                    {
                        Size size = MinSize;
                        dy = size.Height - Height;
                        _resizeStartPoint.Y = Top + MinSize.Height + (_resizeStartPoint.Y - Bottom);
                    }
                    else
                    {
                        _resizeStartPoint.Y = pt.Y;
                    }
                }

                Rectangle rc = Bounds;

                if (ResizeTop)
                {
                    Bounds = new Rectangle(
                        Left + dx,
                        Top + dy,
                        Width - dx,
                        Height - dy);
                }
                else
                {
                    Bounds = new Rectangle(
                        Left + dx,
                        Top,
                        Width - dx,
                        Height + dy);
                }

                // Repaint only on a real change, since automatic resize redraw is off.
                if (rc != Bounds)
                    Refresh();
            }
            else
            {
                // Update mouse pointer if necessary
                MoveDirection direction = GetMoveDirection(new Point(e.X, e.Y));

                switch (direction)
                {
                    case MoveDirection.Vertical:
                        Cursor = Cursors.SizeNS;
                        break;

                    case MoveDirection.NESW:
                        Cursor = Cursors.SizeNESW;
                        break;

                    case MoveDirection.NWSE:
                        Cursor = Cursors.SizeNWSE;
                        break;

                    default:
                        // Null removes this form's cursor override.
                        Cursor = null;
                        break;
                }
            }

            base.OnMouseMove(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            Cursor = null;
            base.OnMouseLeave(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // The base handler runs first. Then the resize ends and capture is released, but only
            // for the left button that started it.
            base.OnMouseUp(e);

            if (e.Button == MouseButtons.Left)
            {
                _currentMoveDirection = MoveDirection.None;
                Capture = false;
            }
        }

        #endregion

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, UnmanagedCode = true)]
        protected override bool ProcessKeyPreview(ref Message m)
        {
            if (m.Msg == WM_KEYDOWN)
            {
                Keys keys = (Keys)(int)m.WParam;

                if (keys == Keys.Return ||
                    keys == Keys.F4)
                {
                    FireMustBeClosedEvent(true);
                    return true;
                }
            }
            else if (m.Msg == WM_SYSKEYDOWN)
            {
                // Eat [ALT]-Down, [ALT]-Up
                Keys keys = (Keys)(int)m.WParam;
                if (keys == Keys.Down || keys == Keys.Up)
                {
                    FireMustBeClosedEvent(true);
                    return true;
                }
            }

            return false;
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            // Hiding turns the hook off, so focus changes after closing no longer raise
            // MustBeClosed.
            if (!Visible)
                _messageHook.HookMessages = false;

            _resizeGripImage = null;          

            base.OnVisibleChanged(e);
        }

        /// <summary>
        /// Adds topmost, tool-window and popup styles. With FixedSingle, or Fixed3D when visual
        /// styles are supported, it adds a thin border. Otherwise Fixed3D gets a client edge. The
        /// constructor sets None, so the border branches apply only if a caller changes
        /// FormBorderStyle.
        /// </summary>
        protected override CreateParams CreateParams
        {
            [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, UnmanagedCode = true)]
            get
            {
                CreateParams cp = base.CreateParams;

                cp.ExStyle |= WS_EX_TOPMOST;
                cp.ExStyle |= WS_EX_TOOLWINDOW;
                cp.Style |= WS_POPUP;

                bool osSupportsVisualStyles;
                if (Environment.Version.Major == 1)
                {
                    osSupportsVisualStyles = ThemeRenderer.Enabled;
                }
                else
                {
                    // On runtimes after version 1, VisualStyleRenderer.IsSupported is read by
                    // reflection instead of being referenced directly.
                    osSupportsVisualStyles = 
                        (bool)typeof(Form).Assembly.GetType("System.Windows.Forms.VisualStyles.VisualStyleRenderer").GetProperty("IsSupported").GetValue(null, null);
                }
                switch (FormBorderStyle)
                {
                    case FormBorderStyle.FixedSingle:
                        cp.Style |= WS_BORDER;
                        break;

                    case FormBorderStyle.Fixed3D:
                        if (osSupportsVisualStyles)
                        {
                            cp.Style |= WS_BORDER;
                        }
                        else
                        {
                            cp.ExStyle |= WS_EX_CLIENTEDGE;
                        }
                        break;
                }

                return cp;
            }
        }

        /// <summary>
        /// Simulate modal dialog behaviour
        /// </summary>
        public void DoModalLoop()
        {
            // Loops while the form is visible. DoEvents handles pending messages, including the
            // ones that lead a MustBeClosed handler to hide the form. The wait then blocks until
            // input arrives or 250 ms pass, so the loop does not spin and still rechecks Visible.
            Focus();

            while(Visible) 
            {
                Application.DoEvents();
                Win32Calls.MsgWaitForMultipleObjects(0, IntPtr.Zero, true, 250, QS_ALLINPUT);
            }
        }

        #endregion

    private const uint WM_KILLFOCUS = 0x0008;
    private const int WM_KEYDOWN = 0x0100;
    private const int WM_SYSKEYDOWN = 0x0104;
    private const int WS_EX_TOPMOST = 0x8;
    private const int WS_EX_TOOLWINDOW = 0x80;
    private const int WS_EX_CLIENTEDGE = 0x200;
    private const int WS_BORDER = 0x800000;
    /// <summary>
    /// The value sets the sign bit, so the cast is unchecked.
    /// </summary>
    private const int WS_POPUP = unchecked((int)0x80000000);
    private const int QS_ALLINPUT = 0xFF;

    /// <summary>
    /// Content set by SetContent. It is disposed here only when SetContent is passed null.
    /// </summary>
    private IDropDownContent _content = null;
    private MessageHook _messageHook = null;
    /// <summary>
    /// None whenever no resize drag is in progress.
    /// </summary>
    private DropDownContainer.MoveDirection _currentMoveDirection;
    private bool _resizable;
    public static readonly int ResizeGripHeight;
    public static readonly System.Drawing.Size MinSize;
    private bool _resizeTop;
    private DropDownButtonField _parentField;
    /// <summary>
    /// True while MustBeClosed is being raised. Both Fire overloads check it.
    /// </summary>
    private bool _insideFireMustBeClosedEvent;
    }
}
