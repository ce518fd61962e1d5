/*
 * Message categories numbered implicitly from None at -1 and No at 0, with the same order ending
 * in SelfCalibration at 14.
 */
namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM_RSG45.Messages {
  public enum MessageCategoryKey {
    None = -1,
    No,
    LimitOn,
    LimitOff,
    DigitalStateOn,
    DigitalStateOff,
    SetupChanged,
    PowerOn,
    PowerOff,
    Service,
    Micellaneous,
    SDCard_UsbStick,
    UserManagement,
    MessageConfiguration,
    TextStored,
    SelfCalibration
  }
}
