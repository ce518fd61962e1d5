namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Wizard
{
    using System;
    using System.Windows.Forms;

    using Jalvirio.Fdm.Common.Interfaces.Wizard;

    /// <summary>
    /// Represents a toolbar button of the <see cref="WizardHost" />.
    /// </summary>
    internal class WizardToolbarButton : ToolStripButton
    {
        private readonly IToolBarButtonInfo _info;

        /// <summary>
        /// Initializes a new instance of the <see cref="WizardToolbarButton" /> class.
        /// </summary>
        /// <param name="info">The <see cref="ToolBarButtonInfo" />.</param>
        public WizardToolbarButton(IToolBarButtonInfo info) : base(info.Image)
        {
            this.ToolTipText = info.TooltipText;
            this.CheckOnClick = info.ShowCheckState;

            this._info = info;
            this._info.ButtonStateChanged += this.OnInfoButtonStateChanged;
            this._info.ResetCheckStateButtonRaised += this.OnInfoResetCheckStateButtonRaised;
        }

        /// <summary>
        /// Called when [toolbar button state changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ToolBarButtonChangedEventArgs" /> instance containing the event data.</param>
        private void OnInfoButtonStateChanged(object sender, ToolBarButtonChangedEventArgs e)
        {
            var info = sender as IToolBarButtonInfo;
            if (info != null)
            {
                this.Enabled = info.Enabled;
                this.ToolTipText = info.TooltipText;
                this.Image = info.Image;
                this.Visible = info.Visible;
            }
        }

        /// <summary>
        /// Called when [reset check state button raised].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void OnInfoResetCheckStateButtonRaised(object sender, EventArgs e)
        {
            if (this.CheckOnClick)
            {
                this.Checked = false;
            }
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.ToolStripButton.Click" /> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs" /> that contains the event data.</param>
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            try
            {
                this._info.OnButtonClick();
            }
            catch (NotImplementedException)
            {
                MessageBox.Show(this.Parent, @"Not Implemented", @"Not Implemented", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, 0);
            }
        }
    }
}
