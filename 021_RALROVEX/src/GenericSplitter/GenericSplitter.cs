/*
 * Horizontal splitter bar that is dragged with the left mouse button. A press adds a black
 * indicator panel over the bar in the parent and records the grab offset. The press also captures
 * the mouse. Mouse moves reposition the indicator within the minimum distances. Releasing the
 * button or losing capture removes the indicator and raises SplitterMoved with the indicator's top
 * in parent coordinates. The bar itself does not move; subscribers decide what to do with the
 * position.
 */
namespace Jalvirio.Fdm.Common.SharedUserInterfaces.GenericSplitter
{
    using System;
    using System.Windows.Forms;

    public partial class GenericSplitter : UserControl
    {
        private Panel m_Indicator;
        public event EventHandler<GenericSplitterMovedEventArgs> SplitterMoved;

        public GenericSplitter()
        {
            InitializeComponent();
        }

        public int MinDistanceToTop { get; set; }

        public int MinDistanceToBottom { get; set; }

        protected void OnSplitterMoved(int newPosition)
        {
            EventHandler<GenericSplitterMovedEventArgs> handler = SplitterMoved;
            handler?.Invoke(this, new GenericSplitterMovedEventArgs(newPosition));
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            if(Enabled)
                Cursor = System.Windows.Forms.Cursors.HSplit;
            else
                Cursor = System.Windows.Forms.Cursors.Default;
        }
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            if (!Enabled || e.Button != MouseButtons.Left)
                return;

            m_Indicator = new Panel();
            m_Indicator.BackColor = System.Drawing.Color.Black;
            m_Indicator.Bounds = this.Bounds;
            // Tag holds the vertical grab offset inside the bar, so the indicator keeps the same
            // offset to the cursor while dragging.
            m_Indicator.Tag = e.Y;

            this.Parent.Controls.Add(m_Indicator);
            m_Indicator.BringToFront();

            // Capture keeps mouse moves and the release coming to this control even after the
            // cursor leaves the bar.
            this.Capture = true;
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (m_Indicator != null)
            {
                // Translate from this zone coordinates to parent coordinates
                System.Drawing.Point ptPanel = this.PointToScreen(e.Location);
                ptPanel = Parent.PointToClient(ptPanel);

                // Example: cursor at parent Y 150, grabbed at offset 4, so offset is 146. With
                // MinDistanceToTop 20, a parent height of 300 and MinDistanceToBottom 50, the
                // result is clamped to the range 20..250. The bottom check runs last, so it wins
                // when the two limits conflict.
                int offset = ptPanel.Y - (int)m_Indicator.Tag;
                if (offset < MinDistanceToTop)
                    offset = MinDistanceToTop;

                if (Parent.Height - offset < MinDistanceToBottom)
                    offset = Parent.Height - MinDistanceToBottom;

                m_Indicator.Top = offset;
            }
        }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button == MouseButtons.Left)
            {
                // The indicator is removed before capture is released. The capture-changed
                // callback then finds no indicator, so SplitterMoved is raised only once per drag.
                RemoveIndicator();
                this.Capture = false;
            }
        }
        private void RemoveIndicator()
        {
            if (m_Indicator != null)
            {
                // The field is cleared before the event is raised, so any re-entrant call finds
                // nothing left to remove.
                int top = m_Indicator.Top;
                this.Parent.Controls.Remove(m_Indicator);
                m_Indicator = null;
                OnSplitterMoved(top);
            }
        }
        protected override void OnMouseCaptureChanged(EventArgs e)
        {
            base.OnMouseCaptureChanged(e);

            // Covers capture lost without a mouse-up, for example when focus moves to another
            // window; the drag still ends and reports the last position.
            if (!this.Capture)
                RemoveIndicator();
        }
    }

    public class GenericSplitterMovedEventArgs : EventArgs
    {
        public int NewPosition { get; set; }

        public GenericSplitterMovedEventArgs(int newPosition)
        {
            NewPosition = newPosition;
        }
    }
}
