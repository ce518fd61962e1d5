/*
 * Declares the contract for the application's user options: UI culture, histories of recently used
 * import, export and settings locations, main window placement, CSV and Excel export switches,
 * printer and PDF settings, email delivery settings, the data server endpoint and export row
 * limits. IOptionService gathers these and adds Reload and Save to load and persist them. The CSV
 * and Excel option groups are only readable from the service, so callers change their members in
 * place rather than swapping the objects.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.PrintService;
using System.Xml.Serialization;
namespace Jalvirio.Fdm.Common.Interfaces.OptionService
{ 
    /// <summary>
    /// XmlEnum fixes the text XmlSerializer writes for each member, so renaming a member keeps the
    /// stored XML readable, while changing a Name string does not.
    /// </summary>
    public enum EmailAuthentication
    {
        [XmlEnum(Name = "Automatic")]
        Automatic,
        [XmlEnum(Name = "None")]
        None,
        [XmlEnum(Name = "Plain")]
        Plain,
        [XmlEnum(Name = "Login")]
        Login,
    }


	/// <summary>
	/// Same switches as IExcelExportOptions plus ColumnSeparator, the only member the Excel group
	/// lacks.
	/// </summary>
	public interface ICsvExportOptions
	{
		bool GenerateHeader { get; set; }

		bool ValuesInInvertedCommas { get; set; }

		bool TextInInvertedCommas { get; set; }

		bool ExportStatusInformation { get; set; }

		bool ExportLimitInformation { get; set; }

		bool DateTimeToDifferentColumns { get; set; }

		ColumnSeparatorTypes ColumnSeparator { get; set; }

		DecimalCharacterTypes DecimalCharacter { get; set; }

		TimeFormatTypes TimeFormat { get; set; }
	}
	
	
	
	/// <summary>
	/// IEquatable makes implementers define Equals(IEmailOptions) for comparing two email option
	/// sets.
	/// </summary>
	public interface IEmailOptions : IEquatable<IEmailOptions>
	{
		bool IsEnabled { get; set; }

		/// <summary>
		/// Getter only: recipients are added or removed on the returned list itself.
		/// </summary>
		List<string> Receivers { get; }

		string Sender { get; set; }

		string SmtpServer { get; set; }

		/// <summary>
		/// UInt16 limits the value to 0–65535, the TCP port range; DataServerPort uses the same
		/// type.
		/// </summary>
		UInt16 Port { get; set; }

        EmailAuthentication Authentication { get; set; }

		string AuthenticationUserName { get; set; }

		string AuthenticationPassword { get; set; }
	}
	
	
	
	public interface IExcelExportOptions
	{
		bool GenerateHeader { get; set; }

		bool ValuesInInvertedCommas { get; set; }

		bool TextInInvertedCommas { get; set; }

		bool ExportStatusInformation { get; set; }

		bool ExportLimitInformation { get; set; }

		bool DateTimeToDifferentColumns { get; set; }

		TimeFormatTypes TimeFormat { get; set; }

		DecimalCharacterTypes DecimalCharacter { get; set; }
	}
	
	
	
	public interface IOptionService : IServiceBase
	{
		CultureInfo Culture { get; set; }

		StringCollection ReadOffLineFileHistory { get; }

		StringCollection ImportFileHistory { get; }

		StringCollection ExportBinaryFileHistory { get; }

		StringCollection ExportExcelFileHistory { get; }

		StringCollection ExportCsvFileHistory { get; }

		StringCollection ExportSettingsFileHistory { get; }

		void AddToReadOffLineFileHistory(string directory);

		void AddToBinaryExportFileHistory(string directory);

		void AddToExcelExportFileHistory(string directory);

		void AddToCsvExportFileHistory(string directory);

		void AddToImportFileHistory(string directory);

		/// <summary>
		/// Unlike the other history adders, which take a directory, this one takes a file name.
		/// </summary>
		void AddToSettingsFileHistory(string fileName);

		FormWindowState MainWindowState { get; set; }

		Point MainWindowLocation { get; set; }

		Size MainWindowSize { get; set; }

		ICsvExportOptions CsvExportOptions { get; }

		IExcelExportOptions ExcelExportOptions { get; }
		
		
		void AddToRecentUsedTemplates(Int64 templateId, string menuEntry);
		
		void RemoveFromRecentUsedTemplates(Int64 templateId);

		IList<ITemplateReference> RecentUsedTemplates { get; }

		IPrinterSettings PrinterSetting { get; set; }

		IPrinterSettings PdfExportSettings { get; set; }

		bool PrintCustomLogo { get; set; }

		Boolean StandardReadout { get; set; }

		Boolean ShowFirmwareWarning { get; set; }

		Image CustomLogo { get; set; }

		Font CustomFont { get; set; }

		string PdfExportDirectory { get; set; }

		bool PrintQualityAssuranceFields { get; set; }

		bool ShowEssentialLicenseInfo { get; set; }
		
		
		
		/// <summary>
		/// Reload and Save are the only members that load or persist; setters alone are not
		/// declared to store anything.
		/// </summary>
		void Reload();
		
		void Save();
		
		
		
		string DataServerHostName { get; set; }
		
		UInt16 DataServerPort { get; set; }
		
		
		
		int ExcelExportMaxRows { get; set; }
		
		int CsvExportMaxRows { get; set; }


		/// <summary>
		/// Gets or sets PDF page size
		/// </summary>
		PdfPageSize PdfPageSize { get; set; }


		bool EnableCustomDeviceExport { get; set; }

		/// <summary>
		/// Validates if the passed settings are ok
		/// </summary>
		/// <param name="optionFile">settings file</param>
		bool ValidateFile(Stream optionFile);

		/// <summary>
		/// NoUpdate and RedirectToNewTemplate both equal CreateNewTemplate (0), so a value read
		/// back cannot tell these three apart.
		/// </summary>
		TemplateUpdateBehavior AutomaticJobTemplateUpdate { get; set; }

		/// <summary>
		/// FDA 21 CFR Part 11.
		/// </summary>
		bool AllowMultipleFdmInstances { get; set; }
	}
}
