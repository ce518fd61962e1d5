/*
 * Collects a user id and password, hands them to an injected validation logic object, and sets
 * DialogResult to OK only when that logic answers Allowed. On load it fills its labels from
 * resource strings and licensing data taken from the access control service. The validation logic
 * also decides whether the form may close; if it refuses, the close is cancelled and the owner
 * form is asked to close instead. Ctrl+Shift+S writes a support file using the database service
 * reached through the access control service.
 */
namespace Jalvirio.Fdm.Common.SharedUserInterfaces.UserManagement
{
	using System;
	using System.Windows.Forms;
	using System.ComponentModel;
	using Infragistics.Win.UltraWinEditors;
	using Infragistics.Win.Misc;
	using EH.Fdm.Common.Branding.Properties;
	using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
	using SharedUserInterface = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources;
	using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
	using Jalvirio.Fdm.Common.SharedUserInterfaces.SupportFile;
	using Resources = EH.Fdm.Common.Branding.Properties.Resources;
	using System.Globalization;

	public partial class LoginDialog : Form
	{
		#region Fields (4)

		private readonly IAccessControlService _accessControlService;
		/// <summary>
		/// Set only while Owner.Close() runs from the closing handler, so that a nested FormClosing
		/// on this form returns at once instead of asking the validation logic again.
		/// </summary>
		private bool _closeInProgress;
		private readonly ILoginDialogValidationLogic _loginValidationLogic;
		private IContainer components;

		#endregion Fields

		#region Constructors (1)

		public LoginDialog( ILoginDialogValidationLogic loginDialogValidation, IAccessControlService accessControlService )
		{
			if ( loginDialogValidation == null )
			{
				throw new ArgumentNullException( "loginDialogValidation" );
			}

			if ( accessControlService == null )
			{
				throw new ArgumentNullException( "accessControlService" );
			}

			_loginValidationLogic = loginDialogValidation;
			_accessControlService = accessControlService;

			InitializeComponent();

			// Set after InitializeComponent because m_password is created there, so the field
			// cannot take more characters than the service allows.
			m_password.MaxLength = accessControlService.MaxPasswordLength;
		}

		#endregion Constructors

		#region Methods (5)

		// Protected Methods (1)


		/// <summary>
		/// Process the ctrl-shift-s key combination that requests support 
		/// file creation
		/// </summary>
		protected override bool ProcessCmdKey( ref Message msg, Keys keyData )
		{
			if ( keyData == ( Keys.S | Keys.Shift | Keys.Control ) )
			{
				// The cast requires the access control service to also implement
				// IDatabaseServiceProvider, otherwise an InvalidCastException is thrown here.
				IDatabaseService dbService =
					( ( IDatabaseServiceProvider )_accessControlService ).DatabaseService;

				SupportFileCreator supportFileCreator = new SupportFileCreator( this, dbService );							

				supportFileCreator.WriteSupportFile();
				// Returning true marks the chord as handled, so it is not passed on to the focused
				// control or the base handling.
				return true;
			}

			return base.ProcessCmdKey( ref msg, keyData );
		}

		// Private Methods (3) 

		/// <summary>
		/// Initialize the displayed texts
		/// </summary>    
		private void OnLoginDialogLoad( object sender, EventArgs e )
		{
			ILicensing licensingService = _accessControlService.SimpleLicensing;


			Text = _loginValidationLogic.Title;
			_applicationName.Text = Resources.AboutApplicationName;
			_applicationVersion.Text = string.Format(CultureInfo.InvariantCulture, SharedUserInterface.LoginVersion, 
				licensingService.GetProperty( LicenseProperty.ApplicationVersion ) );

			switch ( licensingService.CurrentLicense )
			{
				// Only these four license states show the expiration message; every other state
				// clears the label.
				case LicenseType.GracePeriod:
				case LicenseType.ExpiryWarning30Days:
				case LicenseType.ExpiryWarning90Days:
				case LicenseType.ExpiryWarning60Days:
					_expirationWarning.Text = 
						licensingService.GetProperty( LicenseProperty.ExpirationMessage );
					break;
				default:

					_expirationWarning.Text = string.Empty;
					break;
			}

			_userIdLabel.Text = SharedUserInterface.LoginUserId;
			_passwordLabel.Text = SharedUserInterface.LoginPassword;
			m_buttonOk.Text = SharedUserInterface.Str_Ok;
			m_buttonCancel.Text = SharedUserInterface.Str_Cancel;

			// Focus starts on the user id field.
			ActiveControl = m_loginName;
		}


		/// <summary>
		/// Validate the entered login and close the dialog if it was accepted
		/// </summary>    
		private void OnButtonOkClick( object sender, EventArgs e )
		{
			// Both fields are trimmed, so leading or trailing spaces in a password are dropped
			// before validation.
			var loginData = new LoginData( m_loginName.Text.Trim(), m_password.Text.Trim() );

			// The form stays hidden while Login runs, and becomes visible again for every result
			// except Allowed.
			Visible = false;
			LoginValidationLogicResult result = _loginValidationLogic.Login( this, loginData );

			switch ( result )
			{
				case LoginValidationLogicResult.Allowed:
					DialogResult = DialogResult.OK;
					break;
				// The form reappears with the password emptied and the user id kept; the default
				// branch keeps both fields.
				case LoginValidationLogicResult.NotAllowedClearPassword:
					Visible = true;

					m_password.Clear();

					break;
				default:
					Visible = true;
					break;
			}
		}


		/// <summary>
		/// Make sure the business logic layer is okay with closing
		/// </summary>
		private void OnLoginDialogFormClosing( object sender, FormClosingEventArgs e )
		{
			if ( _closeInProgress )
			{
				return;
			}

			if ( !_loginValidationLogic.CanClose() )
			{
				// Cancelling keeps this form open while the owner is closed, and the owner's own
				// closing runs its checks.
				e.Cancel = true;
				
				// we want to close the main parent form as well... it will check as well
				_closeInProgress = true;

				if ( Owner != null )
				{
					Owner.Close();
				}

				// Cleared so that a later close attempt is checked by the validation logic again.
				_closeInProgress = false;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			// components is only disposed when disposing is true and it is not null, and the base
			// form is disposed in every case.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion Methods
	}
}
