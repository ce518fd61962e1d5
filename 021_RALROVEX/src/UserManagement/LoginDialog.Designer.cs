namespace Jalvirio.Fdm.Common.SharedUserInterfaces.UserManagement
{
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using Infragistics.Win.Misc;
	using Infragistics.Win.UltraWinEditors;

	partial class LoginDialog
	{
		private UltraTextEditor m_loginName;
		private Label _userIdLabel;
		private UltraTextEditor m_password;
		private Label _passwordLabel;
		private UltraButton m_buttonCancel;
		private UltraButton m_buttonOk;
		private TableLayoutPanel _tableLayoutPanel;
		private UltraLabel _applicationName;
		private UltraLabel _applicationVersion;
		private UltraLabel _expirationWarning;
		private TableLayoutPanel _buttonTableLayoutPanel;
		private TableLayoutPanel _mainTableLayoutPanel;

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support
		/// </summary>
		[System.CodeDom.Compiler.GeneratedCode( "Visual Studio Designer", "2008" )]
		private void InitializeComponent()
		{
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			ComponentResourceManager resources = new ComponentResourceManager( typeof( LoginDialog ) );
			Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
			this.m_loginName = new UltraTextEditor();
			this._userIdLabel = new Label();
			this.m_password = new UltraTextEditor();
			this._passwordLabel = new Label();
			this.m_buttonCancel = new UltraButton();
			this.m_buttonOk = new UltraButton();
			this._tableLayoutPanel = new TableLayoutPanel();
			this._applicationName = new UltraLabel();
			this._applicationVersion = new UltraLabel();
			this._expirationWarning = new UltraLabel();
			this._buttonTableLayoutPanel = new TableLayoutPanel();
			this._mainTableLayoutPanel = new TableLayoutPanel();
			( ( ISupportInitialize )( this.m_loginName ) ).BeginInit();
			( ( ISupportInitialize )( this.m_password ) ).BeginInit();
			this._tableLayoutPanel.SuspendLayout();
			this._buttonTableLayoutPanel.SuspendLayout();
			this._mainTableLayoutPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_loginName
			// 
			this.m_loginName.Dock = DockStyle.Fill;
			this.m_loginName.Location = new Point( 62, 3 );
			this.m_loginName.MaxLength = 64;
			this.m_loginName.Name = "m_loginName";
			this.m_loginName.Size = new Size( 223, 21 );
			this.m_loginName.TabIndex = 1;
			// 
			// _userIdLabel
			// 
			this._userIdLabel.AutoSize = true;
			this._userIdLabel.Location = new Point( 0, 0 );
			this._userIdLabel.Margin = new Padding( 0, 0, 3, 0 );
			this._userIdLabel.Name = "_userIdLabel";
			this._userIdLabel.Padding = new Padding( 0, 5, 0, 0 );
			this._userIdLabel.Size = new Size( 46, 18 );
			this._userIdLabel.TabIndex = 0;
			this._userIdLabel.Text = "User &ID:";
			// 
			// m_password
			// 
			this.m_password.Dock = DockStyle.Fill;
			this.m_password.Location = new Point( 62, 28 );
			this.m_password.MaxLength = 30;
			this.m_password.Name = "m_password";
			this.m_password.PasswordChar = '*';
			this.m_password.Size = new Size( 223, 21 );
			this.m_password.TabIndex = 3;
			// 
			// _passwordLabel
			// 
			this._passwordLabel.AutoSize = true;
			this._passwordLabel.Location = new Point( 0, 25 );
			this._passwordLabel.Margin = new Padding( 0, 0, 3, 0 );
			this._passwordLabel.Name = "_passwordLabel";
			this._passwordLabel.Padding = new Padding( 0, 5, 0, 0 );
			this._passwordLabel.Size = new Size( 56, 18 );
			this._passwordLabel.TabIndex = 2;
			this._passwordLabel.Text = "&Password:";
			// 
			// m_buttonCancel
			// 
			this.m_buttonCancel.Anchor = ( ( AnchorStyles )( ( AnchorStyles.Bottom | AnchorStyles.Right ) ) );
			appearance1.Image = resources.GetObject( "appearance1.Image" );
			this.m_buttonCancel.Appearance = appearance1;
			this.m_buttonCancel.DialogResult = DialogResult.Cancel;
			this.m_buttonCancel.ImeMode = ImeMode.NoControl;
			this.m_buttonCancel.Location = new Point( 157, 3 );
			this.m_buttonCancel.Name = "m_buttonCancel";
			this.m_buttonCancel.Size = new Size( 85, 25 );
			this.m_buttonCancel.TabIndex = 1;
			this.m_buttonCancel.Text = "&Cancel";
			// 
			// m_buttonOk
			// 
			this.m_buttonOk.Anchor = ( ( AnchorStyles )( ( AnchorStyles.Bottom | AnchorStyles.Right ) ) );
			appearance2.Image = resources.GetObject( "appearance2.Image" );
			this.m_buttonOk.Appearance = appearance2;
			this.m_buttonOk.ImeMode = ImeMode.NoControl;
			this.m_buttonOk.Location = new Point( 66, 3 );
			this.m_buttonOk.Name = "m_buttonOk";
			this.m_buttonOk.Size = new Size( 85, 25 );
			this.m_buttonOk.TabIndex = 0;
			this.m_buttonOk.Text = "&OK";
			this.m_buttonOk.Click += new System.EventHandler( this.OnButtonOkClick );
			// 
			// _tableLayoutPanel
			// 
			this._tableLayoutPanel.AutoSize = true;
			this._tableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this._tableLayoutPanel.ColumnCount = 3;
			this._tableLayoutPanel.ColumnStyles.Add( new ColumnStyle() );
			this._tableLayoutPanel.ColumnStyles.Add( new ColumnStyle( SizeType.Percent, 100F ) );
			this._tableLayoutPanel.ColumnStyles.Add( new ColumnStyle( SizeType.Absolute, 20F ) );
			this._tableLayoutPanel.Controls.Add( this.m_loginName, 1, 0 );
			this._tableLayoutPanel.Controls.Add( this.m_password, 1, 1 );
			this._tableLayoutPanel.Controls.Add( this._passwordLabel, 0, 1 );
			this._tableLayoutPanel.Controls.Add( this._userIdLabel, 0, 0 );
			this._tableLayoutPanel.Dock = DockStyle.Fill;
			this._tableLayoutPanel.Location = new Point( 3, 83 );
			this._tableLayoutPanel.Name = "_tableLayoutPanel";
			this._tableLayoutPanel.RowCount = 2;
			this._tableLayoutPanel.RowStyles.Add( new RowStyle( SizeType.Absolute, 25F ) );
			this._tableLayoutPanel.RowStyles.Add( new RowStyle( SizeType.Absolute, 25F ) );
			this._tableLayoutPanel.RowStyles.Add( new RowStyle( SizeType.Absolute, 20F ) );
			this._tableLayoutPanel.RowStyles.Add( new RowStyle( SizeType.Absolute, 20F ) );
			this._tableLayoutPanel.RowStyles.Add( new RowStyle( SizeType.Absolute, 20F ) );
			this._tableLayoutPanel.Size = new Size( 308, 50 );
			this._tableLayoutPanel.TabIndex = 4;
			// 
			// _applicationName
			// 
			appearance3.ForeColor = Color.FromArgb( ( ( int )( ( ( byte )( 0 ) ) ) ), ( ( int )( ( ( byte )( 153 ) ) ) ), ( ( int )( ( ( byte )( 255 ) ) ) ) );
			this._applicationName.Appearance = appearance3;
			this._applicationName.AutoSize = true;
			this._applicationName.Font = new Font( "Microsoft Sans Serif", 12F, FontStyle.Bold, GraphicsUnit.Point, ( ( byte )( 0 ) ) );
			this._applicationName.Location = new Point( 3, 3 );
			this._applicationName.Name = "_applicationName";
			this._applicationName.Size = new Size( 156, 21 );
			this._applicationName.TabIndex = 0;
			this._applicationName.Text = "Field Data Manager";
			// 
			// _applicationVersion
			// 
			this._applicationVersion.AutoSize = true;
			this._applicationVersion.Location = new Point( 3, 30 );
			this._applicationVersion.Name = "_applicationVersion";
			this._applicationVersion.Size = new Size( 71, 14 );
			this._applicationVersion.TabIndex = 1;
			this._applicationVersion.Text = "Version 1.0.0";
			// 
			// _expirationWarning
			// 
			appearance4.ForeColor = Color.FromArgb( ( ( int )( ( ( byte )( 171 ) ) ) ), ( ( int )( ( ( byte )( 0 ) ) ) ), ( ( int )( ( ( byte )( 94 ) ) ) ) );
			this._expirationWarning.Appearance = appearance4;
			this._expirationWarning.AutoSize = true;
			this._expirationWarning.Dock = DockStyle.Fill;
			this._expirationWarning.Font = new Font( "Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ( ( byte )( 0 ) ) );
			this._expirationWarning.Location = new Point( 3, 50 );
			this._expirationWarning.MaximumSize = new Size( 328, 0 );
			this._expirationWarning.Name = "_expirationWarning";
			this._expirationWarning.Size = new Size( 308, 27 );
			this._expirationWarning.TabIndex = 2;
			this._expirationWarning.Text = "Grace period license - expires in less than 6 days. Please activate the software.";
			// 
			// _buttonTableLayoutPanel
			// 
			this._buttonTableLayoutPanel.AutoSize = true;
			this._buttonTableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this._buttonTableLayoutPanel.ColumnCount = 4;
			this._buttonTableLayoutPanel.ColumnStyles.Add( new ColumnStyle( SizeType.Percent, 50F ) );
			this._buttonTableLayoutPanel.ColumnStyles.Add( new ColumnStyle() );
			this._buttonTableLayoutPanel.ColumnStyles.Add( new ColumnStyle() );
			this._buttonTableLayoutPanel.ColumnStyles.Add( new ColumnStyle( SizeType.Percent, 50F ) );
			this._buttonTableLayoutPanel.Controls.Add( this.m_buttonOk, 1, 0 );
			this._buttonTableLayoutPanel.Controls.Add( this.m_buttonCancel, 2, 0 );
			this._buttonTableLayoutPanel.Dock = DockStyle.Fill;
			this._buttonTableLayoutPanel.Location = new Point( 3, 142 );
			this._buttonTableLayoutPanel.Margin = new Padding( 3, 6, 3, 3 );
			this._buttonTableLayoutPanel.Name = "_buttonTableLayoutPanel";
			this._buttonTableLayoutPanel.RowCount = 1;
			this._buttonTableLayoutPanel.RowStyles.Add( new RowStyle( SizeType.Percent, 100F ) );
			this._buttonTableLayoutPanel.Size = new Size( 308, 31 );
			this._buttonTableLayoutPanel.TabIndex = 3;
			// 
			// _mainTableLayoutPanel
			// 
			this._mainTableLayoutPanel.AutoSize = true;
			this._mainTableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this._mainTableLayoutPanel.ColumnCount = 1;
			this._mainTableLayoutPanel.ColumnStyles.Add( new ColumnStyle( SizeType.Percent, 100F ) );
			this._mainTableLayoutPanel.Controls.Add( this._buttonTableLayoutPanel, 0, 4 );
			this._mainTableLayoutPanel.Controls.Add( this._tableLayoutPanel, 0, 3 );
			this._mainTableLayoutPanel.Controls.Add( this._expirationWarning, 0, 2 );
			this._mainTableLayoutPanel.Controls.Add( this._applicationVersion, 0, 1 );
			this._mainTableLayoutPanel.Controls.Add( this._applicationName, 0, 0 );
			this._mainTableLayoutPanel.Dock = DockStyle.Fill;
			this._mainTableLayoutPanel.Location = new Point( 5, 5 );
			this._mainTableLayoutPanel.Name = "_mainTableLayoutPanel";
			this._mainTableLayoutPanel.RowCount = 5;
			this._mainTableLayoutPanel.RowStyles.Add( new RowStyle() );
			this._mainTableLayoutPanel.RowStyles.Add( new RowStyle() );
			this._mainTableLayoutPanel.RowStyles.Add( new RowStyle() );
			this._mainTableLayoutPanel.RowStyles.Add( new RowStyle() );
			this._mainTableLayoutPanel.RowStyles.Add( new RowStyle() );
			this._mainTableLayoutPanel.Size = new Size( 314, 172 );
			this._mainTableLayoutPanel.TabIndex = 0;
			// 
			// LoginDialog
			// 
			this.AcceptButton = this.m_buttonOk;
			this.AutoScaleDimensions = new SizeF( 6F, 13F );
			this.AutoScaleMode = AutoScaleMode.Font;
			this.AutoSize = true;
			this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.CancelButton = this.m_buttonCancel;
			this.ClientSize = new Size( 324, 182 );
			this.Controls.Add( this._mainTableLayoutPanel );
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LoginDialog";
			this.Padding = new Padding( 5 );
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Login";
			this.TopMost = true;
			this.FormClosing += new FormClosingEventHandler( this.OnLoginDialogFormClosing );
			this.Load += new System.EventHandler( this.OnLoginDialogLoad );
			( ( ISupportInitialize )( this.m_loginName ) ).EndInit();
			( ( ISupportInitialize )( this.m_password ) ).EndInit();
			this._tableLayoutPanel.ResumeLayout( false );
			this._tableLayoutPanel.PerformLayout();
			this._buttonTableLayoutPanel.ResumeLayout( false );
			this._mainTableLayoutPanel.ResumeLayout( false );
			this._mainTableLayoutPanel.PerformLayout();
			this.ResumeLayout( false );
			this.PerformLayout();
		}

		#endregion
	}
}
