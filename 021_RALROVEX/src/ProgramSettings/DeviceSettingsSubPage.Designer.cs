namespace Jalvirio.Fdm.Common.SharedUserInterfaces.ProgramSettings
{
  partial class DeviceSettingsSubPage
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this._enableCustomDeviceExport = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
      ((System.ComponentModel.ISupportInitialize)(this._enableCustomDeviceExport)).BeginInit();
      this.SuspendLayout();
      // 
      // _enableCustomDeviceExport
      // 
      this._enableCustomDeviceExport.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this._enableCustomDeviceExport.Location = new System.Drawing.Point(11, 8);
      this._enableCustomDeviceExport.Name = "_enableCustomDeviceExport";
      this._enableCustomDeviceExport.Size = new System.Drawing.Size(293, 24);
      this._enableCustomDeviceExport.TabIndex = 0;
      this._enableCustomDeviceExport.Text = "Enable custom device export";
      // 
      // DeviceSettingsSubPage
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.White;
      this.Controls.Add(this._enableCustomDeviceExport);
      this.Name = "DeviceSettingsSubPage";
      this.Size = new System.Drawing.Size(300, 150);
      ((System.ComponentModel.ISupportInitialize)(this._enableCustomDeviceExport)).EndInit();
      this.ResumeLayout(false);

    }

    #endregion

    private Infragistics.Win.UltraWinEditors.UltraCheckEditor _enableCustomDeviceExport;
  }
}
