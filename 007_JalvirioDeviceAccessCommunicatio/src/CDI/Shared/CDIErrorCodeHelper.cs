/*
 * Translates error codes reported by the CDI layer into two forms: user-facing message text, and
 * DeviceAccessCodes return values. The overloads that take a uint parse it into CDIErrorCodes and
 * forward to the enum overloads. Those overloads treat the category as bit flags. They walk a
 * fixed sequence of regions, and each region tests whether its flag is fully set in the category.
 * The first region whose switch lists the error code decides the result. Anything unmatched falls
 * to a generic internal error. ToDeviceMessage stands apart: it turns an int from the device into
 * hard-coded English text. No state is shared; every member but the constructor is static.
 */
using System;
using Jalvirio.DeviceAccess.Common;
using Jalvirio.DeviceAccess.Communication.CDI.Shared;
using Jalvirio.DeviceAccess.Resources;

namespace Jalvirio.DeviceAccess.Communication.CDI.Shared
{
    /// <summary>
    /// The class has no fields. An instance made through the public constructor carries nothing, so
    /// callers use the static members through the type name.
    /// </summary>
    public sealed class CDIErrorCodeHelper
    {
        /// <summary>
        /// Get the error message string.
        /// </summary>
        public static string ToStr( CDIErrorCategory cat,  uint errorCode)
        {
            // The uint becomes decimal text and is parsed back by Enum.Parse. Enum.Parse accepts a
            // numeric string even when no enum member has that value. Such a value matches no case
            // in the enum overload and returns Strings.InternalError rather than throwing.
            return ToStr( cat, (CDIErrorCodes)Enum.Parse(typeof(CDIErrorCodes), errorCode.ToString()));
        }


        /// <summary>
        /// Regions are tested in this order: Browse, Init, Start, Stop, ReadWrite, CDIUSB, CDITCP.
        /// A region whose switch has no case for err falls through to the next one. For example,
        /// cat = Browse | Init with ERROR_FAILED_TO_FIND_ENGINE returns DeviceNotFoundError from
        /// Browse and never reaches Init's GeneralCommunicationError. Reordering the regions
        /// therefore changes results for combined categories.
        /// </summary>
        public static string ToStr(CDIErrorCategory cat, CDIErrorCodes err)
        {
            #region Browse
            // The mask test passes only when every bit of the Browse flag is set in cat. A
            // category that combines several flags can therefore enter several regions in turn.
            if ((cat & CDIErrorCategory.Browse) == CDIErrorCategory.Browse)
            {
                switch (err)
                {
                    case CDIErrorCodes.ERROR_FAILED_TO_FIND_ENGINE:
                        {
                            return Strings.DeviceNotFoundError;
                        }
                } 
            }
            #endregion

            #region Init
            if ((cat & CDIErrorCategory.Init) == CDIErrorCategory.Init)
            {
                switch (err)
                {
                    case CDIErrorCodes.ERROR_FAILED_TO_FIND_ENGINE:
                        {
                            // The same error code gives different text here than under Browse, so
                            // the message a caller sees depends on which category bits it passes.
                            return Strings.GeneralCommunicationError;
                        }                        
                }
            }
            #endregion

			#region Start
			if ((cat & CDIErrorCategory.Start) == CDIErrorCategory.Start)
			{
				switch (err)
				{
					case CDIErrorCodes.START_ERROR_COM_PORT_DOES_NOT_EXIST:
						{
							return Strings.COMPortDoesNotExistsError;
						}
					case CDIErrorCodes.START_ERROR_INVALID_BAUDRATE:
						{
							return Strings.InvalidCommunicationSettingsError;
						}
					case CDIErrorCodes.START_ERROR_COM_PORT_IN_USE:
						{
							return Strings.COMPortAlreadyInUseError;
						}
					// All ten modem failures listed here share one initialization message. Only
					// the read timeout below gets its own no-answer text.
					case CDIErrorCodes.E_COMM_MODEM_BUSY_ERROR:
					case CDIErrorCodes.E_COMM_MODEM_NOCARRIER_ERROR:
					case CDIErrorCodes.E_COMM_MODEM_RING_ERROR:
					case CDIErrorCodes.E_COMM_MODEM_WRITE_ERROR:
					case CDIErrorCodes.E_COMM_MODEM_NOTAVAILABLE_ERROR:
					case CDIErrorCodes.E_COMM_MODEM_USERCOMMAND_ERROR:
					case CDIErrorCodes.E_COMM_MODEM_SWITCHTODECIMAL_ERROR:
					case CDIErrorCodes.E_COMM_MODEM_UNKNOWNSTATE_ERROR:
					case CDIErrorCodes.E_COMM_MODEM_INIT_TIMEOUT_ERROR:
					case CDIErrorCodes.E_COMM_MODEM_INIT_EXCEPTION_ERROR:
						{
							return Strings.ModemInitializationError;
						}
					case CDIErrorCodes.E_COMM_MODEM_READ_TIMEOUT_ERROR:
						{
							return Strings.ModemNoAnswerError;
						}
					// A failure to create the log file is shown to the user as an internal error,
					// not as a port or settings problem.
					case CDIErrorCodes.START_ERROR_CREATING_LOGFILE_FAILED:
						{
							return Strings.InternalError;
						}
				}
			}
			#endregion

			#region Stop
			if ((cat & CDIErrorCategory.Stop) == CDIErrorCategory.Stop)
			{
				switch (err)
				{
				    case CDIErrorCodes.STOP_ERROR_ENGINE_ALREADY_STOPPED:
				        {
                            return Strings.ConnectionIsAlreadyClosedError;
				        }
				}
			}
			#endregion

			#region Read/Write
			if ((cat & CDIErrorCategory.ReadWrite) == CDIErrorCategory.ReadWrite)
			{
				switch (err)
				{
                    // These six ReadWrite codes all return the same general communication text.
                    // Keeping them in separate cases or merging them changes nothing visible. Only
                    // connection lost and the plain SET_GET_PARAMETER_ERROR get different text.
                    case CDIErrorCodes.SET_GET_PARAMETER_ERROR_CID_MISMATCH:
					case CDIErrorCodes.SET_GET_PARAMETER_ERROR_MINIMUM_CID_MISMATCH:
						{
						    return Strings.GeneralCommunicationError;
						}
					case CDIErrorCodes.SET_GET_PARAMETER_ERROR_NOT_ALLOWED_CID_BIT:
						{
							return Strings.GeneralCommunicationError;
						}
					case CDIErrorCodes.SET_GET_PARAMETER_ERROR_REQUEST_GET_FAILED:
						{
							return Strings.GeneralCommunicationError;
						}
					case CDIErrorCodes.SET_GET_PARAMETER_ERROR_REQUEST_SET_FAILED:
						{
							return Strings.GeneralCommunicationError;
						}
					case CDIErrorCodes.SET_GET_PARAMETER_ERROR_MAX_LENGTH_EXCEEDED:
						{
							return Strings.GeneralCommunicationError;
						}
					case CDIErrorCodes.SET_GET_PARAMETER_RESULT_ADI_COMM_ERROR:
						{

							return Strings.GeneralCommunicationError;
						}
					case CDIErrorCodes.SET_GET_PARAMETER_ERROR_CONNECTION_LOST:
						{
							return Strings.CommunicationErrorConnectionLost;
						}
					// The plain parameter error maps to the general connection text, which is
					// distinct from the communication text used by the more specific codes above.
					case CDIErrorCodes.SET_GET_PARAMETER_ERROR:
						{
						    return Strings.GeneralConnectionError;
						}
				}
			}
			#endregion

			#region CDIUSB
			if ((cat & CDIErrorCategory.CDIUSB) == CDIErrorCategory.CDIUSB)
			{
			    switch (err)
			    {
                    // Ok yields null instead of a message, so callers must read null as no error.
                    // Ok is listed only in the CDIUSB and CDITCP regions. With any other category
                    // alone it falls through to InternalError.
                    case CDIErrorCodes.Ok:
			            {
			                return null;
			            }
			        case CDIErrorCodes.USB_ERR_NO_DEVICES_FOUND:
			        {
			            return Strings.DeviceNotFoundError;
			        }
			        case CDIErrorCodes.USB_ERR_NULL_POINTER:
			        {
			            return Strings.InternalError;
			        }
			        case CDIErrorCodes.USB_ERR_CLOSING_ALL_DEVICES:
			        {
			            return Strings.ConnectionCloseError;
			        }
			        case CDIErrorCodes.USB_ERR_DEVICE_MISMATCHED:
			        {
			            return Strings.DeviceMismatchedError;
			        }
			        case CDIErrorCodes.USB_ERR_DEVICE_DISCONNECTED:
			        {
			            return Strings.DeviceDisconnectedError;
			        }
			    }
			}
            #endregion

            #region CDITCP

            if ((cat & CDIErrorCategory.CDITCP) == CDIErrorCategory.CDITCP)
            {
                switch (err)
                {
                    case CDIErrorCodes.Ok:
                        {
                            return null;
                        }
                    // A missing Windows socket gets dedicated text here. ToRtnCode reports the
                    // same condition as ERROR_NOT_ENOUGH_MEMORY.
                    case CDIErrorCodes.CDI_TCPIP_ERR_WIN_SOCKET_NOT_FOUND:
                        {
                            return Strings.WinSocketError;
                        }
                    case CDIErrorCodes.CDI_TCPIP_ERR_INVALID_IPADDRESS_OR_HOSTNAME:
                        { 
                            return Strings.IPAddressOrHostnameMismatchedError;
                        }
                    case CDIErrorCodes.CDI_TCPIP_ERR_FAILED_CONNECTING_TO_DEVICE:
                        {
                            return Strings.GeneralConnectionError;
                        }
                }
            }
            #endregion
            // This is reached when cat matched no region, or when no matching region listed err.
            // That includes values parsed from a uint that has no named member.
            return Strings.InternalError;
        }

        /// <summary>
        /// Convert CDI error code to return code.
        /// </summary>
        public static DeviceAccessCodes ToRtnCode(CDIErrorCategory cat,  CDIErrorCodes err)
        {
            #region Browse
            // This uses the same region order, flag test and first-match rule as ToStr, with
            // ERROR_INTERNAL_LIBRARY as the fallback. The two methods do not list the same codes
            // per region. Browse here lists only STOP_ERROR_ENGINE_ALREADY_STOPPED. So
            // ERROR_FAILED_TO_FIND_ENGINE with cat = Browse alone returns ERROR_INTERNAL_LIBRARY,
            // while ToStr gives DeviceNotFoundError.
            if ((cat & CDIErrorCategory.Browse) == CDIErrorCategory.Browse)
            {
                switch (err)
                {
                    case CDIErrorCodes.STOP_ERROR_ENGINE_ALREADY_STOPPED:
                    {
                        return DeviceAccessCodes.ERROR_INTERNAL_LIBRARY;
                    }
                }
            }
            #endregion

            #region Init
            if ((cat & CDIErrorCategory.Init) == CDIErrorCategory.Init)
            {
                switch (err)
                {
                    case CDIErrorCodes.ERROR_FAILED_TO_FIND_ENGINE:
                        {
                            // Under Init, the engine-not-found code becomes
                            // ERROR_INVALID_PARAMETER. Under CDIUSB the same code becomes
                            // ERROR_INTERNAL_LIBRARY.
                            return DeviceAccessCodes.ERROR_INVALID_PARAMETER;
                        }                        
                }
            }
            #endregion

			#region Start
			// The modem codes have messages in ToStr but no case in any region of this method.
			// With Start they always end at the ERROR_INTERNAL_LIBRARY fallback.
			if ((cat & CDIErrorCategory.Start) == CDIErrorCategory.Start)
			{
				switch (err)
				{
					case CDIErrorCodes.START_ERROR_COM_PORT_DOES_NOT_EXIST:
						{
							return DeviceAccessCodes.ERROR_COM_PORT_NOT_FOUND;
						}
					case CDIErrorCodes.START_ERROR_INVALID_BAUDRATE:
						{
							return DeviceAccessCodes.ERROR_INVALID_BAUDRATE;
						}
					case CDIErrorCodes.START_ERROR_COM_PORT_IN_USE:
						{
							return DeviceAccessCodes.ERROR_OPEN_COM_PORT_FAILED;
						}
					case CDIErrorCodes.START_ERROR_CREATING_LOGFILE_FAILED:
						{
							return DeviceAccessCodes.ERROR_INTERNAL_LIBRARY;
						}
				}
			}
			#endregion

			#region Stop
			// An already-stopped engine is reported as a library error rather than a
			// connection-close code.
			if ((cat & CDIErrorCategory.Stop) == CDIErrorCategory.Stop)
			{
				switch (err)
				{
				    case CDIErrorCodes.STOP_ERROR_ENGINE_ALREADY_STOPPED:
				        {
				            return DeviceAccessCodes.ERROR_INTERNAL_LIBRARY;
				        }
				}
			}
			#endregion

			#region Read/Write
			if ((cat & CDIErrorCategory.ReadWrite) == CDIErrorCategory.ReadWrite)
			{
				switch (err)
				{
                    // Only connection lost gets its own return code here. Every other ReadWrite
                    // code this method lists returns ERROR_INVALID_PARAMETER, including the plain
                    // SET_GET_PARAMETER_ERROR.
                    case CDIErrorCodes.SET_GET_PARAMETER_ERROR_CONNECTION_LOST:
                        {
                            return DeviceAccessCodes.ERROR_CONNECTION_LOST;
                        }
					case CDIErrorCodes.SET_GET_PARAMETER_ERROR_REQUEST_GET_FAILED:
						{
							return DeviceAccessCodes.ERROR_INVALID_PARAMETER;
						}
					case CDIErrorCodes.SET_GET_PARAMETER_ERROR_REQUEST_SET_FAILED:
						{
							return DeviceAccessCodes.ERROR_INVALID_PARAMETER;
						}
                    case CDIErrorCodes.SET_GET_PARAMETER_RESULT_ADI_COMM_ERROR:
					case CDIErrorCodes.SET_GET_PARAMETER_ERROR_MINIMUM_CID_MISMATCH:
					case CDIErrorCodes.SET_GET_PARAMETER_ERROR_CID_MISMATCH:
                    case CDIErrorCodes.SET_GET_PARAMETER_ERROR_MAX_LENGTH_EXCEEDED:
					case CDIErrorCodes.SET_GET_PARAMETER_ERROR_NOT_ALLOWED_CID_BIT:
						{
							return DeviceAccessCodes.ERROR_INVALID_PARAMETER;
						}
                    case CDIErrorCodes.SET_GET_PARAMETER_ERROR:
                        {
                            return DeviceAccessCodes.ERROR_INVALID_PARAMETER;
                        }
				}
			}
			#endregion
		
			#region CDIUSB
			if ((cat & CDIErrorCategory.CDIUSB) == CDIErrorCategory.CDIUSB)
			{
			    switch (err)
			    {
			        // SUCCESS is returned only when err is Ok and cat includes CDIUSB or CDITCP.
			        // Ok with any other category alone reaches the ERROR_INTERNAL_LIBRARY
			        // fallback.
			        case CDIErrorCodes.Ok:
			        {
			            return DeviceAccessCodes.SUCCESS;
			        }
			        case CDIErrorCodes.USB_ERR_NO_DEVICES_FOUND:
			        {
			            return DeviceAccessCodes.ERROR_DEVICE_NOT_FOUND;
			        }
			        case CDIErrorCodes.USB_ERR_NULL_POINTER:
			        {
			            return DeviceAccessCodes.ERROR_INTERNAL_LIBRARY;
			        }
			        case CDIErrorCodes.USB_ERR_CLOSING_ALL_DEVICES:
			        {
			            return DeviceAccessCodes.ERROR_CONNECTION_CLOSE;
			        }
			        case CDIErrorCodes.USB_ERR_DEVICE_MISMATCHED:
			        {
			            return DeviceAccessCodes.ERROR_DEVICE_MISMATCH;
			        }
			        case CDIErrorCodes.USB_ERR_DEVICE_DISCONNECTED:
			        {
			            return DeviceAccessCodes.ERROR_DEVICE_DISCONNECTED;
			        }
				    // With cat = CDIUSB alone, this case gives the same value the fallback would
				    // give. It matters only if a later region were to list this code.
				    case CDIErrorCodes.ERROR_FAILED_TO_FIND_ENGINE:
				        {
					        return DeviceAccessCodes.ERROR_INTERNAL_LIBRARY;
				        }
			    }
			}
            #endregion

            #region CDITCP

            if ((cat & CDIErrorCategory.CDITCP) == CDIErrorCategory.CDITCP)
            {
                switch (err)
                {
                    case CDIErrorCodes.Ok:
                        {
                            return DeviceAccessCodes.SUCCESS;
                        }
                    // ToStr shows dedicated socket text for this code, but callers comparing
                    // return codes see ERROR_NOT_ENOUGH_MEMORY.
                    case CDIErrorCodes.CDI_TCPIP_ERR_WIN_SOCKET_NOT_FOUND:
                        {
                            return DeviceAccessCodes.ERROR_NOT_ENOUGH_MEMORY;
                        }
                    // An invalid address or hostname and a failed connection share one return
                    // code, although ToStr gives them different messages.
                    case CDIErrorCodes.CDI_TCPIP_ERR_INVALID_IPADDRESS_OR_HOSTNAME:
                    case CDIErrorCodes.CDI_TCPIP_ERR_FAILED_CONNECTING_TO_DEVICE:
                        {
                            return DeviceAccessCodes.ERROR_CONNECT_IP_SOCKET_FAILED;
                        }
                }
            }
            #endregion
            // This is the fallback for any category and code pair not listed above, so unknown
            // input is reported as a library error and never as success.
            return DeviceAccessCodes.ERROR_INTERNAL_LIBRARY;
        }

        /// <summary>
        /// Convert CDI error code to return code.
        /// </summary>
        public static DeviceAccessCodes ToRtnCode(CDIErrorCategory cat, uint err)
        {
            // This follows the same parse path as the uint overload of ToStr. A number with no
            // named member parses without error, matches no case, and yields
            // ERROR_INTERNAL_LIBRARY.
            return ToRtnCode( cat, (CDIErrorCodes)Enum.Parse(typeof(CDIErrorCodes), err.ToString()));        
        }

        /// <summary>
        /// Maps an int reported by the device to fixed English text. It does not use the Strings
        /// resources or the category flags. The cast does not check whether the value is a defined
        /// member, so any int outside the named members reaches the default case.
        /// </summary>
        public static string ToDeviceMessage(int deviceError)
        {

            CDIDeviceErrorCodess error = (CDIDeviceErrorCodess) deviceError;
            switch (error)
            {

                // The no-error member still returns a non-null message. This differs from ToStr,
                // which returns null for Ok.
                case CDIDeviceErrorCodess.EC_NoError:
                {
                    return "No error occurred, everything is OK";
                }
                case CDIDeviceErrorCodess.EC_AppReadError:
                {
                    return "The requested data cannot be read";
                }
                case CDIDeviceErrorCodess.EC_AppWriteError:
                {
                    return "The requested data cannot be written";
                }
                case CDIDeviceErrorCodess.EC_AppModuleFailure:
                {
                    return "The module could not start up and/or is not supported";
                }
                // These four reserved members share one text, so the message alone cannot tell
                // them apart.
                case CDIDeviceErrorCodess.EC_AppReserved3:
                case CDIDeviceErrorCodess.EC_AppReserved4:
                case CDIDeviceErrorCodess.EC_AppReserved5:
                case CDIDeviceErrorCodess.EC_AppReserved6:
                {
                    return "Reserved by Profibus DP for future use";
                }

                case CDIDeviceErrorCodess.EC_AppBusy:
                {
                    return "The action cannot be performed because the application/module is busy";
                }
                case CDIDeviceErrorCodess.EC_AppVersionConflict:
                {
                    return "Unsupported revision (module, SW, HW, file system, whatever)";
                }
                case CDIDeviceErrorCodess.EC_AppFeatureNotSupported:
                {
                    return "The feature is not supported or currently not available";
                }
                // These five user-specific application members also share a single text.
                case CDIDeviceErrorCodess.EC_AppUserSpecific10:
                case CDIDeviceErrorCodess.EC_AppUserSpecific11:
                case CDIDeviceErrorCodess.EC_AppUserSpecific12:
                case CDIDeviceErrorCodess.EC_AppUserSpecific13:
                case CDIDeviceErrorCodess.EC_AppUserSpecific14:
                {
                    return "Available for new application error";
                }
                case CDIDeviceErrorCodess.EC_AppUnknownError:
                {
                    return "An unknown or unspecific error occurred.";
                }
                case CDIDeviceErrorCodess.EC_AccInvalidIndex:
                {
                    return "Invalid block, instance, parameter index, or array index";
                }

                case CDIDeviceErrorCodess.EC_AccWriteLengthError:
                {
                    return "Length of data does not match expected length, or buffer overflow";
                }
                // Three separate members return the identical text. Callers needing the exact code
                // must keep the int rather than the message.
                case CDIDeviceErrorCodess.EC_AccInvalidSlot:
                {
                    return "Do not use; defined by Profibus DPV1";
                }
                case CDIDeviceErrorCodess.EC_AccTypeConflict:
                {
                    return "Do not use; defined by Profibus DPV1";
                }
                case CDIDeviceErrorCodess.EC_AccInvalidArea:
                {
                    return "Do not use; defined by Profibus DPV1";
                }
                case CDIDeviceErrorCodess.EC_AccStateConflict:
                {
                    return "The action cannot be performed at the current time";
                }
                case CDIDeviceErrorCodess.EC_AccAccessDenied:
                {
                    return "Action cannot be performed due to insufficient access privileges, or a parameter is read-only";
                }
                case CDIDeviceErrorCodess.EC_AccInvalidRange:
                {
                    return "Attempt to write a value outside its valid range";
                }
                case CDIDeviceErrorCodess.EC_AccInvalidParameter:
                {
                    return "NULL pointer, invalid value or other problem with function argument";
                }
                // Two more members join the same shared text, so five access members in total
                // return it.
                case CDIDeviceErrorCodess.EC_AccInvalidType:
                case CDIDeviceErrorCodess.EC_AccBackup:
                {
                    return "Do not use; defined by Profibus DPV1";
                }
                case CDIDeviceErrorCodess.EC_AccUserSpecific11:
                case CDIDeviceErrorCodess.EC_AccUserSpecific12:
                {
                    return "Available for new access error";
                }
                // This member's text differs from the two user-specific members above it, although
                // all three are unassigned access errors.
                case CDIDeviceErrorCodess.EC_AccUserSpecific13:
                {
                    return "Next available code for new access error";
                }
                case CDIDeviceErrorCodess.EC_AccInputTooLow:
                {
                    return "Attempt to write a value which is below the valid range";
                }
                case CDIDeviceErrorCodess.EC_AccInputTooHigh:
                {
                    return "Attempt to write a value which is above the valid range.";
                }
                case CDIDeviceErrorCodess.EC_ResReadConstrainConflict:
                {
                    return "Insufficient buffer space for reading from resource";
                }
                case CDIDeviceErrorCodess.EC_ResWriteConstrainConflict:
                {
                    return "Insufficient buffer space for writing to resource";
                }
                case CDIDeviceErrorCodess.EC_ResResourceBusy:
                {
                    return "The resource is busy; example: EEPROM is already being written";
                }
                case CDIDeviceErrorCodess.EC_ResResourceUnavailable:
                {
                    return "Resource did not respond or is not available";
                }
                // These resource reserved members reuse the application reserved text, so the
                // message does not show which group the code came from.
                case CDIDeviceErrorCodess.EC_ResReserved4:
                case CDIDeviceErrorCodess.EC_ResReserved5:
                case CDIDeviceErrorCodess.EC_ResReserved6:
                case CDIDeviceErrorCodess.EC_ResReserved7:
                {
                    return "Reserved by Profibus DP for future use";
                }
                // These five user-specific resource members all return one text.
                case CDIDeviceErrorCodess.EC_ResUserSpecific8:
                case CDIDeviceErrorCodess.EC_ResUserSpecific9:
                case CDIDeviceErrorCodess.EC_ResUserSpecific10:
                case CDIDeviceErrorCodess.EC_ResUserSpecific11:
                case CDIDeviceErrorCodess.EC_ResUserSpecific12:
                {
                    return "Available for new resource error";
                }
                case CDIDeviceErrorCodess.EC_ResCommunicationError:
                {
                    return "Receive/transmit or protocol error on a communication interface";
                }
                case CDIDeviceErrorCodess.EC_ResChecksumError:
                {
                    return "A checksum error occurred; example: wrong EEPROM/flash checksum, SIL parameter does not match its inverse";
                }
                case CDIDeviceErrorCodess.EC_ResUninitialized:
                {
                    return "Attempt to use a resource prior to its initialization";
                }
                // The default text is the same as for EC_AppUnknownError. By message alone, an
                // undefined value cannot be told apart from that member.
                default:
                {
                    return "An unknown or unspecific error occurred.";
                }
            }
        }




        ///<summary>
        ///Construtor
        ///</summary>
        public CDIErrorCodeHelper()
        {
        }

    }
}
