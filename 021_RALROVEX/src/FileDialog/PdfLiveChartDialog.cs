using System;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.FileDialog
{
    /// <summary>
    /// Pdf Save File Dialog Box of a live chart: the page layout and comments, kept in the PDF settings of the
    /// live view template (else in the PDF export settings of the options).
    /// </summary>
    public class PdfLiveChartDialog : SavePdfDialog
    {
        public PdfLiveChartDialog(IOptionService optionService, ILiveViewTemplate liveViewTemplate)
            : base(optionService)
        {
            if (liveViewTemplate == null)
            {
                throw new ArgumentNullException("liveViewTemplate");
            }

            if (liveViewTemplate.PdfSetting != null)
            {
                PdfSettings = liveViewTemplate.PdfSetting;
            }
        }
    }
}
