using System;
using Jalvirio.DeviceAccess.Communication;
using Jalvirio.DeviceAccess.Connection.Shared.MassStorage;
using Jalvirio.DeviceAccess.Connection.Shared;
using Jalvirio.DeviceAccess.Communication.CDI.Detection;
using System.IO.Ports;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM_RSG45
{
    /// <summary>
    /// Client for the MemographM_RSG45 recorder.
    /// </summary>
    public sealed class MemographM_RSG45Client : RecorderClientBase3
    {
        #region fields

        private MemographM_RSG45StorageInterpreter mStorageInterpreter;

        #endregion fields

        #region Constructors


        /// <summary>
        /// Initializes a new instance of the <see cref="MemographM_RSG45Client"/> class.
        /// </summary>
        /// <param name="communication"></param>
        public MemographM_RSG45Client(IDeviceCommunication communication)
            : base(communication)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MemographM_RSG45Client"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        public MemographM_RSG45Client(string name)
            : base(name)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MemographM_RSG45Client"/> class.
        /// </summary>
        public MemographM_RSG45Client()
            : this(String.Empty)
        {
        }

        ~MemographM_RSG45Client()
        {
            Dispose();
        }
        #endregion constructor

        /// <summary>
        /// Gets the key to send with GetBoardInfo and which is returned with GetDeviceList.
        /// It is used to find suitable plug-in assemblies.
        /// </summary>
        /// <value>The device key.</value>
        public override DeviceTypeKeys DeviceKey
        {
            get { return DeviceTypeKeys.MemographM_RSG45; }
        }

        /// <summary>
        /// Determines if the specified device is supported.
        /// </summary>
        /// <param name="moduleId">The module id.</param>
        /// <param name="version">The version of the device.</param>
        /// <returns>
        /// 	<c>true</c> if the device is supported, otherwise <c>false</c>.
        /// </returns>
        protected override bool IsDeviceSupported(string moduleId, Version version)
        {
            try
            {
                if (string.IsNullOrEmpty(moduleId))
                    return false;

                CDIModuleIds id = (CDIModuleIds)Enum.Parse(typeof(CDIModuleIds), moduleId);
                return id == CDIModuleIds.MemographM_RSG45;
            }
            catch (Exception)
            {
                return false;
            }
        }



        /// <summary>
        /// Gets the MassStorageInterpreter.
        /// </summary>
        /// <value>The MassStorageInterpreter.</value>
        protected override IMassStorageInterpreter StorageInterpreter
        {
            get
            {
                if (mStorageInterpreter == null)
                {
                    mStorageInterpreter = new MemographM_RSG45StorageInterpreter();
                }
                return mStorageInterpreter;
            }
        }

        /// <summary>
        /// Gets the mass storage client.
        /// </summary>
        /// <value>The mass storage client.</value>
        private MemographM_RSG45StorageInterpreter MassStorageInterpreter
        {
            get { return (MemographM_RSG45StorageInterpreter)StorageInterpreter; }
        }

        /// <summary>
        /// Gets the serial default port.
        /// </summary>
        /// <value>The serial default port.</value>
        public override SerialPort SerialDefaultPort
        {
            get
            {
                return new SerialPort
                {
                    PortName = "COM1",
                    BaudRate = 115200,
                    DataBits = 8,
                    ReadTimeout = 500,
                    Parity = Parity.None,
                    StopBits = StopBits.One
                };
            }
        }

        /// <summary>
        /// Gets a value indicating whether [online mass storage] read is allowed.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [online mass storage read allowed]; otherwise, <c>false</c>.
        /// </value>
        public override bool IsOnlineMassStorageReadAllowed
        {
            get
            {
                return true;
            }
        }
    }
}
