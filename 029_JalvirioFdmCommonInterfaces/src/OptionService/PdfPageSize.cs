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


	public enum TemplateUpdateBehavior
	{
		NoUpdate = CreateNewTemplate,

		CreateNewTemplate = 0,

		UpdateTemplate,
		RedirectToNewTemplate = CreateNewTemplate
	}
}
