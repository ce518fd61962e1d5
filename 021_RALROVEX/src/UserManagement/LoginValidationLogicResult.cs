namespace Jalvirio.Fdm.Common.SharedUserInterfaces.UserManagement
{
	/// <summary>
	/// The result of a login validation.
	/// </summary>
	public enum LoginValidationLogicResult
	{
		Allowed = 0,

		NotAllowed = 1,

		NotAllowedClearPassword = 2
	}
}
