/*
 * Device link kinds, each pairing a protocol family (Pcw or Cdi) with a transport; zero means none
 * is selected.
 */
namespace Jalvirio.Fdm.Automatic.WindowsService.Database
{
    public enum CommunicationProtocol
    {
        None = 0,
        PcwSerial = 1,
        PcwModem = 2,
        PcwEthernet = 3,
        PcwUsb = 4,
        PcwUsbSerial = 5,
        CdiSerial = 6,
        CdiModem = 7,
        CdiEthernet = 8,
        CdiUsb = 9
    }
}
