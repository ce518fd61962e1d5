/*
 * Lists the serial COM ports that the native CDI protocol library reports, and turns each native
 * entry into a SerialCOMPortIdentity. One shared object is handed out through Instance, and
 * EnumAllCOMPorts is synchronized on it. The native call fills a COM_PortInformationArray header,
 * and its entry pointer is then walked one entry at a time. Each entry is copied out and its
 * native fields are released before moving on. Failures leave the method as
 * DeviceCommunicationException.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Jalvirio.DeviceAccess.Common;
using Jalvirio.DeviceAccess.Communication.CDI.Shared;

namespace Jalvirio.DeviceAccess.Communication.CDI.Detection
{
    public sealed class SerialCOMPortDetection
    {
        private static readonly Jalvirio.Shared.Logging.EventLogger logger = Jalvirio.Shared.Logging.EventLogger.Instance;
        /// <summary>
        /// Created on the first read of Instance; the private constructor allows no other way to
        /// get an object.
        /// </summary>
        private static SerialCOMPortDetection scpDetection;

        private SerialCOMPortDetection()
        {
        }

        /// <summary>
        /// Bound directly with DllImport, so the library is loaded on the first call rather than
        /// through LoadLibrary.
        /// </summary>
        [DllImport("CDIProtocolDLL.dll", EntryPoint = "CDI_EnumerateCOMPorts")]
        private static extern uint CDI_EnumerateCOMPorts(ref IntPtr ppoPortInformationArray);
        
        /// <summary>
        /// Declared as a class so Marshal.PtrToStructure can fill an existing object. The string
        /// field is marshaled from a native character pointer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private class COM_PortInformation
        {
            public int lSerialPortNumber;
            public string pszSerialPortDescription;
        }


        /// <summary>
        /// Header filled by the native enumeration: the port count and a pointer to consecutive
        /// COM_PortInformation entries.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct COM_PortInformationArray
        {
            public ushort usNumberOfPorts;
            public IntPtr paCOMPortInformationArray;
        }
        

        /// <summary>
        /// Returns the ports in the order the native array lists them, or an empty list when it
        /// reports none.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public List<SerialCOMPortIdentity> EnumAllCOMPorts()
        {
            List<SerialCOMPortIdentity> result = new List<SerialCOMPortIdentity>();
            try
            {
                IntPtr ppoPortInformationArray = IntPtr.Zero;
                try
                {
                    // The pointer is passed by reference, and the header is read from whatever
                    // address it holds after the call.
                    ppoPortInformationArray =
                        Marshal.AllocHGlobal(Marshal.SizeOf(typeof (COM_PortInformationArray)));
                    uint errorCode = CDI_EnumerateCOMPorts(ref ppoPortInformationArray);
                    if (errorCode != 0)
                    {
                        throw new DeviceCommunicationException(
                            CDIErrorCodeHelper.ToRtnCode(CDIErrorCategory.CDISerial, errorCode),
                            DeviceAccessCatgories.IdentService, CDIErrorCodeHelper.ToStr(CDIErrorCategory.CDISerial, errorCode));
                    }

                    COM_PortInformationArray ports =
                        (COM_PortInformationArray)
                        Marshal.PtrToStructure(ppoPortInformationArray, typeof (COM_PortInformationArray));

                    COM_PortInformation[] ai = new COM_PortInformation[ports.usNumberOfPorts];

                    // A count above 100 is treated as a bad reply and throws before any entry is
                    // read.
                    if (ports.usNumberOfPorts > 100)
                    {
                        throw new DeviceCommunicationException(
                            CDIErrorCodeHelper.ToRtnCode(CDIErrorCategory.CDISerial, errorCode),
                            DeviceAccessCatgories.IdentService, CDIErrorCodeHelper.ToStr(CDIErrorCategory.CDISerial, errorCode));
                    }
                    
                    for (ushort i = 0; i < ports.usNumberOfPorts; i++)
                    {
                        ai[i] = new COM_PortInformation();
                        // Each pass reads the entry at the current address and copies its values
                        // into the result. DestroyStructure then frees that entry's marshaled
                        // string, and the pointer moves on by one entry's marshaled size. For
                        // three ports this gives three reads at consecutive offsets.
                        Marshal.PtrToStructure(ports.paCOMPortInformationArray, ai[i]);
                        result.Add(new SerialCOMPortIdentity(ai[i].lSerialPortNumber, ai[i].pszSerialPortDescription));
                        Marshal.DestroyStructure(ports.paCOMPortInformationArray, typeof (COM_PortInformation));

                        ports.paCOMPortInformationArray = ports.paCOMPortInformationArray +
                                                          Marshal.SizeOf(ai[i]);
                    }

                    
                }
                finally
                {
                    // Frees the pointer held after the call, whether enumeration succeeded or
                    // threw.
                    if (ppoPortInformationArray != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(ppoPortInformationArray);
                    }
                }
            }

            catch (SEHException sehException)
            {
                logger.Error("SerialCOMPortDetection.EnumAllCOMPorts SEHException.", DeviceAccessCodes.UnspecifiedErrorCode, sehException);
                throw new DeviceCommunicationException(DeviceAccessCodes.UnspecifiedErrorCode,
                    DeviceAccessCatgories.IdentService, sehException.Message);
            }
            catch (DeviceCommunicationException)
            {
                // Rethrown unchanged so the general catch below does not log it and wrap it a
                // second time.
                throw;
            }
            catch (Exception exception)
            {
                logger.Error("SerialCOMPortDetection.EnumAllCOMPorts Exception.", DeviceAccessCodes.UnspecifiedErrorCode, exception);
                throw new DeviceCommunicationException(DeviceAccessCodes.UnspecifiedErrorCode,
                    DeviceAccessCatgories.IdentService, exception.Message);
            }

            return result;
        }

        public static SerialCOMPortDetection Instance 
        { 
            get
            {
                // Creates the object on first use and returns the same one on later reads.
                if (scpDetection == null)
                {
                    scpDetection = new SerialCOMPortDetection();
                }
                return scpDetection;
            }
        }
    }
}
