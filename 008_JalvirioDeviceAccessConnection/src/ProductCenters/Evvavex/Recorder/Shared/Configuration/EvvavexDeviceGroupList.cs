/*
 * Holds recorder group configurations in a List that Clone copies element by element through the
 * private constructor, taking each element's own Clone result cast back to T. The two lookups scan
 * in list order and return the first match, or null when nothing matches.
 */
using System;
using System.Collections.Generic;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration
{
    public sealed class EvvavexDeviceGroupList<T> : List<T>, ICloneable
        where T : RecorderGroupBase
    {
        public EvvavexDeviceGroupList()
        {
        	
        }
        
        private EvvavexDeviceGroupList(EvvavexDeviceGroupList<T> orig)
        {
            foreach (T rcGroupConfig in orig)
            {
                base.Add((T)rcGroupConfig.Clone());
            }
        }

        /// <summary>
        /// A null name returns null before the scan; otherwise string.Equals compares ordinally and
        /// case-sensitively.
        /// </summary>
        public RecorderGroupBase GetChannelByName(string name)
        {
            if (name == null)
            {
                return null;
            }

            foreach (T gl in this)
            {
                if (gl.Name.Equals(name))
                {
                    return gl;
                }
            }
            return null;
        }
        
        public RecorderGroupBase GetChannelByNumber(ushort number)
        {
            foreach (T gl in this)
            {
                if (gl.Number == number)
                {
                    return gl;
                }
            }
            return null;
        }
        
        public object Clone()
        {
            return new EvvavexDeviceGroupList<T>(this);
        }
    }
}
