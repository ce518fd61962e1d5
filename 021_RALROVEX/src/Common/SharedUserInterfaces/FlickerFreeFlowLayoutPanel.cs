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
    }
}
