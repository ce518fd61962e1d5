/*
 * Holds recorder message configurations in a List that Clone copies element by element, each
 * through its own Clone cast back to T; GetChannelByNumber scans in order and returns the first
 * entry whose Number equals the argument, or null when none does.
 */
using System;
using System.Collections.Generic;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration
{
    public sealed class EvvavexDeviceMessageList<T> : List<T>, ICloneable
        where T : RecorderMessageBase
    {
        public EvvavexDeviceMessageList()
        {
        	
        }
        
        private EvvavexDeviceMessageList(EvvavexDeviceMessageList<T> orig)
        {
            foreach (T rcMessageConfig in orig)
            {
                base.Add((T)rcMessageConfig.Clone());
            }
        }
        
        public RecorderMessageBase GetChannelByNumber(ushort number)
        {
            foreach (T ml in this)
            {
                if (ml.Number == number)
                {
                    return ml;
                }
            }
            return null;
        }
        
        public object Clone()
        {
            return new EvvavexDeviceMessageList<T>(this);
        }
    }
}
