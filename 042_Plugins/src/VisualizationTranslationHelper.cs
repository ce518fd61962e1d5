/*
 * Turns live-data enum values into localized display texts for the visualization plugin. Device
 * kinds are first mapped onto the older DeviceType enum and then named through TranslationHelper.
 * Connection result keys are mapped straight to resource strings, with one set of wordings for
 * devices and one for servers. Values with no mapping are logged; device types then yield an empty
 * string, while connection keys fall back to the generic error text of their set.
 */
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Resources.Visualization;
using Jalvirio.Fdm.LiveDataInterfaces;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Plugin.Visualization
{
	/// <summary>
	/// Translates texts used in Visualization plugin
	/// </summary>
	public static class VisualizationTranslationHelper
	{
        /// <summary>
        /// Shared logger, used only to record enum values that none of the switches handle.
        /// </summary>
        private static readonly EventLogger Logger = EventLogger.Instance;

		/// <summary>
		/// Gets the device types text.
		/// </summary>
		/// <param name="deviceTypes">The device types.</param>
		/// <returns></returns>
		public static string GetDeviceTypesText(DeviceTypes deviceTypes)
		{
			// Set by every case that does not return, so it is always assigned by the time it is
			// passed to TranslationHelper after the switch.
			DeviceType oldDevice;

			// Only five DeviceTypes values are mapped and all others reach the default branch; for
			// example PhysicalDevice becomes DeviceType.Device, whose name is then looked up by
			// TranslationHelper.
			switch (deviceTypes)
			{
			// DeviceTypes (in Live Data Library) -> DeviceType (Common.Interfaces.Enums)								
			case DeviceTypes.LogicalDevice08:	// NMEA Server -> this was not used before but there was a mapping to NMEA Client -> keep this mapping
				oldDevice = DeviceType.NmeaClient;
				break;
			case DeviceTypes.LogicalDevice0B:	// NMEA Client
				oldDevice = DeviceType.NmeaServer;
				break;
			case DeviceTypes.ServicePort05: // Service
				oldDevice = DeviceType.Service;
				break;
			case DeviceTypes.PhysicalDevice:
				oldDevice = DeviceType.Device;
				break;
			case DeviceTypes.LogicalDevice0C:	// OPC Server
				oldDevice = DeviceType.OpcServer;
				break;
			default:
                // An unmapped type is logged and yields an empty string instead of throwing, so
                // the caller simply shows no text.
                Logger.Error("Device type " + deviceTypes + " is unknown.");
				return string.Empty;
			}

			// The transfer to old DeviceTypes must not be necessary if this code only
			// knows the new types.
			return TranslationHelper.GetDeviceTypeName(oldDevice);
		}

        /// <summary>
        /// Gets the device error text.
        /// </summary>
        /// <param name="connectInfoKeys">The connect info keys.</param>
        /// <returns></returns>
        public static string GetDeviceErrorText(ConnectInfoKeys connectInfoKeys)
        {
        	// Each key maps to a Device-prefixed resource text; the server wording of the same
        	// keys comes from GetServerErrorText.
        	switch (connectInfoKeys)
            {   											
				// Default and Success both mean there is no error, so the caller gets an empty
				// string and shows no message.
				case ConnectInfoKeys.Default:
				case ConnectInfoKeys.Success: 
					return string.Empty;

                case ConnectInfoKeys.UnexpectedError:					
					return Resources.DeviceConnectInfoKeysCommonError;
				
				case ConnectInfoKeys.DeviceConnectionError: 
					return Resources.DeviceConnectInfoKeysCommunicationError;
				


				case ConnectInfoKeys.InvalidIpAddress: 
					return Resources.DeviceConnectInfoKeysAddressNotAvailable;
				
				case ConnectInfoKeys.HostNotFound:      
					return Resources.DeviceConnectInfoKeysHostNotFound;
				
				case ConnectInfoKeys.NetworkMiddlewareError: 
					return Resources.DeviceConnectInfoKeysHostUnreachable;
				
				case ConnectInfoKeys.PingTimeout: 
					return Resources.DeviceConnectInfoKeysConnectionTimedOut;
				

				case ConnectInfoKeys.UnknownServiceDataSource: 
					return Resources.DeviceConnectInfoKeysUnknownDevice;
				
				case ConnectInfoKeys.NotSupportedServiceDataSource: 
					return Resources.DeviceConnectInfoKeysDeviceNotSupported;
				
				case ConnectInfoKeys.ConnectionAlreadyOpened: 
					return Resources.DeviceConnectInfoKeysConnectionAlreadyInUse;
				
				case ConnectInfoKeys.DeviceCommunicationPortError: 
					return Resources.DeviceConnectInfoKeysConnectionPortDoesNotExists;
				

				case ConnectInfoKeys.NetworkAccessError:
					return Resources.DeviceConnectInfoKeysDeviceAccessDenied;
				
				case ConnectInfoKeys.ServerNotFound: 
					return Resources.DeviceConnectInfoKeysDeviceNotFound;
				
				case ConnectInfoKeys.HardwareLinkError: 
					return Resources.DeviceConnectInfoKeysDeviceConnectionIsBroken;
				
				// Gets its own text, separate from HardwareLinkError, and the resource name points
				// to a hint about reconnecting.
				case ConnectInfoKeys.ConnectionBroken: 
					return Resources.DeviceConnectInfoKeysDeviceConnectionIsBrokenTryToReconnect;
				
				// Only this method handles DeviceBrowsingError; GetServerErrorText sends it to its
				// default branch.
				case ConnectInfoKeys.DeviceBrowsingError:
                	return Resources.DeviceConnectInfoKeysDeviceBrowsingError;
                
                // Any other key is logged and still mapped to the generic device error text, so
                // the user always sees some message.
                default:
                    Logger.Error("Unknown ConnectInfoKeys " + connectInfoKeys);
                    return Resources.DeviceConnectInfoKeysCommonError;
            }
        }

        /// <summary>
        /// Gets the server error text.
        /// </summary>
        /// <param name="connectInfoKeys">The connect info keys.</param>
        /// <returns></returns>
        public static string GetServerErrorText(ConnectInfoKeys connectInfoKeys)
        {
            // Same keys and order as GetDeviceErrorText but returns Server-prefixed resources, and
            // it has no cases for HardwareLinkError, ConnectionBroken or DeviceBrowsingError.
            switch (connectInfoKeys)
            {                
				case ConnectInfoKeys.Default:
				case ConnectInfoKeys.Success: 
					return string.Empty;

				case ConnectInfoKeys.UnexpectedError: 
					return Resources.ServerConnectInfoKeysCommonError;
				
				case ConnectInfoKeys.DeviceConnectionError: 
					return Resources.ServerConnectInfoKeysCommunicationError;
				

				case ConnectInfoKeys.InvalidIpAddress: 
					return Resources.ServerConnectInfoKeysAddressNotAvailable;
				
				case ConnectInfoKeys.HostNotFound: 
					return Resources.ServerConnectInfoKeysHostNotFound;
				
				case ConnectInfoKeys.NetworkMiddlewareError: 
					return Resources.ServerConnectInfoKeysHostUnreachable;
				
				case ConnectInfoKeys.PingTimeout:                    
					return Resources.ServerConnectInfoKeysConnectionTimedOut;
				

				case ConnectInfoKeys.UnknownServiceDataSource: 
					return Resources.ServerConnectInfoKeysUnknownDevice;
				
				case ConnectInfoKeys.NotSupportedServiceDataSource: 
					return Resources.ServerConnectInfoKeysDeviceNotSupported;
				
				case ConnectInfoKeys.ConnectionAlreadyOpened:
					return Resources.ServerConnectInfoKeysConnectionAlreadyInUse;
				
				case ConnectInfoKeys.DeviceCommunicationPortError: 
					return Resources.ServerConnectInfoKeysConnectionPortDoesNotExists;
				

				case ConnectInfoKeys.NetworkAccessError: 
					return Resources.ServerConnectInfoKeysDeviceAccessDenied;
					
				case ConnectInfoKeys.ServerNotFound:
					return Resources.ServerConnectInfoKeysDeviceNotFound;

                // Those three keys, and any other unmapped one, are logged as unknown and shown
                // with the generic server error text.
                default:
					Logger.Error("Unknown ConnectInfoKeys " + connectInfoKeys);
                    return Resources.ServerConnectInfoKeysCommonError;
            }
        }		
	}
}
