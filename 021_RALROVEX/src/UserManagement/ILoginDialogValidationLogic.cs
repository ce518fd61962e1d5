#region Using Directives

using System.Windows.Forms;

using Jalvirio.Fdm.Common.Interfaces.AccessControlService;

#endregion Using Directives

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.UserManagement
{
	/// <summary>
	/// Validation logic used by the login dialog.
	/// </summary>
	public interface ILoginDialogValidationLogic
	{
		/// <summary>
		/// Gets the dialog title.
		/// </summary>
		string Title { get; }

		/// <summary>
		/// Validates a login.
		/// </summary>
		/// <param name="owner">The owner window.</param>
		/// <param name="loginData">The login data.</param>
		/// <returns>The result of the validation.</returns>
		LoginValidationLogicResult Login(IWin32Window owner, LoginData loginData);

		/// <summary>
		/// Gets whether the dialog may be closed.
		/// </summary>
		/// <returns><c>True</c> if the dialog may be closed; otherwise, <c>False</c>.</returns>
		bool CanClose();
	}
}
