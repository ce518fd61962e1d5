namespace Jalvirio.Fdm.Common.Interfaces.OptionService
{
	/// <summary>
	/// PDF page sizes.
	/// </summary>
	public enum PdfPageSize
	{
		/// <summary>
		/// A4.
		/// </summary>
		A4 = 0x01,

		/// <summary>
		/// Letter.
		/// </summary>
		Letter = 0x02
	}


	/// <summary>
	/// See #18680.
	/// </summary>
	public enum TemplateUpdateBehavior
	{
		NoUpdate = CreateNewTemplate,

		/// <summary>
		/// See #18680.
		/// </summary>
		CreateNewTemplate = 0,

		/// <summary>
		/// See #18680.
		/// </summary>
		UpdateTemplate,
		RedirectToNewTemplate = CreateNewTemplate
	}
}
