/*
 * Masks over a 16-bit word: CountComma is the low four bits, 0x7E00 covers bits 9 to 14, and the
 * others are single bits.
 */
namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM_RSG45.Messages {
  public enum RSBMessageKeys : ushort {
    CountComma        = 0x000F,
    StartTime         = 0x0010,
    MaxValueAvailable = 0x0020,
    QuanityAvailable  = 0x0040,
    NotUsed           = 0x0080,
    ChNrAvailable     = 0x0100,
    NotUsed2          = 0x7E00
  }
}
