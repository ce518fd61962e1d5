namespace Jalvirio.Fdm.Common.SharedUserInterfaces
{
	/// <summary>
	/// Determines the type of settings saved for a particular printer.
	/// </summary>
	public enum FdaPrinterSettingsType
	{
		/// <summary>
		/// Settings saved for the Printer.
		/// </summary>
		Printing = 0,

		/// <summary>
		/// Settings saved for the PdfExport.
		/// </summary>
		PdfExport = 1
	}
}
