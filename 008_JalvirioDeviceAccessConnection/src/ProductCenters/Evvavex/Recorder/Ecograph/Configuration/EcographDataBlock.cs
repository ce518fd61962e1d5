using System;
using System.Runtime.Serialization;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;
using Jalvirio.Shared.Serialization;
namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph.Configuration
{
	/// <summary>
	/// Data block
	/// </summary>
	/// <version>2.1.2</version>
	/// <since>2.1.2</since>
	public sealed class EcographDataBlock : RecorderDataBlockBase
	{
		#region private Members
		[Flags]
		internal enum EcographDataKeys : byte {
			Analog = 0x40,
			AnalogMinMax = 0x40 | 0x10,
			AnalogHighSpeed = 0x40 | 0x20,
			AnalogSingle = 0x80,
			AnalogSingleHihgSpeed = 0x80 | 0x40,
			ReportValues = 0x08,
			TextMessage = 0x10,
			SysMessage = 0x18,
			Digital = 0x20
		}
		#endregion

		#region constructor
        /// <summary>
        /// empty contructor
        /// </summary>
        public EcographDataBlock() {
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="blockNr">The block nr.</param>
        public EcographDataBlock(ushort blockNr)
        {
            Number = blockNr;
        }
		#endregion

		#region properties
        
		public Byte LengthDsl { get; internal set; }
		/// <summary>
		/// difference to old time 
		/// </summary>
		public TimeSpan DiffTime { get; internal set; }
		#endregion

		#region ICoolable
		///<summary>
		/// Clones this EcographDataBlock instance.
		///</summary>
		///<returns>
		/// A clone of this Instance.
		/// </returns>
		public override object Clone() {
			return new EcographDataBlock(this);
		}
		#endregion

		#region private

		/// <summary>Initializes a new instance of the <see cref="EcographDataBlock"/> class.</summary>
		/// <param name="orig">The original.</param>
		private EcographDataBlock(EcographDataBlock orig) : base(orig) {
			LengthDsl = orig.LengthDsl;
			DiffTime = orig.DiffTime;
		}
		#endregion private
		
        #region Serializable

		public override void Serialize(SerializationWriter sw) {
			try {
				base.Serialize(sw);
			}
			catch (SerializationException) {
				// ignored because earlier format did not contain the expected data
			}
		}

		/// <summary>Deserializes the specified sr.</summary>
		/// <param name="sr">The sr.</param>
		public override void Deserialize(SerializationReader sr) {
			try {
				base.Deserialize(sr);
			}
			catch (SerializationException) {
				// ignored because earlier format did not contain the expected data
			}
		}
		#endregion Serializable
	}
}
