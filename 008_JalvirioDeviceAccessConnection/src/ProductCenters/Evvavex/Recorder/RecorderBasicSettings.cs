/*
 * Keeps a set of recorder option keys, which can be checked with Exists, changed with Add and
 * Remove, and written to or read from a fast serializer stream as a list. The options string
 * passed to the public constructor is only stored in AsString. The key set starts empty and
 * changes only through Add, Remove or Deserialize. Clone gives a new instance that holds its own
 * copy of the keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder
{
    public sealed class RecorderBasicSettings : IFastSerializer, ICloneable
    {
        /// <summary>
        /// A List used as a set. Add never stores a key twice, so the single removal in Remove
        /// takes the key out entirely.
        /// </summary>
        private List<RecorderOptionKeys> existingOptionKeys = new List<RecorderOptionKeys>();

        public RecorderBasicSettings(string options)
        {
            AsString = options;
        }

        private RecorderBasicSettings(RecorderBasicSettings orig)
        {
            // Each key is added to this instance's own list, so a later Add or Remove on the clone
            // does not change the original's set.
            orig.existingOptionKeys.ForEach(o => existingOptionKeys.Add(o));
        }

        public string AsString { get; private set; }

        public bool Exists(RecorderOptionKeys key)
        {
            return existingOptionKeys.Contains(key);
        }

        public void Add(RecorderOptionKeys key)
        {
            // Adding a key that is already present does nothing. For example, Add(CommCard) called
            // twice leaves one CommCard entry.
            if (Exists(key))
            {
                return;
            }

            existingOptionKeys.Add(key);
        }

        public void Remove(RecorderOptionKeys key)
        {
            // Removing a key that is not present does nothing.
            if (!Exists(key))
            {
                return;
            }

            existingOptionKeys.Remove(key);
        }

        public override string ToString()
        {
            return string.Format("ExistingOptionKeys: {0}", existingOptionKeys);
        }

        public enum RecorderOptionKeys
        {
            Slot1_AnalogCard,
            Slot2_AnalogCard,
            Slot3_AnalogCard,
            Slot4_AnalogCard,
            Slot5_AnalogCard,
            Slot5_DigitalCard,
            Slot3_DigitalCard_1Input,
            Slot3_DigitalCard_3Inputs,
            PowerSupply_DigitalInputs,
            Anybus_ProfibusDP,
            Anybus_ModbusRTU,
            Anybus_ModbusETH,
            CommCard,
            DisplayTyp,
            DisplayTyp_TFT800x480,
            Screensaver
        }

        #region IFastSerializer
        public void Serialize(SerializationWriter sw)
        {
            try
            {
                // If writing throws a SerializationException, it is caught here and the caller
                // sees no error.
                sw.Write(existingOptionKeys);
            }
            catch (SerializationException)
            {
            }
        }

        public void Deserialize(SerializationReader sr)
        {
            try
            {
                // Replaces the whole key set with the list read from the stream. If reading throws
                // a SerializationException, the assignment is skipped and the previous keys stay
                // in place.
                existingOptionKeys = sr.ReadList<RecorderOptionKeys>() as List<RecorderOptionKeys>;
            }
            catch (SerializationException)
            {
            }
        }
        #endregion // Serialization

        #region ICloneable
        public object Clone()
        {
            return new RecorderBasicSettings(this);
        }
        #endregion // ICloneable
    } // RecorderBasicSettings
}
