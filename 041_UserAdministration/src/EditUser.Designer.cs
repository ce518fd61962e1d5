namespace Jalvirio.Fdm.Plugin.UserAdministration
{
    public partial class EditUser : System.Windows.Forms.UserControl
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label _userIdLabel;
        private System.Windows.Forms.Label _userNameLabel;
        private System.Windows.Forms.Label _passwordLabel;
        private System.Windows.Forms.Label _confirmPasswordLabel;
        private System.Windows.Forms.Label _accessRoleLabel;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor _changePasswordCheckEditor;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor _deactiveUser;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor _userIdTextEditor;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor _realNameTextEditor;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor _passwordTextEditor;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor _confirmPasswordTextEditor;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor m_accessRole;
        private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._userIdLabel = new System.Windows.Forms.Label();
            this._userNameLabel = new System.Windows.Forms.Label();
            this._passwordLabel = new System.Windows.Forms.Label();
            this._confirmPasswordLabel = new System.Windows.Forms.Label();
            this._accessRoleLabel = new System.Windows.Forms.Label();
            this._changePasswordCheckEditor = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._deactiveUser = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._userIdTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._realNameTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._passwordTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._confirmPasswordTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.m_accessRole = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this._changePasswordCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._deactiveUser)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._userIdTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._realNameTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._passwordTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._confirmPasswordTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_accessRole)).BeginInit();
            this._tableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _userIdLabel
            // 
            this._userIdLabel.AutoSize = true;
            this._userIdLabel.Location = new System.Drawing.Point(3, 6);
            this._userIdLabel.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
            this._userIdLabel.Name = "_userIdLabel";
            this._userIdLabel.Size = new System.Drawing.Size(46, 13);
            this._userIdLabel.TabIndex = 0;
            this._userIdLabel.Text = "User ID:";
            // 
            // _userNameLabel
            // 
            this._userNameLabel.AutoSize = true;
            this._userNameLabel.Location = new System.Drawing.Point(3, 33);
            this._userNameLabel.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
            this._userNameLabel.Name = "_userNameLabel";
            this._userNameLabel.Size = new System.Drawing.Size(61, 13);
            this._userNameLabel.TabIndex = 2;
            this._userNameLabel.Text = "Real name:";
            // 
            // _passwordLabel
            // 
            this._passwordLabel.AutoSize = true;
            this._passwordLabel.Location = new System.Drawing.Point(3, 60);
            this._passwordLabel.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
            this._passwordLabel.Name = "_passwordLabel";
            this._passwordLabel.Size = new System.Drawing.Size(56, 13);
            this._passwordLabel.TabIndex = 4;
            this._passwordLabel.Text = "Password:";
            // 
            // _confirmPasswordLabel
            // 
            this._confirmPasswordLabel.AutoSize = true;
            this._confirmPasswordLabel.Location = new System.Drawing.Point(3, 87);
            this._confirmPasswordLabel.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
            this._confirmPasswordLabel.Name = "_confirmPasswordLabel";
            this._confirmPasswordLabel.Size = new System.Drawing.Size(93, 13);
            this._confirmPasswordLabel.TabIndex = 6;
            this._confirmPasswordLabel.Text = "Confirm password:";
            // 
            // _accessRoleLabel
            // 
            this._accessRoleLabel.AutoSize = true;
            this._accessRoleLabel.Location = new System.Drawing.Point(3, 114);
            this._accessRoleLabel.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
            this._accessRoleLabel.Name = "_accessRoleLabel";
            this._accessRoleLabel.Size = new System.Drawing.Size(65, 13);
            this._accessRoleLabel.TabIndex = 8;
            this._accessRoleLabel.Text = "Access role:";
            // 
            // _changePasswordCheckEditor
            // 
            this._changePasswordCheckEditor.AutoSize = true;
            this._tableLayoutPanel.SetColumnSpan(this._changePasswordCheckEditor, 2);
            this._changePasswordCheckEditor.Location = new System.Drawing.Point(3, 145);
            this._changePasswordCheckEditor.Margin = new System.Windows.Forms.Padding(3, 10, 3, 3);
            this._changePasswordCheckEditor.Name = "_changePasswordCheckEditor";
            this._changePasswordCheckEditor.Size = new System.Drawing.Size(235, 17);
            this._changePasswordCheckEditor.TabIndex = 10;
            this._changePasswordCheckEditor.Text = "Password must be changed after first login";
            // 
            // _deactiveUser
            // 
            this._deactiveUser.AutoSize = true;
            this._tableLayoutPanel.SetColumnSpan(this._deactiveUser, 2);
            this._deactiveUser.Location = new System.Drawing.Point(3, 168);
            this._deactiveUser.Name = "_deactiveUser";
            this._deactiveUser.Size = new System.Drawing.Size(100, 17);
            this._deactiveUser.TabIndex = 11;
            this._deactiveUser.Text = "Deactivate user";
            // 
            // _userIdTextEditor
            // 
            this._userIdTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._userIdTextEditor.Location = new System.Drawing.Point(102, 3);
            this._userIdTextEditor.MaxLength = 8;
            this._userIdTextEditor.Name = "_userIdTextEditor";
            this._userIdTextEditor.Size = new System.Drawing.Size(215, 21);
            this._userIdTextEditor.TabIndex = 1;
            // 
            // _realNameTextEditor
            // 
            this._realNameTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._realNameTextEditor.Location = new System.Drawing.Point(102, 30);
            this._realNameTextEditor.MaxLength = 20;
            this._realNameTextEditor.Name = "_realNameTextEditor";
            this._realNameTextEditor.Size = new System.Drawing.Size(215, 21);
            this._realNameTextEditor.TabIndex = 3;
            // 
            // _passwordTextEditor
            // 
            this._passwordTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._passwordTextEditor.Location = new System.Drawing.Point(102, 57);
            this._passwordTextEditor.MaxLength = 10;
            this._passwordTextEditor.Name = "_passwordTextEditor";
            this._passwordTextEditor.PasswordChar = '*';
            this._passwordTextEditor.Size = new System.Drawing.Size(215, 21);
            this._passwordTextEditor.TabIndex = 5;
            // 
            // _confirmPasswordTextEditor
            // 
            this._confirmPasswordTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._confirmPasswordTextEditor.Location = new System.Drawing.Point(102, 84);
            this._confirmPasswordTextEditor.MaxLength = 10;
            this._confirmPasswordTextEditor.Name = "_confirmPasswordTextEditor";
            this._confirmPasswordTextEditor.PasswordChar = '*';
            this._confirmPasswordTextEditor.Size = new System.Drawing.Size(215, 21);
            this._confirmPasswordTextEditor.TabIndex = 7;
            // 
            // m_accessRole
            // 
            this.m_accessRole.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_accessRole.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            this.m_accessRole.Location = new System.Drawing.Point(102, 111);
            this.m_accessRole.Name = "m_accessRole";
            this.m_accessRole.Size = new System.Drawing.Size(215, 21);
            this.m_accessRole.TabIndex = 9;
            this.m_accessRole.ValueChanged += new System.EventHandler(this.OnAccessRoleChanged);
            // 
            // _tableLayoutPanel
            // 
            this._tableLayoutPanel.ColumnCount = 2;
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel.Controls.Add(this._userIdLabel, 0, 0);
            this._tableLayoutPanel.Controls.Add(this._deactiveUser, 0, 6);
            this._tableLayoutPanel.Controls.Add(this.m_accessRole, 1, 4);
            this._tableLayoutPanel.Controls.Add(this._changePasswordCheckEditor, 0, 5);
            this._tableLayoutPanel.Controls.Add(this._userIdTextEditor, 1, 0);
            this._tableLayoutPanel.Controls.Add(this._confirmPasswordTextEditor, 1, 3);
            this._tableLayoutPanel.Controls.Add(this._userNameLabel, 0, 1);
            this._tableLayoutPanel.Controls.Add(this._accessRoleLabel, 0, 4);
            this._tableLayoutPanel.Controls.Add(this._passwordTextEditor, 1, 2);
            this._tableLayoutPanel.Controls.Add(this._realNameTextEditor, 1, 1);
            this._tableLayoutPanel.Controls.Add(this._passwordLabel, 0, 2);
            this._tableLayoutPanel.Controls.Add(this._confirmPasswordLabel, 0, 3);
            this._tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tableLayoutPanel.Location = new System.Drawing.Point(10, 10);
            this._tableLayoutPanel.Name = "_tableLayoutPanel";
            this._tableLayoutPanel.RowCount = 7;
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.Size = new System.Drawing.Size(320, 188);
            this._tableLayoutPanel.TabIndex = 0;
            // 
            // EditUser
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._tableLayoutPanel);
            this.Name = "EditUser";
            this.Padding = new System.Windows.Forms.Padding(10);
            this.Size = new System.Drawing.Size(340, 208);
            ((System.ComponentModel.ISupportInitialize)(this._changePasswordCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._deactiveUser)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._userIdTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._realNameTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._passwordTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._confirmPasswordTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_accessRole)).EndInit();
            this._tableLayoutPanel.ResumeLayout(false);
            this._tableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
