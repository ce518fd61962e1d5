/*
 * Holds one recorder data block of this device type, adding a length byte and a time difference to
 * the shared block data, and defines the bit keys for data record types. Cloning copies both
 * values through the private copy constructor; serialization passes to the base class and ignores
 * SerializationException.
 */
using System;
using System.Runtime.Serialization;

using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA.Configuration
{
	#region Types
	public sealed class EcographADataBlock : RecorderDataBlockBase
	{
        /// <summary>
        /// Several keys share bits: 0x50, 0x60 and 0xC0 all contain 0x40, so a HasFlag(Analog) test
        /// is also true for AnalogMinMax, AnalogHighSpeed and AnalogSingleHihgSpeed, and SysMessage
        /// 0x18 contains both ReportValues 0x08 and TextMessage 0x10; compare whole values when one
        /// exact kind is needed.
        /// </summary>
        [FlagsAttribute]
        internal enum EcographADataKeys : byte
        {
            Analog = 0x40,              // 64
            AnalogMinMax = 0x50,        // 80
            AnalogHighSpeed = 0x60,     // 96
            AnalogSingle = 0x80,        // 128
            AnalogSingleHihgSpeed = 0xC0,   // 192
            ReportValues = 0x08,         // 8
            TextMessage = 0x10,          // 16
            SysMessage = 0x18,           // 24
            Digital =    0x20,             // 32
        }

		public EcographADataBlock()
		{
		}

		/// <param name="blockNr">Datenblocknummer.</param>
		public EcographADataBlock(UInt16 blockNr)
			: this()
		{

			this.Number = blockNr;
		}

		EcographADataBlock(EcographADataBlock orig)
			: base(orig)
		{
			this.LengthDsl = orig.LengthDsl;
			this.DiffTime = orig.DiffTime;
		}

		#region Properties
		public Byte LengthDsl
		{
			get;
			internal set;
		}

		public TimeSpan DiffTime
		{
			get;
			internal set;
        }
		#endregion

		#region IClonableCmdValue Members
		public override object Clone()
		{
			return new EcographADataBlock(this);
		}
		#endregion

        public override void Serialize(Jalvirio.Shared.Serialization.SerializationWriter sw)
        {
            try
            {
				base.Serialize(sw);
            }
            catch (SerializationException)
            {
                // Nix!
            }
        }

        public override void Deserialize(Jalvirio.Shared.Serialization.SerializationReader sr)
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
	#endregion
}
