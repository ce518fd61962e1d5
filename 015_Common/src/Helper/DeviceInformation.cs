namespace Jalvirio.Fdm.Common.BusinessEntities.Helper
{
    using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
    using Jalvirio.Fdm.Common.Interfaces.Enums;

    /// <summary>
    /// Which data a device and its configuration provide, as the visualisation, print and export read them.
    /// </summary>
    public static class DeviceInformation
    {
        /// <summary>The configuration keeps alarm statistics for the analysis.</summary>
        public static bool SupportsAlarmReport(IConfiguration configuration, AnalysisType analysisType)
        {
            IAnalysis analysis = FindAnalysis(configuration, analysisType);
            return analysis != null && analysis.IsAlarmStatisticActiv;
        }

        /// <summary>The analysis of the configuration is a batch analysis.</summary>
        public static bool SupportsExternalBatches(IConfiguration configuration, AnalysisType analysisType)
        {
            IAnalysis analysis = FindAnalysis(configuration, analysisType);
            return analysis != null && analysis.IsBatch;
        }

        /// <summary>The device keeps batches in its analog channel reports of this analysis.</summary>
        public static bool SupportsAnalogChannelReportBatches(IDevice device, AnalysisType analysisType)
        {
            return analysisType == AnalysisType.Batch && device.DeviceType != DeviceType.Imported;
        }

        /// <summary>Analog channel reports carry a total counter for counting channels.</summary>
        public static bool SupportsAnalogChannelReportTotalCounter(IDevice device, AnalysisType analysisType, IAnalogChannel channel)
        {
            return channel.IsIntegration && analysisType != AnalysisType.Batch;
        }

        /// <summary>Digital channel reports carry a total counter for counting channels.</summary>
        public static bool SupportsDigitalChannelReportTotalCounter(IDevice device, AnalysisType analysisType, IDigitalChannel channel)
        {
            return channel.IsTrendCounter && analysisType != AnalysisType.Batch;
        }

        /// <summary>The device records events (every recorder; samplers keep logbooks instead).</summary>
        public static bool SupportsEvents(IDevice device)
        {
            return !IsSampler(device);
        }

        /// <summary>The device keeps the Welnevan logbooks (samplers and Liquiline analysers).</summary>
        public static bool SupportsLogbook(IDevice device)
        {
            return IsSampler(device) || device.IsLiquiline;
        }

        /// <summary>Only samplers keep a program logbook.</summary>
        public static SupportsProgramLogbookResult SupportsProgramLogbook(IDevice device)
        {
            if (device == null)
            {
                return SupportsProgramLogbookResult.Unknown;
            }
            return IsSampler(device) ? SupportsProgramLogbookResult.True : SupportsProgramLogbookResult.False;
        }

        /// <summary>Analysers keep the analyser event and calibration logbooks.</summary>
        public static bool SupportsAnalyzerLogbook(IDevice device)
        {
            return device.DeviceType == DeviceType.FlowFusionAnalyzer || device.IsLiquiline;
        }

        private static bool IsSampler(IDevice device)
        {
            return device.IsLiquistation || device.IsLiquiport || device.DeviceType == DeviceType.Sampler || device.DeviceType == DeviceType.Probenehmer;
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
