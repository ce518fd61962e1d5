/*
 * A list of device configurations that copies deeply, cloning each element through ICloneable, and
 * tests membership by CompareTo rather than by reference.
 */
#region

using System;
using System.Collections.Generic;

#endregion

namespace Jalvirio.DeviceAccess.Connection.Shared.Configuration
{
    public class IDeviceConfigurationList : List<IDeviceConfiguration>, ICloneable
    {
        #region constructor's

        public IDeviceConfigurationList()
        {
        }

        private IDeviceConfigurationList(IDeviceConfigurationList orig)
        {
            // Each element must implement ICloneable; if a clone is not an IDeviceConfiguration,
            // the as cast adds null to the copy.
            orig.ForEach(config => Add(((ICloneable) config).Clone() as IDeviceConfiguration));
        }

        #endregion

        #region methods

        /// <summary>
        /// Hides List.Exists(Predicate). A match is any item whose CompareTo returns 0, so distinct
        /// but equal instances count. Null input gives false.
        /// </summary>
        public new bool Exists(IDeviceConfiguration config)
        {
            if (config == null)
            {
                return false;
            }

            foreach (IDeviceConfiguration item in this)
            {
                if (item.CompareTo(config) == 0)
                {
                    return true;
                }
            }

            return false;
        }

        public object Clone()
        {
            return new IDeviceConfigurationList(this);
        }

        #endregion
    }
}
