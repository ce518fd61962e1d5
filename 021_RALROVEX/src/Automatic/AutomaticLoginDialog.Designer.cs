namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic
{
    partial class AutomaticLoginDialog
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AutomaticLoginDialog));
            Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
            this.m_loginName = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.userLabel = new System.Windows.Forms.Label();
            this.m_password = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.passwordLabel = new System.Windows.Forms.Label();
            this.buttonCancel = new Infragistics.Win.Misc.UltraButton();
            this.buttonOk = new Infragistics.Win.Misc.UltraButton();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.loginIntro = new Infragistics.Win.Misc.UltraLabel();
            ((System.ComponentModel.ISupportInitialize)(this.m_loginName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_password)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_loginName
            // 
            resources.ApplyResources(this.m_loginName, "m_loginName");
            this.m_loginName.MaxLength = 64;
            this.m_loginName.Name = "m_loginName";
            // 
            // userLabel
            // 
            resources.ApplyResources(this.userLabel, "userLabel");
            this.userLabel.Name = "userLabel";
            // 
            // m_password
            // 
            resources.ApplyResources(this.m_password, "m_password");
            this.m_password.MaxLength = 64;
            this.m_password.Name = "m_password";
            this.m_password.PasswordChar = '*';
            // 
            // passwordLabel
            // 
            resources.ApplyResources(this.passwordLabel, "passwordLabel");
            this.passwordLabel.Name = "passwordLabel";
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            appearance13.Image = global::Jalvirio.Fdm.Common.SharedUserInterfaces.Properties.Resources.cancel;
            this.buttonCancel.Appearance = appearance13;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            // 
            // buttonOk
            // 
            resources.ApplyResources(this.buttonOk, "buttonOk");
            appearance12.Image = global::Jalvirio.Fdm.Common.SharedUserInterfaces.Properties.Resources.ok;
            this.buttonOk.Appearance = appearance12;
            this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.m_loginName, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.m_password, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.passwordLabel, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.userLabel, 0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // loginIntro
            // 
            resources.ApplyResources(this.loginIntro, "loginIntro");
            this.loginIntro.Name = "loginIntro";
            // 
            // AutomaticLoginDialog
            // 
            this.AcceptButton = this.buttonOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.loginIntro);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AutomaticLoginDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.TopMost = true;
            this.Load += new System.EventHandler(this.OnLoginDialogLoad);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AutomaticLoginDialog_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.m_loginName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_password)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private Infragistics.Win.UltraWinEditors.UltraTextEditor m_loginName;
        private System.Windows.Forms.Label userLabel;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor m_password;
        private System.Windows.Forms.Label passwordLabel;
        private Infragistics.Win.Misc.UltraButton buttonCancel;
        private Infragistics.Win.Misc.UltraButton buttonOk;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private Infragistics.Win.Misc.UltraLabel loginIntro;
    }
}
