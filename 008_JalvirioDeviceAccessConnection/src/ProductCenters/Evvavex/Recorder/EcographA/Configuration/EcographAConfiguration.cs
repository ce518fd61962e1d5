/*
 * Describes one recorder configuration of this device type on top of the shared basic
 * configuration: message and limit counts, lists of groups and messages, range limits and ids, and
 * a raw byte array. Clone builds a copy through the private copy constructor, which copies every
 * value, puts the original group and message objects into new lists and copies the byte array into
 * a fresh one. Serialize and Deserialize pass straight to the base class and drop any
 * SerializationException, so these overrides neither write nor read the properties declared here.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA.Configuration
{
    public sealed class EcographAConfiguration : RecorderBasicConfiguration
	{
        #region Konstruktoren
		/// <summary>
		/// Starts with empty group and message lists so callers can add to them at once; Dummy
		/// stays null until it is set.
		/// </summary>
		public EcographAConfiguration()
		{
            this.Groups = new List<EcographAGroup>();
            this.Messages = new List<EcographAMessage>();
		}

		/// <summary>
		/// Private and reached through Clone; runs the base copy first, then copies the values
		/// declared in this class.
		/// </summary>
		EcographAConfiguration(EcographAConfiguration orig)
			: base(orig)
		{
            this.MaxLimitCount = orig.MaxLimitCount;
            this.SystemMessageCount = orig.SystemMessageCount;
            this.LimitMessageCount = orig.LimitMessageCount;
			this.StateMessageCount = orig.StateMessageCount;
            
            // The clone gets new lists, so adding or removing items on it leaves the original's
            // lists alone, but the items are the same group and message objects, so editing one
            // item shows in both; a null source list gives an empty list.
            this.Groups = new List<EcographAGroup>();
            if (orig.Groups != null)
            {
			    this.Groups.AddRange(orig.Groups);
            }

            this.Messages = new List<EcographAMessage>();
            if (orig.Messages != null)
            {
                this.Messages.AddRange(orig.Messages);
            }

            this.MemoryMode = orig.MemoryMode;
            this.MessageLength = orig.MessageLength;
	        this.MessageOffset = orig.MessageOffset;
            this.BeginRangeNorm = orig.BeginRangeNorm;
            this.EndRangeNorm = orig.EndRangeNorm;
            this.UnderRangeLimit = orig.UnderRangeLimit;
            this.OverRangeLimit = orig.OverRangeLimit;
            this.UnderRangeId = orig.UnderRangeId;
            this.OverRangeId = orig.OverRangeId;
            this.InvalidId = orig.InvalidId;

            // A null source and an empty source both give a zero-length array, so the clone's
            // Dummy is never null even when the original's was; a default-constructed instance
            // still has a null Dummy.
            if (orig.Dummy != null && orig.Dummy.Length > 0)
            {
                this.Dummy = new Byte[orig.Dummy.Length];
                Array.Copy(orig.Dummy, this.Dummy, orig.Dummy.Length);
            }
            else
            {
				this.Dummy = new Byte[0];
            }
		}
		#endregion

		#region Eigenschaften
		internal UInt16 MaxLimitCount
		{
			get;
			set;
		}

        public List<EcographAGroup> Groups
        {
            get;
            internal set;
        }

        public List<EcographAMessage> Messages
        {
            get;
            internal set;
        }

        public UInt16 SystemMessageCount
        {
            get;
            internal set;
        }

		public UInt16 LimitMessageCount
		{
			get;
			set;
		}

		public UInt16 StateMessageCount
		{
			get;
            set;
		}

        public UInt16 MemoryMode
        {
            get;
            set;
        }

        public UInt16 MessageLength
        {
            get;
            set;
        }

        public UInt16 MessageOffset
        {
            get;
            set;
        }

        public Int16 BeginRangeNorm
        {
            get;
            set;
        }

        public Int16 EndRangeNorm
        {
            get;
            set;
        }

        public Int16 UnderRangeLimit
        {
            get;
            set;
        }

        public Int16 OverRangeLimit
        {
            get;
            set;
        }

        public Int16 UnderRangeId
        {
            get;
            set;
        }

        public UInt16 OverRangeId
        {
            get;
            set;
        }

        public Int16 InvalidId
        {
            get;
            set;
        }

        public Byte[] Dummy
        {
            get;
            set;
        }
	    #endregion

        #region IClonableCmdValue Members
		public override object Clone()
		{
			return new EcographAConfiguration(this);
		}
		#endregion

        public override void Serialize(SerializationWriter sw)
        {
            try
            {
				// Only base state is written; a SerializationException is caught and ignored,
				// leaving the writer with whatever the base wrote before the failure.
				base.Serialize(sw);
            }
            catch (SerializationException)
            {
                // Nix!
            }
        }

        public override void Deserialize(SerializationReader sr)
        {
            try
            {
                base.Deserialize(sr);
            }
            catch (SerializationException)
            {
                // Nix!
            }
        }
	}
}
