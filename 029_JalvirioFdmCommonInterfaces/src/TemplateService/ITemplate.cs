namespace Jalvirio.Fdm.Common.Interfaces.TemplateService
{
	using System;
	using System.Drawing;

	using Jalvirio.Fdm.Common.Interfaces.PrintService;

	public interface ITemplate : ICloneable
	{
		long Id { get; set; }
		string Name { get; set; }

		string Serialize();
		void Deserialize(string template);

		IPrinterSettings PrinterSetting { get; set; }
		IPrinterSettings PdfSetting { get; set; }
		bool PrintCustomLogo { get; set; }
		Image CustomLogo { get; set; }
		Font CustomFont { get; set; }
		/// <summary>
		/// Contains whether or not the QA data is included in the print service
		/// </summary>
		bool? PrintQualityAssuranceFields { get; set; }
	}
}
