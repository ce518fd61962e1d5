namespace Jalvirio.Fdm.Plugin.UserAdministration
{
    partial class UserAdministration
    {
        private System.ComponentModel.IContainer components;
        private SelectUsers _userGrid;
        private Jalvirio.Fdm.Common.SharedUserInterfaces.PlantView.PlantViewWithCheckbox m_plantView;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Label _selectedUserLabel;
        private System.Windows.Forms.Label _userNameLabel;
        private System.Windows.Forms.ToolStripButton _addUserButton;
        private System.Windows.Forms.ToolStripButton _editUserButton;
        private System.Windows.Forms.ToolStripButton _deleteUserButton;
        private System.Windows.Forms.ToolStrip m_toolBar;
        private System.Windows.Forms.Panel m_headerPanel;
        private Infragistics.Win.UltraWinEditors.UltraPictureBox m_headerImage;
        private Infragistics.Win.Misc.UltraLabel m_headerText;
        private System.Windows.Forms.ToolStripButton m_helpButton;
        private Infragistics.Win.Misc.UltraButton m_closeButton;
        private Infragistics.Win.Misc.UltraButton _saveButton;
        private Infragistics.Win.Misc.UltraButton m_buttonCancel;
        private Infragistics.Win.Misc.UltraButton m_buttonClose;
        private Infragistics.Win.Misc.UltraButton m_buttonOk;
        private Infragistics.Win.Misc.UltraButton m_button;
        private System.Windows.Forms.ToolStripButton _saveUserRightsButton;
        private Infragistics.Win.UltraWinEditors.UltraPictureBox ultraPictureBox1;
        private System.Windows.Forms.ToolStripButton m_settingsButton;
        private System.Windows.Forms.FlowLayoutPanel _flowLayoutPanel;
        private System.Windows.Forms.ToolStripButton _synchronizeUsersButton;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserAdministration));
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this._userGrid = new SelectUsers();
            this.m_plantView = new Jalvirio.Fdm.Common.SharedUserInterfaces.PlantView.PlantViewWithCheckbox();
            this._selectedUserLabel = new System.Windows.Forms.Label();
            this._userNameLabel = new System.Windows.Forms.Label();
            this.m_toolBar = new System.Windows.Forms.ToolStrip();
            this._addUserButton = new System.Windows.Forms.ToolStripButton();
            this._editUserButton = new System.Windows.Forms.ToolStripButton();
            this._deleteUserButton = new System.Windows.Forms.ToolStripButton();
            this._saveUserRightsButton = new System.Windows.Forms.ToolStripButton();
            this.m_settingsButton = new System.Windows.Forms.ToolStripButton();
            this._synchronizeUsersButton = new System.Windows.Forms.ToolStripButton();
            this.m_helpButton = new System.Windows.Forms.ToolStripButton();
            this.m_headerPanel = new System.Windows.Forms.Panel();
            this.ultraPictureBox1 = new Infragistics.Win.UltraWinEditors.UltraPictureBox();
            this.m_headerImage = new Infragistics.Win.UltraWinEditors.UltraPictureBox();
            this.m_headerText = new Infragistics.Win.Misc.UltraLabel();
            this.m_closeButton = new Infragistics.Win.Misc.UltraButton();
            this._saveButton = new Infragistics.Win.Misc.UltraButton();
            this.m_buttonCancel = new Infragistics.Win.Misc.UltraButton();
            this.m_buttonClose = new Infragistics.Win.Misc.UltraButton();
            this.m_buttonOk = new Infragistics.Win.Misc.UltraButton();
            this.m_button = new Infragistics.Win.Misc.UltraButton();
            this._flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.m_toolBar.SuspendLayout();
            this.m_headerPanel.SuspendLayout();
            this._flowLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainer1.Location = new System.Drawing.Point(3, 75);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.Controls.Add(this._userGrid);
            this.splitContainer1.Panel2.Controls.Add(this.m_plantView);
            this.splitContainer1.Size = new System.Drawing.Size(581, 244);
            this.splitContainer1.SplitterDistance = 300;
            this.splitContainer1.TabIndex = 2;
            // 
            // _userGrid
            // 
            this._userGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._userGrid.Location = new System.Drawing.Point(0, 0);
            this._userGrid.Name = "_userGrid";
            this._userGrid.Size = new System.Drawing.Size(300, 244);
            this._userGrid.TabIndex = 0;
            this._userGrid.SelectionDoubleClicked += new System.EventHandler<UserEventArgs>(this.UserGridOnSelectionDoubleClicked);
            this._userGrid.SelectionChanged += new System.EventHandler<UserEventArgs>(this.UserGridOnSelectionChanged);
            this._userGrid.SelectionChanging += new System.EventHandler<System.EventArgs>(this.UserGridOnSelectionChanging);
            this._userGrid.UserChanged += new System.EventHandler<CancelableUserEventArgs>(this.UserGridOnUserChanged);
            this._userGrid.DeleteRequested += new System.EventHandler<System.EventArgs>(this.UserGridOnDeleteRequested);
            // 
            // m_plantView
            // 
            this.m_plantView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_plantView.Location = new System.Drawing.Point(0, 0);
            this.m_plantView.Name = "m_plantView";
            this.m_plantView.Size = new System.Drawing.Size(277, 244);
            this.m_plantView.TabIndex = 1;
            this.m_plantView.SelectionModified += new System.EventHandler<System.EventArgs>(this.PlantViewOnSelectionModified);
            // 
            // _selectedUserLabel
            // 
            this._selectedUserLabel.AutoSize = true;
            this._selectedUserLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this._selectedUserLabel.Location = new System.Drawing.Point(3, 6);
            this._selectedUserLabel.Name = "_selectedUserLabel";
            this._selectedUserLabel.Size = new System.Drawing.Size(77, 13);
            this._selectedUserLabel.TabIndex = 9;
            this._selectedUserLabel.Text = "Selected User:";
            // 
            // _userNameLabel
            // 
            this._userNameLabel.AutoSize = true;
            this._userNameLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this._userNameLabel.Location = new System.Drawing.Point(86, 6);
            this._userNameLabel.Name = "_userNameLabel";
            this._userNameLabel.Size = new System.Drawing.Size(0, 13);
            this._userNameLabel.TabIndex = 10;
            // 
            // m_toolBar
            // 
            this.m_toolBar.BackColor = System.Drawing.Color.White;
            this.m_toolBar.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.m_toolBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._addUserButton,
            this._editUserButton,
            this._deleteUserButton,
            this._saveUserRightsButton,
            this.m_settingsButton,
            this._synchronizeUsersButton,
            this.m_helpButton});
            this.m_toolBar.Location = new System.Drawing.Point(0, 0);
            this.m_toolBar.Name = "m_toolBar";
            this.m_toolBar.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.m_toolBar.Size = new System.Drawing.Size(587, 25);
            this.m_toolBar.TabIndex = 11;
            this.m_toolBar.TabStop = true;
            this.m_toolBar.Text = "toolStrip1";
            // 
            // _addUserButton
            // 
            this._addUserButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._addUserButton.Image = Jalvirio.Fdm.Plugin.UserAdministration.Properties.Resources.addUser;
            this._addUserButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._addUserButton.Name = "_addUserButton";
            this._addUserButton.Size = new System.Drawing.Size(23, 22);
            this._addUserButton.Text = "toolStripButton1";
            this._addUserButton.ToolTipText = "Add User";
            this._addUserButton.Click += new System.EventHandler(this.AddUserButtonOnClick);
            // 
            // _editUserButton
            // 
            this._editUserButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._editUserButton.Image = Jalvirio.Fdm.Plugin.UserAdministration.Properties.Resources.editUser;
            this._editUserButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._editUserButton.Name = "_editUserButton";
            this._editUserButton.Size = new System.Drawing.Size(23, 22);
            this._editUserButton.Text = "toolStripButton1";
            this._editUserButton.ToolTipText = "Edit User";
            this._editUserButton.Click += new System.EventHandler(this.EditUserButtonOnClick);
            // 
            // _deleteUserButton
            // 
            this._deleteUserButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._deleteUserButton.Image = Jalvirio.Fdm.Plugin.UserAdministration.Properties.Resources.deleteUser;
            this._deleteUserButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._deleteUserButton.Name = "_deleteUserButton";
            this._deleteUserButton.Size = new System.Drawing.Size(23, 22);
            this._deleteUserButton.Text = "toolStripButton1";
            this._deleteUserButton.ToolTipText = "Delete User";
            this._deleteUserButton.Click += new System.EventHandler(this.DeleteUserButtonOnClick);
            // 
            // _saveUserRightsButton
            // 
            this._saveUserRightsButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._saveUserRightsButton.Image = ((System.Drawing.Image)(resources.GetObject("_saveUserRightsButton.Image")));
            this._saveUserRightsButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._saveUserRightsButton.Name = "_saveUserRightsButton";
            this._saveUserRightsButton.Size = new System.Drawing.Size(23, 22);
            this._saveUserRightsButton.Text = "toolStripButton1";
            this._saveUserRightsButton.ToolTipText = "Save Plant View";
            this._saveUserRightsButton.Click += new System.EventHandler(this.SaveUserRightsButtonOnClick);
            // 
            // m_settingsButton
            // 
            this.m_settingsButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_settingsButton.Image = Jalvirio.Fdm.Plugin.UserAdministration.Properties.Resources.settings;
            this.m_settingsButton.Name = "m_settingsButton";
            this.m_settingsButton.Size = new System.Drawing.Size(23, 22);
            this.m_settingsButton.ToolTipText = "Administration Settings";
            this.m_settingsButton.Click += new System.EventHandler(this.SettingsButtonOnClick);
            // 
            // _synchronizeUsersButton
            // 
            this._synchronizeUsersButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._synchronizeUsersButton.Image = Jalvirio.Fdm.Plugin.UserAdministration.Properties.Resources.refreshUsers;
            this._synchronizeUsersButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._synchronizeUsersButton.Name = "_synchronizeUsersButton";
            this._synchronizeUsersButton.Size = new System.Drawing.Size(23, 22);
            this._synchronizeUsersButton.Click += new System.EventHandler(this.SynchronizeUsersButtonOnClick);
            // 
            // m_helpButton
            // 
            this.m_helpButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_helpButton.Image = Jalvirio.Fdm.Plugin.UserAdministration.Properties.Resources.help;
            this.m_helpButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_helpButton.Name = "m_helpButton";
            this.m_helpButton.Size = new System.Drawing.Size(23, 22);
            this.m_helpButton.Text = "toolStripButton1";
            this.m_helpButton.ToolTipText = "Help";
            this.m_helpButton.Click += new System.EventHandler(this.HelpButtonOnClick);
            // 
            // m_headerPanel
            // 
            this.m_headerPanel.BackColor = System.Drawing.SystemColors.Window;
            this.m_headerPanel.Controls.Add(this.ultraPictureBox1);
            this.m_headerPanel.Controls.Add(this.m_headerImage);
            this.m_headerPanel.Controls.Add(this.m_headerText);
            this.m_headerPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_headerPanel.Location = new System.Drawing.Point(0, 25);
            this.m_headerPanel.Name = "m_headerPanel";
            this.m_headerPanel.Size = new System.Drawing.Size(587, 44);
            this.m_headerPanel.TabIndex = 13;
            // 
            // ultraPictureBox1
            // 
            this.ultraPictureBox1.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.ultraPictureBox1.BorderShadowColor = System.Drawing.Color.Empty;
            this.ultraPictureBox1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ultraPictureBox1.Location = new System.Drawing.Point(399, 6);
            this.ultraPictureBox1.Name = "ultraPictureBox1";
            this.ultraPictureBox1.Size = new System.Drawing.Size(185, 31);
            this.ultraPictureBox1.TabIndex = 16;
            // 
            // m_headerImage
            // 
            this.m_headerImage.BorderShadowColor = System.Drawing.Color.Empty;
            this.m_headerImage.Image = resources.GetObject("m_headerImage.Image");
            this.m_headerImage.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_headerImage.Location = new System.Drawing.Point(16, 7);
            this.m_headerImage.Name = "m_headerImage";
            this.m_headerImage.Size = new System.Drawing.Size(32, 32);
            this.m_headerImage.TabIndex = 0;
            // 
            // m_headerText
            // 
            this.m_headerText.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_headerText.Location = new System.Drawing.Point(57, 14);
            this.m_headerText.Name = "m_headerText";
            this.m_headerText.Size = new System.Drawing.Size(113, 17);
            this.m_headerText.TabIndex = 1;
            this.m_headerText.Text = "User administration";
            // 
            // m_closeButton
            // 
            this.m_closeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            appearance4.Image = resources.GetObject("appearance4.Image");
            this.m_closeButton.Appearance = appearance4;
            this.m_closeButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_closeButton.Location = new System.Drawing.Point(474, 334);
            this.m_closeButton.Name = "m_closeButton";
            this.m_closeButton.Size = new System.Drawing.Size(105, 25);
            this.m_closeButton.TabIndex = 15;
            this.m_closeButton.Text = "Close";
            this.m_closeButton.Click += new System.EventHandler(this.CloseButtonClick);
            // 
            // _saveButton
            // 
            this._saveButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            appearance6.Image = resources.GetObject("appearance6.Image");
            this._saveButton.Appearance = appearance6;
            this._saveButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this._saveButton.Location = new System.Drawing.Point(363, 334);
            this._saveButton.Name = "_saveButton";
            this._saveButton.Size = new System.Drawing.Size(105, 25);
            this._saveButton.TabIndex = 14;
            this._saveButton.Text = "Save";
            this._saveButton.Click += new System.EventHandler(this.SaveUserRightsButtonOnClick);
            // 
            // m_buttonCancel
            // 
            this.m_buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            appearance3.Image = resources.GetObject("appearance3.Image");
            this.m_buttonCancel.Appearance = appearance3;
            this.m_buttonCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_buttonCancel.Location = new System.Drawing.Point(474, 334);
            this.m_buttonCancel.Name = "m_buttonCancel";
            this.m_buttonCancel.Size = new System.Drawing.Size(105, 25);
            this.m_buttonCancel.TabIndex = 15;
            this.m_buttonCancel.Text = "Cancel";
            // 
            // m_buttonClose
            // 
            this.m_buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            appearance1.Image = resources.GetObject("appearance1.Image");
            this.m_buttonClose.Appearance = appearance1;
            this.m_buttonClose.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_buttonClose.Location = new System.Drawing.Point(474, 334);
            this.m_buttonClose.Name = "m_buttonClose";
            this.m_buttonClose.Size = new System.Drawing.Size(105, 25);
            this.m_buttonClose.TabIndex = 15;
            this.m_buttonClose.Text = "Cancel";
            // 
            // m_buttonOk
            // 
            this.m_buttonOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            appearance2.Image = resources.GetObject("appearance2.Image");
            this.m_buttonOk.Appearance = appearance2;
            this.m_buttonOk.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_buttonOk.Location = new System.Drawing.Point(363, 334);
            this.m_buttonOk.Name = "m_buttonOk";
            this.m_buttonOk.Size = new System.Drawing.Size(105, 25);
            this.m_buttonOk.TabIndex = 14;
            this.m_buttonOk.Text = "Save";
            this.m_buttonOk.Click += new System.EventHandler(this.SaveUserRightsButtonOnClick);
            // 
            // m_button
            // 
            this.m_button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            appearance5.Image = resources.GetObject("appearance5.Image");
            this.m_button.Appearance = appearance5;
            this.m_button.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_button.Location = new System.Drawing.Point(363, 334);
            this.m_button.Name = "m_button";
            this.m_button.Size = new System.Drawing.Size(105, 25);
            this.m_button.TabIndex = 14;
            this.m_button.Text = "Save";
            this.m_button.Click += new System.EventHandler(this.SaveUserRightsButtonOnClick);
            // 
            // _flowLayoutPanel
            // 
            this._flowLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._flowLayoutPanel.Controls.Add(this._selectedUserLabel);
            this._flowLayoutPanel.Controls.Add(this._userNameLabel);
            this._flowLayoutPanel.Location = new System.Drawing.Point(16, 334);
            this._flowLayoutPanel.Name = "_flowLayoutPanel";
            this._flowLayoutPanel.Padding = new System.Windows.Forms.Padding(0, 6, 0, 0);
            this._flowLayoutPanel.Size = new System.Drawing.Size(308, 25);
            this._flowLayoutPanel.TabIndex = 16;
            this._flowLayoutPanel.WrapContents = false;
            // 
            // UserAdministration
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this._flowLayoutPanel);
            this.Controls.Add(this.m_closeButton);
            this.Controls.Add(this._saveButton);
            this.Controls.Add(this.m_headerPanel);
            this.Controls.Add(this.m_toolBar);
            this.Controls.Add(this.splitContainer1);
            this.Name = "UserAdministration";
            this.Size = new System.Drawing.Size(587, 367);
            this.Load += new System.EventHandler(this.UserAdministrationOnLoad);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.OnHelpRequested);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.m_toolBar.ResumeLayout(false);
            this.m_toolBar.PerformLayout();
            this.m_headerPanel.ResumeLayout(false);
            this._flowLayoutPanel.ResumeLayout(false);
            this._flowLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
