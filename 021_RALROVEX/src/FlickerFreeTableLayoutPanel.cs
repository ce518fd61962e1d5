/*
 * Table layout panel that turns on user painting, painting everything in WM_PAINT and optimized
 * double buffering in both constructors, so drawing goes to an off-screen buffer without a
 * separate background erase.
 */
namespace Jalvirio.Fdm.Common.SharedUserInterfaces
{
    #region Using directives
    using System.Windows.Forms;
    using System.ComponentModel;
    #endregion

    public class FlickerFreeTableLayoutPanel : TableLayoutPanel
    {
        #region Constructors

        public FlickerFreeTableLayoutPanel()
        {
            SetStyle(ControlStyles.UserPaint
                    | ControlStyles.AllPaintingInWmPaint
                    | ControlStyles.OptimizedDoubleBuffer,
                    true);
        }

        /// <summary>
        /// Registers with the given designer container so the container's disposal also disposes
        /// this panel; a null container is skipped.
        /// </summary>
        public FlickerFreeTableLayoutPanel(IContainer container)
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
