/*
 * Enumerates CDI devices attached over USB through a native library and sets that library's
 * response timeouts, turning each native return code into a DeviceCommunicationException.
 * GetAllDevices passes the library a pointer and reads back a count and a pointer to packed device
 * records. It copies each record into managed memory and builds one CDIDeviceIdentity per record.
 * Both public methods are static and synchronized, so they share one lock on the type and never
 * run at the same time. Native SEH faults and unexpected exceptions are logged and rewrapped with
 * the common exception code, while communication errors pass through unchanged.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Jalvirio.DeviceAccess.Communication.CDI.Shared;
using Jalvirio.DeviceAccess.Common;
using Jalvirio.Shared.Logging;

namespace Jalvirio.DeviceAccess.Communication.CDI.Detection
{
    public sealed class USBDeviceDetection
    {
        /// <summary>
        /// Takes the pointer by reference, so the native side can replace the address the caller
        /// passed in.
        /// </summary>
        [DllImport("CDIProtocolUSBDLL.dll")]
        static extern UInt32 CDI_USBEnumerateDevices(ref IntPtr ppoDevicesArray);

        [DllImport("CDIProtocolUSBDLL.dll")]
        static extern UInt32 CDI_ExtraSettings(string pszSettingsText);

        /// <summary>
        /// Field order and types must match the native record, because records are read in sequence
        /// with PtrToStructure and stepped over using Marshal.SizeOf.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        class USB_DeviceIdentification
        {
            public UInt16 IdentityNumberOfBytes;
            /// <summary>
            /// Points to IdentityNumberOfBytes bytes in native memory, which are copied out before
            /// the record is destroyed.
            /// </summary>
            public IntPtr IdentityBytes;
            public String DeviceTag;
            public String DeviceSerialNumber;
        }

        struct USB_DevicesArray
        {
            /// <summary>
            /// Serves as the loop bound; a value of 0 or above 100 is refused.
            /// </summary>
            public UInt32 usNumberOfDevices;
            /// <summary>
            /// Points to the first record; GetAllDevices advances its local copy of this pointer
            /// one record at a time.
            /// </summary>
            public IntPtr paUSBDeviceIdArray;
        }

        private static readonly EventLogger logger = EventLogger.Instance;

        [MethodImpl(MethodImplOptions.Synchronized)]
        public static Boolean SetResponseTimeouts(int waitForResponse, int waitReadingResponse)
        {
            try
            {
                UInt32 rtnCode;
                // With 500 and 50, the library receives
                // "CDI_WaitForResponse=500,CDI_WaitReadingResponse=50"; any return code other than
                // 0 becomes an exception carrying the mapped CDI USB code and text.
                if ((rtnCode = CDI_ExtraSettings(String.Format("CDI_WaitForResponse={0},CDI_WaitReadingResponse={1}", waitForResponse, waitReadingResponse))) != 0)
                {
                    throw new DeviceCommunicationException(CDIErrorCodeHelper.ToRtnCode(CDIErrorCategory.CDIUSB, rtnCode), DeviceAccessCatgories.USBDrv,
                                                             CDIErrorCodeHelper.ToStr(CDIErrorCategory.CDIUSB, rtnCode));
                }
                return true;
            }
            catch (SEHException ex)
            {
                logger.Error("USBDeviceDetection.SetResponseTimeouts SEHException.", DeviceAccessCodes.CommonException, ex);
                throw new DeviceCommunicationException(DeviceAccessCodes.CommonException, DeviceAccessCatgories.USBDrv, ex.Message);
            }
            catch (DeviceCommunicationException ex)
            {
                // This exception is logged with its category, message and key and rethrown as it
                // is, so the general catch below does not wrap it again.
                logger.Error(string.Format("USBDeviceDetection.SetResponseTimeouts DeviceCommunicationException: Category: {0}, Message: {1}, Error Key: {2}", ex.Category, ex.Message, ex.ErrorCode));
                throw;
            }
            catch (Exception ex)
            {
                logger.Error("USBDeviceDetection.SetResponseTimeouts Exception.", DeviceAccessCodes.CommonException, ex);
                throw new DeviceCommunicationException(DeviceAccessCodes.CommonException, DeviceAccessCatgories.USBDrv, ex.Message);
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public static List<CDIDeviceIdentity> GetAllDevices()
        {
            var allDevices = new List<CDIDeviceIdentity>();

            try
            {
                IntPtr devicesArray = IntPtr.Zero;

                try
                {
                    // After the call, devicesArray holds whatever address the library left there;
                    // that address is read as the array header and is the one the finally block
                    // frees.
                    devicesArray = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(USB_DevicesArray)));

                    UInt32 rtnCode = CDI_USBEnumerateDevices(ref devicesArray);

                    if (rtnCode == 0x90000001) //No Error, but no device(s) connected.
                    {
                        return allDevices;
                    }
                    if (rtnCode != 0)
                    {
                        throw new DeviceCommunicationException(CDIErrorCodeHelper.ToRtnCode(CDIErrorCategory.CDIUSB, rtnCode), DeviceAccessCatgories.USBDrv,
                                                                CDIErrorCodeHelper.ToStr(CDIErrorCategory.CDIUSB, rtnCode));
                    }

                    USB_DevicesArray array = (USB_DevicesArray)Marshal.PtrToStructure(devicesArray, typeof(USB_DevicesArray));

                    USB_DeviceIdentification[] ids = new USB_DeviceIdentification[array.usNumberOfDevices];

                    // The count is unsigned, so this only catches zero; a zero count after a
                    // success code is raised as an error built from that code.
                    if (array.usNumberOfDevices <= 0)
                    {
                        throw new DeviceCommunicationException(CDIErrorCodeHelper.ToRtnCode(CDIErrorCategory.CDIUSB, rtnCode), DeviceAccessCatgories.USBDrv,
                                                                CDIErrorCodeHelper.ToStr(CDIErrorCategory.CDIUSB, rtnCode));
                    }
                    // Caps the count at 100 before the loop walks native memory.
                    if (array.usNumberOfDevices > 100)
                    {
                        throw new DeviceCommunicationException(CDIErrorCodeHelper.ToRtnCode(CDIErrorCategory.CDIUSB, rtnCode), DeviceAccessCatgories.USBDrv,
                                                                CDIErrorCodeHelper.ToStr(CDIErrorCategory.CDIUSB, rtnCode));
                    }

                    for (UInt16 i = 0; i < array.usNumberOfDevices; i++)
                    {
                        ids[i] = new USB_DeviceIdentification();
                        // Fills the managed record from the current native position, converting
                        // the two string fields into managed strings.
                        Marshal.PtrToStructure(array.paUSBDeviceIdArray, ids[i]);
                        Byte[] idBytes = new Byte[ids[i].IdentityNumberOfBytes];
                        Marshal.Copy(ids[i].IdentityBytes, idBytes, 0, idBytes.Length);

                        // Releases what the native record points to, now that the managed copy
                        // holds the data.
                        Marshal.DestroyStructure(array.paUSBDeviceIdArray, typeof(USB_DeviceIdentification));
                        // Steps to the next record; with 64-bit pointers a record is 2 bytes, 6
                        // bytes of padding and three 8-byte pointers, which is 32 bytes.
                        array.paUSBDeviceIdArray = (IntPtr)((long)array.paUSBDeviceIdArray + Marshal.SizeOf(ids[i]));

                        allDevices.Add(new CDIDeviceIdentity(idBytes, ids[i].DeviceTag, ids[i].DeviceSerialNumber));
                    }
                }
                finally
                {
                    if (devicesArray != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(devicesArray);
                    }
                }
            }
            catch (SEHException ex)
            {
                logger.Error("USBDeviceBrowser.GetConnectedDevices SEHException.", DeviceAccessCodes.CommonException, ex);
                throw new DeviceCommunicationException(DeviceAccessCodes.CommonException, DeviceAccessCatgories.USBDrv, ex.Message);

            }
            catch (DeviceCommunicationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                logger.Error("USBDeviceBrowser.GetConnectedDevices Exception.", DeviceAccessCodes.CommonException, ex);
                throw new DeviceCommunicationException(DeviceAccessCodes.CommonException, DeviceAccessCatgories.USBDrv, ex.Message);
            }

            // Reached after every record has been added.
            return allDevices;
        }
    }
}
