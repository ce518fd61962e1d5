/*
 * Shows a print preview of a program logbook document, with a header naming the program and a
 * toolbar of print, PDF export and help buttons. The constructor stores the configuration,
 * services, period, device name and program name, and the toolbar handlers later pass these to the
 * print service. The preview only displays the PrintDocument it is given. Printing goes through a
 * printer settings dialog and PDF export through a save dialog. Each handler returns without
 * output when its dialog is not closed with OK.
 */
using System;
using System.Drawing.Printing;
using System.Globalization;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.Interfaces.PrintService;
using Jalvirio.Fdm.Common.Resources.AuditTrail;
using Jalvirio.Fdm.Common.Resources.Visualization;
using Jalvirio.Fdm.Common.SharedUserInterfaces.FileDialog;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Help;
using System.IO;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces
{
   public partial class ProgramReportPreviewDialog : Form
   {
      private readonly IPrintService _printService;
      private readonly IOptionService _optionService;
      private readonly IConfiguration _configuration;

      private readonly IPrinterSettings _printerSettings;
      private readonly IPeriod _period;
      private readonly string _deviceName;
      private readonly string _programName;


      public ProgramReportPreviewDialog(
         IConfiguration configuration,
         IOptionService optionService,
         IPrintService printService, 
         IPrinterSettings printerSettings, 
         IPeriod period, 
         PrintDocument printDocument,
         string deviceName,
         string programName)
      {
         InitializeComponent();

         var workingArea = Screen.GetWorkingArea(this);
         // Two thirds of the screen working area, using integer division: a working area 1040
         // pixels high gives 2080 / 3 = 693 pixels.
         Height = (workingArea.Height * 2) / 3;

         _configuration = configuration;
         _optionService = optionService;

         _printService = printService;
         _printerSettings = printerSettings;
         _period = period;

         m_printPreview.Document = printDocument;

         m_Title.Text = string.Format(
            CultureInfo.InvariantCulture,
            "{0} : {1}", 
            Resources.Visualization.Resources.Str_ProgramName,
            programName);

         _deviceName = deviceName;
         _programName = programName;

         m_TitleImage.Image = Properties.Resources.Logbook;

         // The toolbar items are built here rather than in the designer, in the order print, PDF
         // export, help.
         var printButtonItem = new ToolStripButton();
         printButtonItem.ToolTipText = Resources.Visualization.Resources.Str_Print;
         printButtonItem.Image = Properties.Resources.print;
         printButtonItem.Click += OnPrintButtonClick;
         m_ToolStrip.Items.Add(printButtonItem);

         var pdfPrintButtonItem = new ToolStripButton();
         pdfPrintButtonItem.ToolTipText = Resources.AuditTrail.Resources.Str_ExportPdf;
         pdfPrintButtonItem.Image = Properties.Resources.PDF_24;
         pdfPrintButtonItem.Click += OnPdfPrintButtonClick;
         m_ToolStrip.Items.Add(pdfPrintButtonItem);
         
         var helpButtonItem = new ToolStripButton();
         helpButtonItem.ToolTipText = Resources.Visualization.Resources.Str_Help;
         helpButtonItem.Image = Properties.Resources.help;
         helpButtonItem.Click += OnHelpButtonClick;
         m_ToolStrip.Items.Add(helpButtonItem);
      }

      private void OnPrintButtonClick(object sender, EventArgs e)
      {
         IPrinterSettings printerSettings;
         using (var printerSettingsDialog = new PrinterSettingsDialog(_printService, _optionService, _printerSettings, _configuration, _deviceName, _period, _programName))
         {
            var result = printerSettingsDialog.ShowDialog(this);
            // The settings are read before the result is checked and before the using block
            // disposes the dialog. On any result other than OK the method returns and nothing is
            // printed.
            printerSettings = printerSettingsDialog.PrinterSettings;

            if (result != DialogResult.OK)
            {
               return;
            }
         }

         // Prints with the settings chosen in the dialog, not with the settings passed to the
         // constructor.
         _printService.PrintProgramLogbook(_configuration, _deviceName, _period, printerSettings, _programName);
      }

      private void OnPdfPrintButtonClick(object sender, EventArgs e)
      {
          // A null program name gives an empty suggested file name.
          string fileName = _programName ?? String.Empty;

          // Splitting on every invalid file name character and joining with underscores replaces
          // each such character with one underscore, so "A:B" becomes "A_B" and "A:?B" becomes
          // "A__B".
          fileName = string.Join("_", fileName.Split(Path.GetInvalidFileNameChars()));

         var dlg = new SavePdfDialog(_optionService)
         {
            FileDlgAddExtension = true,
            FileDlgCheckFileExists = false,
            FileDlgCaption = Resources.AuditTrail.Resources.Str_ExportPdf,
            FileDlgFilter = Resources.AuditTrail.Resources.Str_PdfFileFilter,
            FileDlgFileName = fileName
         };

         var result = dlg.ShowDialog(this);

         if (result != DialogResult.OK)
         {
            return;
         }

         // The chosen full path is split into the folder and file name that the print service
         // takes as separate arguments.
         string outputFileName = Path.GetFileName(dlg.MicrosoftDialog.FileName);
         string outputFolder = Path.GetDirectoryName(dlg.MicrosoftDialog.FileName);

         // The dialog's current settings are saved only after OK and before the export starts.
         dlg.SaveCurrentSettings();
         _printService.PrintProgramLogbookToPdf(_configuration, _deviceName, _period, dlg.PdfSettings, outputFolder, outputFileName);
      }

      private void OnHelpButtonClick(object sender, EventArgs e)
      {
         OnlineHelp.OpenHelp(this, OnlineHelpKey.VisualizationShowGraph);
      }

      private void OnProgramReportPreviewDialogHelpRequested(object sender, HelpEventArgs hlpevent)
      {
         // call the help method and set the event as handled
         OnHelpButtonClick(this, EventArgs.Empty);
         // Marking the request handled stops further processing of it once the help page has been
         // opened.
         hlpevent.Handled = true;
      }

      private void OnCloseButtonClick(object sender, EventArgs e)
      {
         Close();
      }
   }
}
