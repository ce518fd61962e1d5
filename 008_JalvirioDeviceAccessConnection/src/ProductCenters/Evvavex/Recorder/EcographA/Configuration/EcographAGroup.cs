/*
 * Describes one recorder group of this device type: a group type, lists of analog channel numbers
 * and ids, digital channel numbers, an optional list of original digital channel numbers, a curve
 * value and a raw byte array. The default constructor creates three of the lists empty and leaves
 * the original digital list null. Clone goes through the private copy constructor, which puts the
 * same numbers into new lists, turns a null source into an empty list for the three main lists but
 * keeps a null original digital list null, and copies the byte array into a fresh one.
 * Serialization passes to the base class and ignores SerializationException.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA.Configuration
{
    public sealed class EcographAGroup : RecorderGroupBase
    {
        #region Konstruktoren
        /// <summary>
        /// Creates the three channel lists empty; D_OriginalChannel_Nrs is left null, so readers
        /// must check it before use.
        /// </summary>
        public EcographAGroup():
            base()
        {
            this.A_Channel_Nrs = new List<UInt16>();
            this.A_Channel_Ids = new List<UInt16>();
            this.D_Channel_Nrs = new List<UInt16>();
        }

        /// <summary>
        /// Private and reached through Clone; each channel list becomes a new list with the same
        /// numbers, so changing the clone's lists leaves the original's alone.
        /// </summary>
        EcographAGroup(EcographAGroup orig) : base(orig)
        {
            this.A_Channel_Ids = new List<UInt16>();
            if (orig.A_Channel_Ids != null)
            {
                this.A_Channel_Ids.AddRange(orig.A_Channel_Ids);
            }

            this.A_Channel_Nrs = new List<UInt16>();
            if (orig.A_Channel_Nrs != null)
            {
                this.A_Channel_Nrs.AddRange(orig.A_Channel_Nrs);
            }

            this.D_Channel_Nrs = new List<UInt16>();
            if (orig.D_Channel_Nrs != null)
            {
                this.D_Channel_Nrs.AddRange(orig.D_Channel_Nrs);
            }

            // Unlike the three lists above, a null source stays null here instead of becoming an
            // empty list.
            if (orig.D_OriginalChannel_Nrs != null)
            {
                this.D_OriginalChannel_Nrs = new List<UInt16>(orig.D_OriginalChannel_Nrs);
            }

            this.Typ = orig.Typ;
            this.EnvelopeCurve = orig.EnvelopeCurve;
            
            // A null source and an empty source both give a zero-length array, so the clone's
            // DummyS is never null.
            if (orig.DummyS != null && orig.DummyS.Length > 0)
            {
                this.DummyS = new Byte[orig.DummyS.Length];
                Array.Copy(orig.DummyS, this.DummyS, orig.DummyS.Length);
            }
            else
            {
                this.DummyS = new Byte[0];
            }
        }
        #endregion

        #region Properties
		/// <summary>
		/// Gruppentyp.
		/// </summary>
        public UInt16 Typ
        {
            get;
            internal set;
        }

        /// <summary>
        /// Nummer des Analogkanals.
        /// </summary>
        public List<UInt16> A_Channel_Nrs
        {
            get;
            internal set;
        }

        public List<UInt16> A_Channel_Ids
        {
            get;
            internal set;
        }
        /// <summary>
        /// Digitalkanal.
        /// </summary>
        public List<UInt16> D_Channel_Nrs
        {
            get;
            internal set;
        }

        /// <summary>
        /// Digitalkanal.
        /// </summary>
        public List<UInt16> D_OriginalChannel_Nrs
        {
            get;
            internal set;
        }

        /// <summary>
        /// Kurvenform.
        /// </summary>
        public UInt16 EnvelopeCurve
        {
            get;
            internal set;
        }

        public Byte[] DummyS
        {
            get;
            internal set;
        }
        #endregion

        #region IClonableCmdValue Members
        public override object Clone()
        {
            return new EcographAGroup(this);
        }
        #endregion

        public override void Serialize(SerializationWriter sw)
        {
            try
            {
				// Only base state is written; Typ, the channel lists, EnvelopeCurve and DummyS are
				// not, and a SerializationException is swallowed.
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
