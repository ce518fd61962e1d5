/*
 * Each named value is its own single bit, so values combine with bitwise OR; None, zero, means no
 * bit set.
 */
using System;

namespace Jalvirio.DeviceAccess.Communication.CDI.Shared
{
    [Flags]
    public enum CDIErrorCategory
    {
        None = 0,
        Browse = 0x00000001,
        Init = 0x00000002,
        Start = 0x00000004,
        Stop = 0x00000008,
        ReadWrite = 0x00000010,
        CDIUSB = 0x00000020,
        CDITCP = 0x00000040,
        CDISerial = 0x00000080
    }
}
