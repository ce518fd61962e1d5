namespace Jalvirio.DeviceAccess.Communication.CDI.Shared
{
    public enum CDIErrorCodes : uint
    {
        Ok = 0,

        /// <summary>
        ///  Failed to find engine IEngine
        /// </summary>
        ERROR_FAILED_TO_FIND_ENGINE = 0x80000001,

        // CDI error codes
        // CMIIerr.h
        // Init error Engine is exists and start before
        // Start error Engine is exists and read communication type before
        INIT_COMMUNICATION_ERROR_ENGINE_STARTED = 0x80000001,
        // Start error Engine is exists and is stopped                
        START_ERROR_ENGINE_ALREADY_STARTED = 0x80000001,
        START_ERROR_COM_PORT_IN_USE = 0x80000002,
        START_ERROR_COM_PORT_DOES_NOT_EXIST = 0x80000004,
        START_ERROR_CREATING_LOGFILE_FAILED = 0x80000008,
        START_ERROR_INVALID_BAUDRATE = 0x00000001,
        // Stop error Engine is exists and is stopped        
        STOP_ERROR_ENGINE_ALREADY_STOPPED = 0x80000003,
        SET_GET_PARAMETER_ERROR_ENGINE_NOT_STARTED = 0x80000005,
        SET_GET_PARAMETER_ERROR_TIMEOUT_RESPONSE = 0x80000006,
        SET_GET_PARAMETER_ERROR_FRAMING_ERROR = 0x80000007,
        SET_GET_PARAMETER_ERROR_CRC_ERROR = 0x80000008,
        SET_GET_PARAMETER_ERROR_TID_MISMATCH = 0x8000000A,
        SET_GET_PARAMETER_ERROR_CID_MISMATCH = 0x80000011,
        SET_GET_PARAMETER_ERROR_NOT_ALLOWED_CID_BIT = 0x0800000C,
        SET_GET_PARAMETER_ERROR_MAX_LENGTH_EXCEEDED = 0x00000002,

        /*
         * 
         * CMIIerr.h with 0x10000000 to be set, if the request for the browsed property failed
         * 
        */
        SET_GET_PARAMETER_ERROR_REQUEST_GET_FAILED = 0x10000000,
        SET_GET_PARAMETER_ERROR_REQUEST_SET_FAILED = 0x10000001,

        // CDIUSBerr
        USB_ERR_NO_DEVICES_FOUND = 0x90000001,
        USB_ERR_NULL_POINTER = 0x90000002,
        USB_ERR_CLOSING_ALL_DEVICES = 0x90000003,
        USB_ERR_DEVICE_MISMATCHED = 0x90000004,
        USB_ERR_DEVICE_DISCONNECTED = 0x90000005,

        // CDITCPIPerr.h
        // CDI TCPIP error codes
        CDI_TCPIP_ERR_WIN_SOCKET_NOT_FOUND = 0xA0000000,
        CDI_TCPIP_ERR_INVALID_IPADDRESS_OR_HOSTNAME = 0xA0000001,
        CDI_TCPIP_ERR_FAILED_CONNECTING_TO_DEVICE = 0xA0000002,

        // CDI serial errors
        // MODEM Errors (0x0000XX00) only in case of V5.20.00 of CDI Engine. Bit 5 (0x0000XX20) is always set to '0'.
        E_COMM_MODEM_READ_TIMEOUT_ERROR = 0xD0,
        E_COMM_MODEM_BUSY_ERROR = 0xD1,
        E_COMM_MODEM_NOCARRIER_ERROR = 0xD2,
        E_COMM_MODEM_RING_ERROR = 0xD3,
        E_COMM_MODEM_WRITE_ERROR = 0xD4,
        E_COMM_MODEM_NOTAVAILABLE_ERROR = 0xD5,
        E_COMM_MODEM_USERCOMMAND_ERROR = 0xD6,
        E_COMM_MODEM_SWITCHTODECIMAL_ERROR = 0xD7,
        E_COMM_MODEM_UNKNOWNSTATE_ERROR = 0xD8,
        E_COMM_MODEM_INIT_TIMEOUT_ERROR = 0xD9,
        E_COMM_MODEM_INIT_EXCEPTION_ERROR = 0xDA,

        // Read/write errors of newer CDI engines; their numbers are not known from CMIIerr.h,
        // these are free numbers of the same range.
        SET_GET_PARAMETER_ERROR = 0x8000000B,
        SET_GET_PARAMETER_ERROR_CONNECTION_LOST = 0x80000009,
        SET_GET_PARAMETER_ERROR_MINIMUM_CID_MISMATCH = 0x80000012,
        SET_GET_PARAMETER_RESULT_ADI_COMM_ERROR = 0x8000000C
    }
}
