using System;
using System.Collections.Generic;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
namespace Jalvirio.Fdm.Common.Interfaces.PrintService
{ 
    public enum ExportSelfCalibrationErrorInfo
    {
        CannotFindDirectory,
        CannotCreateDirectory,
        CannotOverwriteExistingFile,
        CannotWriteFile,
        CanceledByUser,
        CannotCreateOrStorePdfFile,
        ErrorCannotDeleteExistingFile,
        PdfExportPathDoesNotExist,
        UnusedPdfExportPathDoesNotExist
    }

	/// <summary>
	/// Interface representing the print service.
	/// </summary>
	public interface IPrintService
	{
		event EventHandler<PrintServiceEventArgs> ActionFailed;

		/// <summary>
		/// Event that is raised whenever progress is reported during data export.
		/// </summary>
		event EventHandler<ProgressEventArgs> Progress;

		IMessageService MessageService { get; set; }

		/// <summary>
		/// Print a visualization template.
		/// </summary>
		void Print(IVisualizationTemplate visualizationTemplate, DateTime beginTimestamp, DateTime endTimestamp, OutputSettings outputSettings);
      
		/// <summary>
		/// Print a visualization template.
		/// </summary>
		void Print(IVisualizationTemplate visualizationTemplate, IList<IPeriod> timeslots, OutputSettings outputSettings);
		
		
		
		void PrintToPdf(IEnumerable<IVisualizationTemplate> visualizationTemplates, IEnumerable<IPeriod> timeslots, string fullFileName, OutputSettings outputSettings);

		void PrintToPdf(ILiveViewTemplate visualizationTemplate, string  fullFileName, OutputSettings outputSettings);

		/// <summary>
		/// Print the audit trail with the uiven printer settings.
		/// </summary>
		/// <param name="auditTrailEventFilter">The selected filter for audit trail events</param>
		/// <param name="printerSettings">The printer settings.</param>
		/// <param name="showPrintDialogs">True = show page setup dialog.</param>
		void PrintAuditTrail(IAuditTrailEventFilter auditTrailEventFilter, IPrinterSettings printerSettings, bool showPrintDialogs);

		/// <summary>
		/// Generate an audit trail and export it to a given output file as pdf.
		/// </summary>
		/// <param name="auditTrailEventFilter">The selected filter for audit trail events</param>
		/// <param name="dirName">The directory where the file should be saved.</param>
		/// <param name="fileName">Name of the file.</param>
		void PrintAuditTrailToPdf(IAuditTrailEventFilter auditTrailEventFilter, string dirName, string fileName);
		
		
		
		/// <summary>
		/// Print a program logbook
		/// </summary>
		/// <param name="configuration">configuration</param>
		/// <param name="deviceName">device name</param>
		/// <param name="period">period to print</param>
		/// <param name="printerSettings">printer settings</param>
		/// <param name="programName">program name</param>
		void PrintProgramLogbook(IConfiguration configuration, string deviceName, IPeriod period, IPrinterSettings printerSettings, string programName);
		
		/// <summary>
		/// Print the program-logbook to given file (as pdf).
		/// </summary>
		/// <param name="configuration">Configuration to print.</param>
		/// <param name="deviceName">Name of the device that contains the configuration.</param>
		/// <param name="period">period to print.</param>
		/// <param name="printerSettings">The preferred printer settings.</param>
		/// <param name="dirName">The output directory.</param>
		/// <param name="fileName">File name (without leading directories).</param>
		void PrintProgramLogbookToPdf(IConfiguration configuration, string deviceName, IPeriod period, IPrinterSettings printerSettings, string dirName, string fileName);
		
        /// <summary>
        /// Generate a program logbook
        /// </summary>
        IPrintDocument GenerateProgramLogbook(IConfiguration configuration, string deviceName, IPeriod period, IPrinterSettings printerSettings, string programName);

        /// <summary>
        /// Exports the self-calibration to a PDF file in a separate thread.
        /// </summary>
        void PrintSelfCalibrationToPdfAsync(IEnumerable<SelfCalibrationEvent> events, SelfCalibrationExportOptions exportOptions, ISelfCalibrationExportProgressReporter progress);

        /// <summary>
        /// Cancels PDF file generation.
        /// </summary>
        void CancelPrintSelfCalibrationToPdf();
	}
}
