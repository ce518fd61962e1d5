/*
 * A list of device clients with linear lookups by Guid id or by name, also offered as indexers.
 * Each lookup returns the first match or null.
 */
using System;
using System.Collections.Generic;

namespace Jalvirio.DeviceAccess.Connection.Shared
{
    public class DeviceClientList : List<IDeviceClient>
    {
        public IDeviceClient GetDeviceClientById(Guid id)
        {
            for (int i = 0; i < this.Count; i++)
            {
                // CompareTo returning 0 means the two Guids are equal.
                if (this[i].Id.CompareTo(id) == 0)
                {
                    return this[i];
                }
            }
            return null;
        }

        public IDeviceClient GetDeviceClientByName(String name)
        {
            // A null name returns null at once, so clients without a name are never matched by
            // this lookup.
            if (name == null)
            {
                return null;
            }
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].Name != null && this[i].Name == name)
                {
                    return this[i];
                }
            }
            return null;
        }

        /// <summary>
        /// These indexers sit beside the inherited int indexer; unlike it, a lookup that finds
        /// nothing returns null instead of throwing.
        /// </summary>
        public IDeviceClient this[Guid guid]
        {
            get { return GetDeviceClientById(guid); }
        }

        public IDeviceClient this[String name]
        {
            get { return GetDeviceClientByName(name); }
        }
    }
}
