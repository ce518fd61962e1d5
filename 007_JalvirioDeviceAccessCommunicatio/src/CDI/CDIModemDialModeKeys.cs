namespace Jalvirio.DeviceAccess.Communication.CDI
{
    /// <summary>
    /// Modem Dial Modes or Dial Method
    /// </summary>
    public enum ModemDialModeKeys
    {
        /// <summary>
        /// Default Dial Method taken from Modem
        /// </summary>
        Default = 0,

        /// <summary>
        /// Pulse Dialing
        /// </summary>
        Pulse = 1,

        /// <summary>
        /// Tone Dialing
        /// </summary>
        Tone = 2
    }
}
