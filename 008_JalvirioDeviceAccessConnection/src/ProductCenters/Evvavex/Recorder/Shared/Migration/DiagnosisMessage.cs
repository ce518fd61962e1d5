namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration
{
    /// <summary>
    /// The categories that the ReadWin import gives the recorder's events.
    /// </summary>
    internal static class DiagnosisMessage
    {
        public enum DiagnosisMessageCategory : ushort
        {
            DeviceInformation,
            DeviceWarning,
            ChannelError,
            ChannelLimitValue1,
            ChannelLimitValue2,
            ChannelMathEvent,
            SensorEpulseOpen
        }
    }
}
