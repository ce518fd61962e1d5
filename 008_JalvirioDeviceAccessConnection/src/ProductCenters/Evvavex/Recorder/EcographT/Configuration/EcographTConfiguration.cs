/*
 * Recorder configuration that adds a list of groups and a list of messages to
 * RecorderBasicConfiguration. A new instance starts with both lists empty, while Clone deep-copies
 * them by cloning each element. Serialize writes the base data, then Groups, then Messages, and
 * Deserialize reads in that same order, so both must change together. Both catch
 * SerializationException and drop it, so a failed read or write leaves the object partly filled
 * with no error to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;
using Jalvirio.DeviceAccess.Connection.Shared;
using Jalvirio.Shared.Serialization;
using System.Runtime.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT.Configuration
{
    /// <summary>
    /// This class implements a Recorder E4 Configuration.
    /// </summary>
    public sealed class EcographTConfiguration : RecorderBasicConfiguration
    {
        public EcographTConfiguration()
        {
            Groups = new List<EcographTGroup>();
            Messages = new List<EcographTMessage>();
        }
		/// <summary> Initializes a new instance of the <see cref="EcographTConfiguration"/> class by copying values from the passed instance.</summary>
		/// <param name="orig">The instance from which to copy the values.</param>
        private EcographTConfiguration(EcographTConfiguration orig)
            : base(orig)
        { 
            // The private constructor does not chain to the public one. When orig has a null list,
            // the copy's list stays null rather than empty.
            if (orig.Groups != null)
            {
                this.Groups = new List<EcographTGroup>();
                // Each group is cloned, not shared. An element whose clone is not an
                // EcographTGroup is added as null by the as cast.
                orig.Groups.ForEach(group => this.Groups.Add(group.Clone() as EcographTGroup));
            }
            
            if (orig.Messages != null)
            {
                this.Messages = new List<EcographTMessage>();
                orig.Messages.ForEach(message => this.Messages.Add(message.Clone() as EcographTMessage));
            }
        }
        public List<EcographTGroup> Groups { get; internal set; }
        public List<EcographTMessage> Messages { get; internal set; }

        /// <summary>
        /// Retrieves the programs sub type.
        /// </summary>
        /// <param name="programName"> Is used to extract needed information.</param>
        /// <returns> Returns a <see cref="DeviceClientBase.DeviceSubTypeKeys"/></returns>
        internal static DeviceClientBase.DeviceSubTypeKeys GetSubType(string programName)
        {
            // Null, empty or two-character names return None before programName[2] is indexed,
            // which avoids an out-of-range access.
            if (String.IsNullOrEmpty(programName) || programName.Length < 3)
                return DeviceClientBase.DeviceSubTypeKeys.None;

            // The switch has only a default branch, so every input ends in None; recognised sub
            // types need case labels for the third character.
            switch (programName[2])
            {
                default: return DeviceClientBase.DeviceSubTypeKeys.None;
            }
        }

        public override object Clone()
        {
            return new EcographTConfiguration(this);
        }
        /// <summary>
        /// Groups and Messages are passed as list objects, so their default ToString is printed,
        /// not the elements.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}, Groups: {1}, Messages: {2}", base.ToString(), Groups, Messages);
        }

        public override void Serialize(Jalvirio.Shared.Serialization.SerializationWriter sw)
        {
            try
            {
                base.Serialize(sw);

                // Written after the base data; Deserialize must read Groups then Messages in this
                // same order.
                sw.Write(Groups);
                sw.Write(Messages);

            }
            catch (SerializationException)
            {
            }

        }

        public override void Deserialize(Jalvirio.Shared.Serialization.SerializationReader sr)
        {
            try
            {
                base.Deserialize(sr);
                // The as cast gives null if ReadList returns a different list type, so Groups can
                // be null after deserializing.
                Groups = sr.ReadList<EcographTGroup>() as List<EcographTGroup>;
                this.Messages = sr.ReadList<EcographTMessage>() as List<EcographTMessage>;
            }
            catch (SerializationException)
            {
            }
		}
	}
}
