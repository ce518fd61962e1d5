namespace Jalvirio.Fdm.Common.SharedUserInterfaces
{
    #region Using directives
    using System.Windows.Forms;
    using System.ComponentModel;
    #endregion

    public class FlickerFreeFlowLayoutPanel : FlowLayoutPanel
    {
        #region Constructors

        public FlickerFreeFlowLayoutPanel()
        {
            SetStyle(ControlStyles.UserPaint
                    | ControlStyles.AllPaintingInWmPaint
                    | ControlStyles.OptimizedDoubleBuffer,
                    true);
        }

        public FlickerFreeFlowLayoutPanel(IContainer container)
        {
            if (container != null)
                container.Add(this);

            SetStyle(ControlStyles.UserPaint
                    | ControlStyles.AllPaintingInWmPaint
                    | ControlStyles.OptimizedDoubleBuffer,
                    true);
        }
        #endregion

        /// <summary>
        /// Only a panel that scrolls by itself adjusts its scroll bars. Mono recalculates them for every panel on each
        /// layout and each show or hide, and sets a hidden bar's value to 0, below the minimum of a panel that is
        /// scrolled by hand (the chart legend scrolls from position 1), which fails.
        /// </summary>
        protected override void AdjustFormScrollbars(bool displayScrollbars)
        {
            if (AutoScroll)
            {
                base.AdjustFormScrollbars(displayScrollbars);
            }
        }

        protected override void OnVisibleChanged(System.EventArgs e)
        {
            int minimum = VerticalScroll.Minimum;
            int value = VerticalScroll.Value;
            VerticalScroll.Minimum = 0;
            base.OnVisibleChanged(e);
            VerticalScroll.Minimum = minimum;
            VerticalScroll.Value = value;
        }
    }
}
