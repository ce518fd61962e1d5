/*
 * Lists the devices connected over USB for a requested protocol and turns each detected CDI
 * identity into a device info object. Both public overloads are synchronized on the instance. They
 * return an empty list for None, run the private CDI scan for CDI, and throw for any other
 * protocol. The scan either wraps every detected device in a generic info, or keeps only the data
 * manager and recorder modules it recognizes. Detection failures are logged and rethrown as
 * DeviceClientException.
 */
using System.Collections.Generic;
using Jalvirio.DeviceAccess.Communication.CDI.Detection;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder;
using Jalvirio.DeviceAccess.Connection.Shared.ErrorHandling;
using System;
using Jalvirio.Shared.Logging;
using Jalvirio.DeviceAccess.Communication;
using Jalvirio.DeviceAccess.Common;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared;


namespace Jalvirio.DeviceAccess.Connection.Shared.Detection
{
    public sealed class USBDeviceBrowser
    {
        #region Fields (1) 

        private readonly EventLogger logger = EventLogger.Instance;

        #endregion Fields 

        #region Constructors (1) 

        public USBDeviceBrowser()
        {
            // Culture setup runs once per browser, in the constructor, before any detection call
            // can be made.
            DeviceAccessCultureInfo.Initialize();
        }

        #endregion Constructors 

        #region Methods (3) 

        // Public Methods (2) 

        /// <summary>
        /// NOTE: THIS NEED OT BE THREADSAFE
        /// </summary>
        /// <param name="p">device protocol</param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public List<DeviceInfoBase> GetAllDevices(USBDeviceProtocol p)
        {
            switch (p)
            {
                case USBDeviceProtocol.None:
                    return new List<DeviceInfoBase>();
                case USBDeviceProtocol.CDI:
                    // This overload always honors module IDs, so devices whose module is not
                    // recognized are left out.
                    return GetConnectedCDIDevices(false);
            }

            // Any protocol value other than None or CDI reaches this throw.
            throw new NotImplementedException("USBDeviceBrowser.GetAllDevices USBDeviceProtocol not defined");
        }

        /// <summary>
        /// NOTE: THIS NEED OT BE THREADSAFE
        /// </summary>
        /// <param name="p">device protocol</param>
        /// <param name="ignoreModuleId">Returns non usable Module IDs</param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public List<DeviceInfoBase> GetAllDevices(USBDeviceProtocol p, bool ignoreModuleId)
        {
            switch (p)
            {
                case USBDeviceProtocol.None:
                    return new List<DeviceInfoBase>();
                case USBDeviceProtocol.CDI:
                    // When ignoreModuleId is true, every detected device is returned whatever its
                    // module.
                    return GetConnectedCDIDevices(ignoreModuleId);
            }

            throw new NotImplementedException("USBDeviceBrowser.GetAllDevices ignore module id. USBDeviceProtocol not defined");
        }

        // Private Methods (1) 

        private List<DeviceInfoBase> GetConnectedCDIDevices(bool ignoreModuleId)
        {
            List<DeviceInfoBase> result = new List<DeviceInfoBase>();

            try
            {
                List<CDIDeviceIdentity> lst = USBDeviceDetection.GetAllDevices();

                foreach (CDIDeviceIdentity res in lst)
                {
                    if (ignoreModuleId)
                    {
                        // Builds a generic info from the tag, passed as both of the first two
                        // arguments, and the serial number, without looking at the module.
                        result.Add(new DeviceInfoBase(res.Tag, res.Tag, res.SerialNumber));
                    }
                    else
                    {
                        // Module IDs not listed in the cases below fall through the switch and are
                        // silently dropped from the result.
                        switch (res.ModuleId)
                        {
                            case CDIModuleIds.Heatcounter: // 24
                            case CDIModuleIds.Steamcounter: // 25
                            case CDIModuleIds.Batchcontroller: // 27
                                // The three counter and controller modules are wrapped as data
                                // manager devices, built from the full identity.
                                result.Add(new DataManagerDeviceInfo(res));
                                break;

                            case CDIModuleIds.EcographT_RSG35: // 38 MemographM
                            case CDIModuleIds.MemographM_RSG45: // 47 Ecograph T, etc                    
                                // The two recorder modules are wrapped as recorder devices, built
                                // from the full identity.
                                result.Add(new RecorderDeviceInfo(res));
                                break;
                        }
                    }
                }
            }
            catch (DeviceCommunicationException ex)
            {
                logger.Error("USBDeviceBrowser.GetConnectedDevices DeviceCommunicationException:", DeviceAccessCodes.DeviceCommunicationException_0x2000000E, ex);
                // The wrapped DeviceClientException is built from the original communication
                // exception, which is passed to it.
                throw new DeviceClientException(ex);
            }
            catch (Exception ex)
            {
                logger.Error("USBDeviceBrowser.GetConnectedDevices Exception:", DeviceAccessCodes.DeviceCommunicationException_0x20000005, ex);
                // For any other failure, only the message of the original exception is carried,
                // under a generic communication code.
                throw new DeviceClientException(DeviceAccessCodes.DeviceCommunicationException_0x20000005, DeviceAccessCatgories.Communication, ex.Message);
            }

            // The list is empty when no device is detected or when none of the detected modules is
            // recognized.
            return result;
        }

        #endregion Methods 
    } // USBDeviceBrowser
}
