/*
 * Holds the analog channel settings this recorder model adds on top of its base channel, and lets
 * them be cloned and written to or read from a binary stream. Clone goes through a private copy
 * constructor: the base part is copied first, then each property here. Serialize and Deserialize
 * write and read the base part first and then the same fields in the same fixed order, so the two
 * methods must change together. Both methods swallow a SerializationException, so a failure
 * partway through leaves the remaining fields as they were.
 */
using System;
using System.Runtime.Serialization;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Channels;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA.Channels
{
    /// <summary>
    /// EcographAAnalogChannel
    /// </summary>
    public sealed class EcographAAnalogChannel : RecorderAnalogChannel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public EcographAAnalogChannel()
        {
        }

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="orig">Original</param>
		private EcographAAnalogChannel(EcographAAnalogChannel orig) : base(orig)
		{
			KKS_Description = orig.KKS_Description;
			ReferenzTemp = orig.ReferenzTemp;
			LowerScale = orig.LowerScale;
			UpperScale = orig.UpperScale;
			FilterTime = orig.FilterTime;
			Integration = orig.Integration;
			Resolution = orig.Resolution;
			Diff = orig.Diff;

			// A null, empty or one-byte array leaves the clone with an empty array; only arrays of
			// two or more bytes are copied over.
			if (orig.DummyS != null && orig.DummyS.Length > 1)
			{
				// A fresh array means the clone and the original do not share the buffer, so
				// changing bytes in one leaves the other unchanged.
				DummyS = new byte[orig.DummyS.Length];
				Array.Copy(orig.DummyS, DummyS, orig.DummyS.Length);
			}
			else
			{
				DummyS = new byte[0];
			}
		}

        /// <summary>
        /// ReferenzTemp
        /// </summary>
        public ushort ReferenzTemp { get; internal set; }

        /// <summary>
        /// LowerScale
        /// </summary>
        public float LowerScale { get; internal set; }

        /// <summary>
        /// UpperScale
        /// </summary>
        public float UpperScale { get; internal set; }

        /// <summary>
        /// FilterTime
        /// </summary>
        public uint FilterTime { get; internal set; }

        /// <summary>
        /// Integration
        /// </summary>
        public ushort Integration { get; internal set; }

        /// <summary>
        /// Resolution
        /// </summary>
        public ushort Resolution { get; internal set; }

        /// <summary>
        /// Diff
        /// </summary>
        public float Diff { get; internal set; }

        /// <summary>
        /// Dummy
        /// </summary>
        public byte[] DummyS { get; internal set; }

        /// <summary>
        /// KKS-Number of Channel
        /// </summary>
        public string KKS_Description { get; internal set; }

        /// <summary>
        /// Klonen
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // The copy constructor runs base(orig) before copying the fields declared here.
            return new EcographAAnalogChannel(this);
        }

		/// <summary>Serializes the object.</summary>
		/// <param name="sw">Writer.</param>
		public override void Serialize(SerializationWriter sw)
		{
			// If a SerializationException is thrown, it is caught and dropped, so the stream may
			// end up holding only the fields written before the failure.
			try
			{
				// The base fields come first; Deserialize reads base fields first too, and the
				// order and types of the writes below must match its reads one for one.
				base.Serialize(sw);
				sw.Write(KKS_Description);
				sw.Write(ReferenzTemp);
				sw.Write(LowerScale);
				sw.Write(UpperScale);
				sw.Write(FilterTime);
				sw.Write(Integration);
				sw.Write(Resolution);
				sw.Write(Diff);
				sw.Write(DummyS);
			}
			catch (SerializationException)
			{
			}
		}

		/// <summary>Deserializes the object.</summary>
		/// <param name="sr">Reader.</param>
		public override void Deserialize(SerializationReader sr)
		{
			// If a read throws a SerializationException, the fields already read keep their new
			// values and the later ones keep their old values.
			try
			{
				base.Deserialize(sr);
				KKS_Description = sr.ReadString();
				// Each read type matches its write: ushort, float, float, uint, ushort, ushort,
				// float, then the byte array.
				ReferenzTemp = sr.ReadUInt16();
				LowerScale = sr.ReadSingle();
				UpperScale = sr.ReadSingle();
				FilterTime = sr.ReadUInt32();
				Integration = sr.ReadUInt16();
				Resolution = sr.ReadUInt16();
				Diff = sr.ReadSingle();
				DummyS = sr.ReadByteArray();
 			}
			catch (SerializationException)
			{
			}
		}
    }
}
