namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder
{
    /// <summary>
    /// Identifiers of the description blocks in the configuration of the older recorders
    /// (Memograph, Memograph S, Ecograph, Ecograph A, Ecograph C), see <see cref="DataDesc"/>.
    /// </summary>
    public enum CControlChars : byte
    {
        ALLGEMEIN_DESCR = 0x10,
        ANALOG_CH_DESCR = 0x11,
        DIGITAL_CH_DESCR = 0x12,
        GRUPPEN_DESCR = 0x13,
        MELD_DESCR = 0x14,
        RELAY_DESCR = 0x15,
        STATISTICS_DESCR = 0x16,
        ALLGEMEIN_DESCR_C = 0x17,
        ALLGEMEIN_DESCR_ATA = 0x18
    }
}
