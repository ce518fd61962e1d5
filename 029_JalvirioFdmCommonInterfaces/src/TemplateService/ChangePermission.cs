namespace Jalvirio.Fdm.Common.Interfaces.TemplateService
{
	/// <summary>
	/// Provides a list of possible results of permission checks.
	/// </summary>
	public enum ChangePermission
	{
		/// <summary>
		/// Change is allowed, corresponding methods are probably gonna return true.
		/// </summary>
		Yes,
		/// <summary>
		/// Change is not allowed due to missing support of some technologies.
		/// </summary>
		NotSupported,
		/// <summary>
		/// Change is not allowed to avoid naming conflicts with nodes that are already present here.
		/// </summary>
		AlreadyPresent,
		Allowed,
		AllowedWithConfirmOverride,
		Denied,
		ExistsWithSameName,
		NotAllowed,
		Permitted
	}
}
