using Report = Infragistics.Documents.Reports.Report;
using System;
using System.Drawing;

using Jalvirio.Fdm.Common.Interfaces.PrintService;
using Infragistics.Documents.Reports.Report;

namespace Jalvirio.Fdm.Common.PrintService
{
    /// <summary>
    /// The print job context contains information about a specific
    /// print job.
    /// </summary>
    internal class PrintJobContext
    {
        private readonly PrintService _printService;
        private readonly bool _isPreview;
        private Guid _guid;
        private int _progress;

        /// <summary>
        /// Initializes a new instance of the <see cref="PrintJobContext"/> class.
        /// </summary>
        /// <param name="printService">The print service that is associated with this print job context.</param>
        /// <param name="isPreview">true if the job is for print preview; otherwise, false.</param>
        /// <param name="customFont">A custom font used for the print document.</param>
        /// <param name="customLogo">A image to be used as custom logo, or null.</param>
        /// <param name="printCustomLogo">A value indicating whether the custom logo should be painted.</param>
        /// <param name="printQualityAssuranceFields">if set to <c>true</c> the quality assurance fields are printed.</param>
        public PrintJobContext(PrintService printService, bool isPreview, Font customFont, Image customLogo,
            bool printCustomLogo, bool printQualityAssuranceFields)
        {
            _printService = printService;

            PageWidth = Report.PageSizes.A4.Width;

            _isPreview = isPreview;
            CustomFont = customFont;
            CustomLogo = customLogo;
            PrintCustomLogo = printCustomLogo;
            PrintQualityAssuranceFields = printQualityAssuranceFields;
        }

        /// <summary>
        /// Gets the page margins in points. In preview mode, the margins are 2 cm each.
        /// </summary>
        /// <value>The page margins.</value>
        internal Report.Margins PageMargins
        {
            get
            {
                if (_isPreview)
                {
                    return new Report.Margins(57.6f, 57.6f, 57.6f, 57.6f); //2 cm margins are applied in preview.
                }

                return new Report.Margins(
                    (float)(PrinterSettings.LeftMargin * 576d / 20d),
                    (float)(PrinterSettings.RightMargin * 576d / 20d),
                    (float)(PrinterSettings.TopMargin * 576d / 20d),
                    (float)(PrinterSettings.BottomMargin * 576d / 20d));
            }
        }

        /// <summary>
        /// Gets or sets the printer settings, or null for preview mode.
        /// </summary>
        /// <value>The printer settings.</value>
        public IPrinterSettings PrinterSettings { get; set; }

        /// <summary>
        /// Gets or sets the width of the page.
        /// </summary>
        /// <value>The width of the page.</value>
        public float PageWidth { get; set; }

        /// <summary>
        /// Gets or sets the name of the user who started the batch.
        /// </summary>
        /// <value>The name of the user who started the batch.</value>
        public string BatchStartedBy { get; set; }

        /// <summary>
        /// Gets or sets the name of the user who stopped the batch.
        /// </summary>
        /// <value>The name of the user who stopped the batch.</value>
        public string BatchStoppedBy { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether batches are available.
        /// </summary>
        /// <value><c>true</c> if batches are available; otherwise, <c>false</c>.</value>
        internal bool BatchesAvailable { get; set; }

        /// <summary>
        /// Gets or sets the height of the header.
        /// </summary>
        /// <value>The height of the header.</value>
        internal float HeaderHeight { get; set; }

        /// <summary>
        /// Gets the custom font to use for printing.
        /// </summary>
        /// <remarks>If this property is null, standard fonts must be used for printing.</remarks>
        internal Font CustomFont { get; private set; }

        /// <summary>
        /// Gets an image to paint in addition to the standard logo, or null.
        /// </summary>
        /// <value>The custom logo.</value>
        internal Image CustomLogo { get; private set; }

        /// <summary>
        /// Gets a value indicating whether to print the custom logo.
        /// </summary>
        /// <value>A value indicating whether to print the custom logo.</value>
        internal bool PrintCustomLogo { get; private set; }

        /// <summary>
        /// Gets a value indicating whether to print the quality assurance fields.
        /// </summary>
        /// <value>A value indicating whether to print the quality assurance fields.</value>
        internal bool PrintQualityAssuranceFields { get; private set; }

        /// <summary>
        /// Bumps the page count.
        /// </summary>
        internal void IncreaseProgress()
        {
            _progress ++;
            _printService.RaiseProgress(_guid, _progress);

            if(_progress == 99) // Avoid bumping 100%; it's only for the last page.
                _progress = 1; // The next page will be 2%.
        }

        /// <summary>
        /// Starts the progress notifications for this print job.
        /// </summary>
        internal void StartProgress()
        {
            _progress = 0;
            _guid = Guid.NewGuid();
        }

        internal void CompleteProgress()
        {
            _printService.RaiseProgress(_guid, 100);
        }
    }
}
