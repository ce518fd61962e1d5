using System.Runtime.InteropServices;

namespace Jalvirio.DeviceAccess.Communication.ESS
{
    /// <summary>
    /// ESS Messaging Confirmation
    /// </summary>
    public struct ESSConfirmation
    {
        /// <summary>
        /// BlockIndex is 0
        /// </summary>
        public byte BlockIndex;

        /// <summary>
        /// ParameterIndex is 15
        /// </summary>
        public byte ParameterIndex;

        /// <summary>
        /// SubIndex is 1
        /// </summary>
        public byte SubIndex;
        
        /// <summary>
        /// 0 for no Error
        /// </summary>
        public byte Error;

        /// <summary>
        /// Not used
        /// </summary>
        public byte Length;

        /// <summary>
        /// Service Type *3*
        /// </summary>
        public byte ServiceType;

        /// <summary>
        /// Not set here
        /// </summary>
        public byte Dummy1;

        /// <summary>
        /// Not set here
        /// </summary>
        public byte Dummy2;

        /// <summary>
        /// Time to receive confirmation in ms
        /// </summary>
        public uint TimeDiff;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        public byte[] Data;
    }
}
