namespace Jalvirio.Fdm.Plugin.Visualization.Wizard
{
  partial class AddUserCommentPage
  {
    private System.ComponentModel.IContainer components;

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddUserCommentPage));
      Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
      this.label1 = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this.label3 = new System.Windows.Forms.Label();
      this.m_deviceCombobox = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
      this.m_commentTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
      this.m_timeDateTimeEditor = new RenbeTra.SmartFieldPackEditor.DateTimePack.DateTimePicker();
      this.m_cancelButton = new Infragistics.Win.Misc.UltraButton();
      this.m_okButton = new Infragistics.Win.Misc.UltraButton();
      ((System.ComponentModel.ISupportInitialize)(this.m_deviceCombobox)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_commentTextEditor)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_timeDateTimeEditor)).BeginInit();
      this.SuspendLayout();
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // label2
      // 
      resources.ApplyResources(this.label2, "label2");
      this.label2.Name = "label2";
      // 
      // label3
      // 
      resources.ApplyResources(this.label3, "label3");
      this.label3.Name = "label3";
      // 
      // m_deviceCombobox
      // 
      this.m_deviceCombobox.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
      resources.ApplyResources(this.m_deviceCombobox, "m_deviceCombobox");
      this.m_deviceCombobox.Name = "m_deviceCombobox";
      // 
      // m_commentTextEditor
      // 
      resources.ApplyResources(this.m_commentTextEditor, "m_commentTextEditor");
      this.m_commentTextEditor.MaxLength = 43;
      this.m_commentTextEditor.Name = "m_commentTextEditor";
      // 
      // m_timeDateTimeEditor
      // 
      this.m_timeDateTimeEditor.CultureInfo = new System.Globalization.CultureInfo("");
      this.m_timeDateTimeEditor.CustomFormat = "G";
      this.m_timeDateTimeEditor.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
      this.m_timeDateTimeEditor.JumpToNextFieldOnEdition = true;
      resources.ApplyResources(this.m_timeDateTimeEditor, "m_timeDateTimeEditor");
      this.m_timeDateTimeEditor.Name = "m_timeDateTimeEditor";
      this.m_timeDateTimeEditor.Value = new System.DateTime(2009, 1, 1, 0, 0, 0, 0);
      // 
      // m_cancelButton
      // 
      resources.ApplyResources(this.m_cancelButton, "m_cancelButton");
      appearance3.Image = resources.GetObject("appearance3.Image");
      resources.ApplyResources(appearance3.FontData, "appearance3.FontData");
      resources.ApplyResources(appearance3, "appearance3");
      appearance3.ForceApplyResources = "FontData|";
      this.m_cancelButton.Appearance = appearance3;
      this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.m_cancelButton.Name = "m_cancelButton";
      // 
      // m_okButton
      // 
      resources.ApplyResources(this.m_okButton, "m_okButton");
      appearance2.Image = resources.GetObject("appearance2.Image");
      resources.ApplyResources(appearance2.FontData, "appearance2.FontData");
      resources.ApplyResources(appearance2, "appearance2");
      appearance2.ForceApplyResources = "FontData|";
      this.m_okButton.Appearance = appearance2;
      this.m_okButton.Name = "m_okButton";
      this.m_okButton.Click += new System.EventHandler(this.OnOkButtonClick);
      // 
      // AddUserCommentPage
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.White;
      this.Controls.Add(this.m_cancelButton);
      this.Controls.Add(this.m_okButton);
      this.Controls.Add(this.m_timeDateTimeEditor);
      this.Controls.Add(this.m_commentTextEditor);
      this.Controls.Add(this.m_deviceCombobox);
      this.Controls.Add(this.label3);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.label1);
      this.MaximumSize = new System.Drawing.Size(370, 130);
      this.MinimumSize = new System.Drawing.Size(370, 130);
      this.Name = "AddUserCommentPage";
      ((System.ComponentModel.ISupportInitialize)(this.m_deviceCombobox)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_commentTextEditor)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_timeDateTimeEditor)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Label label3;
    private Infragistics.Win.UltraWinEditors.UltraComboEditor m_deviceCombobox;
    private Infragistics.Win.UltraWinEditors.UltraTextEditor m_commentTextEditor;
    private RenbeTra.SmartFieldPackEditor.DateTimePack.DateTimePicker m_timeDateTimeEditor;
    private Infragistics.Win.Misc.UltraButton m_cancelButton;
    private Infragistics.Win.Misc.UltraButton m_okButton;
  }
}
