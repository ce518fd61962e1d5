using System.Globalization;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Infragistics.Documents.Reports.Report;
using Infragistics.Documents.Reports.Report.Preferences.PDF;

namespace Jalvirio.Fdm.Common.PrintService
{
	/// <summary>
	/// Factory to generate reports
	/// </summary>
	public class ReportFactory
	{
		/// <summary>
		/// Creates a new instance.
		/// </summary>
		public ReportFactory(IAccessControlService accessControlService)
		{
			_accessControlService = accessControlService;
		}

		/// <summary>
		/// 	Creates a new empty IG Report and add some PDF preferences
		/// </summary>
		/// <returns> Instance of an IG Report </returns>
		public Report CreateEmptyReport()
		{
			Report report = new Report();

			ILicensing licensing = _accessControlService.Licensing;
			if(report.Info != null && licensing != null)
			{
				report.Info.Creator = string.Format(CultureInfo.InvariantCulture, "{0} {1}", licensing.GetProperty(LicenseProperty.ApplicationName),
				                                    licensing.GetProperty(LicenseProperty.Version));

				if(report.Preferences != null && report.Preferences.PDF != null && report.Preferences.PDF.Info != null)
				{
					//This is a workaround for a bug in Adobe Reader 9
					report.Preferences.PDF.Info.AuthorType = AuthorType.Unicode;
					report.Preferences.PDF.Info.ShowCreator = true;
				}
			}

			return report;
		}

		private readonly IAccessControlService _accessControlService;
	}
}
