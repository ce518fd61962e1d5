namespace Jalvirio.Fdm.Plugin.Visualization.Wizard
{
    partial class SaveTemplateDialog
    {
        /// <summary>Required designer variable.</summary>
        private System.ComponentModel.IContainer components = null;

        private Jalvirio.Fdm.Common.SharedUserInterfaces.TemplateView.TemplateView m_templateView;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor m_templateName;
        private Infragistics.Win.Misc.UltraButton m_buttonOk;
        private Infragistics.Win.Misc.UltraButton m_buttonCancel;
        private Infragistics.Win.Misc.UltraLabel m_fileNameLabel;
        private Infragistics.Win.Misc.UltraLabel m_folderLabel;

        /// <summary>Clean up any resources being used.</summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>Required method for Designer support.</summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SaveTemplateDialog));
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            this.m_templateName = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.m_buttonOk = new Infragistics.Win.Misc.UltraButton();
            this.m_buttonCancel = new Infragistics.Win.Misc.UltraButton();
            this.m_fileNameLabel = new Infragistics.Win.Misc.UltraLabel();
            this.m_folderLabel = new Infragistics.Win.Misc.UltraLabel();
            this.m_templateView = new Jalvirio.Fdm.Common.SharedUserInterfaces.TemplateView.TemplateView();
            ((System.ComponentModel.ISupportInitialize)(this.m_templateName)).BeginInit();
            this.SuspendLayout();
            // 
            // m_templateName
            // 
            resources.ApplyResources(this.m_templateName, "m_templateName");
            this.m_templateName.Name = "m_templateName";
            this.m_templateName.TextChanged += new System.EventHandler(this.OnTemplateNameTextChanged);
            // 
            // m_buttonOk
            // 
            resources.ApplyResources(this.m_buttonOk, "m_buttonOk");
            appearance1.Image = Jalvirio.Fdm.Plugin.Visualization.Properties.Resources.ok;
            resources.ApplyResources(appearance1.FontData, "appearance1.FontData");
            resources.ApplyResources(appearance1, "appearance1");
            appearance1.ForceApplyResources = "FontData|";
            this.m_buttonOk.Appearance = appearance1;
            this.m_buttonOk.Name = "m_buttonOk";
            this.m_buttonOk.Click += new System.EventHandler(this.OnOkClick);
            // 
            // m_buttonCancel
            // 
            resources.ApplyResources(this.m_buttonCancel, "m_buttonCancel");
            appearance2.Image = Jalvirio.Fdm.Plugin.Visualization.Properties.Resources.cancel;
            resources.ApplyResources(appearance2.FontData, "appearance2.FontData");
            resources.ApplyResources(appearance2, "appearance2");
            appearance2.ForceApplyResources = "FontData|";
            this.m_buttonCancel.Appearance = appearance2;
            this.m_buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_buttonCancel.Name = "m_buttonCancel";
            this.m_buttonCancel.Click += new System.EventHandler(this.OnCancelClick);
            // 
            // m_fileNameLabel
            // 
            resources.ApplyResources(this.m_fileNameLabel, "m_fileNameLabel");
            this.m_fileNameLabel.Name = "m_fileNameLabel";
            // 
            // m_folderLabel
            // 
            resources.ApplyResources(this.m_folderLabel, "m_folderLabel");
            appearance3.TextTrimming = Infragistics.Win.TextTrimming.Word;
            resources.ApplyResources(appearance3.FontData, "appearance3.FontData");
            resources.ApplyResources(appearance3, "appearance3");
            appearance3.ForceApplyResources = "FontData|";
            this.m_folderLabel.Appearance = appearance3;
            this.m_folderLabel.Name = "m_folderLabel";
            this.m_folderLabel.WrapText = false;
            // 
            // m_templateView
            // 
            resources.ApplyResources(this.m_templateView, "m_templateView");
            this.m_templateView.IsHelpButtonVisible = true;
            this.m_templateView.Name = "m_templateView";
            // 
            // SaveTemplateDialog
            // 
            this.AcceptButton = this.m_buttonOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.CancelButton = this.m_buttonCancel;
            this.Controls.Add(this.m_folderLabel);
            this.Controls.Add(this.m_fileNameLabel);
            this.Controls.Add(this.m_buttonCancel);
            this.Controls.Add(this.m_buttonOk);
            this.Controls.Add(this.m_templateName);
            this.Controls.Add(this.m_templateView);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SaveTemplateDialog";
            this.ShowInTaskbar = false;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.OnFormClosed);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.OnSaveTemplateDialogHelpRequested);
            ((System.ComponentModel.ISupportInitialize)(this.m_templateName)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
