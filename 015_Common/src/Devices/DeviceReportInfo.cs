namespace Jalvirio.Fdm.Common.BusinessEntities.Devices
{
    using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
    using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
    using Jalvirio.Fdm.Common.Interfaces.Enums;

    /// <summary>
    /// Which water reports the database holds for the analog channels of a device.
    /// </summary>
    public class DeviceReportInfo
    {
        private readonly IDatabaseService _databaseService;
        private readonly IDevice _device;

        public DeviceReportInfo(IDatabaseService databaseService, IDevice device)
        {
            _databaseService = databaseService;
            _device = device;
        }

        /// <summary>The analysis records external water data and the database holds such reports for the channel.</summary>
        public bool SupportsExternalWaterReport(IConfiguration configuration, IChannel channel, AnalysisType analysisType)
        {
            IAnalysis analysis = FindAnalysis(configuration, analysisType);
            return analysis != null && analysis.IsExternalWaterDataActiv && channel.IsAnalog
                   && _databaseService.MeasurementDatabaseLayer.GetExternalWaterReports(channel, 0, 1).Results.Count > 0;
        }

        /// <summary>The analysis saves high and low values and the database holds waste water reports for the channel.</summary>
        public bool SupportsWasteWaterReport(IConfiguration configuration, IChannel channel, AnalysisType analysisType)
        {
            IAnalysis analysis = FindAnalysis(configuration, analysisType);
            return analysis != null && analysis.IsHighLowValueSavingActiv && channel.IsAnalog
                   && _databaseService.MeasurementDatabaseLayer.GetWasteWaterReports(channel, 0, 1).Results.Count > 0;
        }

        private static IAnalysis FindAnalysis(IConfiguration configuration, AnalysisType analysisType)
        {
            foreach (IAnalysis analysis in configuration.ReportTypes)
            {
                if (analysis.AnalysisType == analysisType)
                {
                    return analysis;
                }
            }
            return null;
        }
    }
}
