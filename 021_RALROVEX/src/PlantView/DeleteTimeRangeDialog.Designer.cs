using System.Windows.Forms;
namespace Jalvirio.Fdm.Common.SharedUserInterfaces.PlantView
{
    partial class DeleteTimeRangeDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Forms Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._infoText = new Infragistics.Win.Misc.UltraLabel();
            this._okButton = new Infragistics.Win.Misc.UltraButton();
            this._cancelButton = new Infragistics.Win.Misc.UltraButton();
            this._periodSelector = new Jalvirio.Fdm.Common.SharedUserInterfaces.PeriodSelector.PeriodSelector();
            this.SuspendLayout();
            // 
            // _infoText
            // 
            this._infoText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._infoText.Location = new System.Drawing.Point(12, 12);
            this._infoText.Name = "_infoText";
            this._infoText.Size = new System.Drawing.Size(740, 27);
            this._infoText.TabIndex = 1;
            this._infoText.Text = "Please select the time range that shall be deleted in the database.";
            // 
            // _okButton
            // 
            this._okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            appearance8.Image = global::Jalvirio.Fdm.Common.SharedUserInterfaces.Properties.Resources.ok;
            this._okButton.Appearance = appearance8;
            this._okButton.Location = new System.Drawing.Point(556, 123);
            this._okButton.Name = "_okButton";
            this._okButton.Size = new System.Drawing.Size(95, 23);
            this._okButton.TabIndex = 2;
            this._okButton.Text = "&Ok";
            this._okButton.Click += new System.EventHandler(this.OnOkButtonClick);
            // 
            // _cancelButton
            // 
            this._cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            appearance5.Image = global::Jalvirio.Fdm.Common.SharedUserInterfaces.Properties.Resources.cancel;
            this._cancelButton.Appearance = appearance5;
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Location = new System.Drawing.Point(657, 123);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(95, 23);
            this._cancelButton.TabIndex = 3;
            this._cancelButton.Text = "&Cancel";
            // 
            // _periodSelector
            // 
            this._periodSelector.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._periodSelector.Location = new System.Drawing.Point(12, 45);
            this._periodSelector.MaxStopTime = null;
            this._periodSelector.MinRange = null;
            this._periodSelector.MinStartTime = null;
            this._periodSelector.Name = "_periodSelector";
            this._periodSelector.Size = new System.Drawing.Size(740, 55);
            this._periodSelector.TabIndex = 0;
            // 
            // DeleteTimeRangeDialog
            // 
            this.AcceptButton = this._okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.ClientSize = new System.Drawing.Size(764, 158);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._infoText);
            this.Controls.Add(this._periodSelector);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DeleteTimeRangeDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Delete Time Range";
            this.ResumeLayout(false);

        }

        #endregion

        private Jalvirio.Fdm.Common.SharedUserInterfaces.PeriodSelector.PeriodSelector _periodSelector;
        private Infragistics.Win.Misc.UltraLabel _infoText;
        private Infragistics.Win.Misc.UltraButton _okButton;
        private Infragistics.Win.Misc.UltraButton _cancelButton;
    }
}
