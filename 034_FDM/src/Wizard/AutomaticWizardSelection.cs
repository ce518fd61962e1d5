/*
 * Numbers the wizard pages and job kinds a user can pick, with None at -1 for no selection and the
 * rest numbered from 0.
 */
namespace Jalvirio.Fdm.Plugin.AutomaticPlugin.Wizard
{
    /// <summary>List of possible wizard (jobs) selections.</summary>
    public enum AutomaticWizardSelection
    {
        None = -1,
        StateOverview = 0,
        EventLog = 1,
        ReadOutJob = 2,
        BinaryExportJob = 3,
        DeleteDataJob = 4,
        TimeSynchronizeJob = 5,
        XlsCsvExportJob = 6,
        PrintOutJob = 7,
        PdfExportJob = 8,
        WebExportJob = 9,
        CertificateExportJob = 10,
        MultiTemplatePdfExportJob = 11,
    }
}
