/*
 * Common abstract base for DataManager clients that only forwards its constructors to
 * DeviceClientBase and adds a finalizer.
 */
using Jalvirio.DeviceAccess.Communication;
using Jalvirio.DeviceAccess.Connection.Shared;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager
{
    public abstract class DataManagerClientBase : DeviceClientBase
    {
        #region Construction
        protected DataManagerClientBase(IDeviceCommunication communication)
            : base(communication)
        {
        }

        protected DataManagerClientBase(string name)
            : base(name)
        {
        }

        /// <summary>
        /// Passes an empty name to the name constructor.
        /// </summary>
        protected DataManagerClientBase()
            : this("")
        {
        }

        ~DataManagerClientBase()
        {
            // Cleanup at finalization goes through the same Dispose path that callers use.
            Dispose();
        }
        #endregion
    }
}
