using System.Runtime.Serialization;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Channels;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA.Channels
{
    /// <summary>
    /// EcographAAnalogValue
    /// </summary>
    public sealed class EcographAAnalogValue : RecorderAnalogValue
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public EcographAAnalogValue()
        {
        }

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="orig">Original</param>
		private EcographAAnalogValue(EcographAAnalogValue orig) : base(orig)
		{
			IsHighSpeed = orig.IsHighSpeed;
		}

        /// <summary>
        /// Is high speed
        /// </summary>
        public bool IsHighSpeed { get; internal set; }

		/// <summary>
		/// Klonen
		/// </summary>
		/// <returns></returns>
		public override object Clone()
        {
            return new EcographAAnalogValue(this);
        }

		/// <summary>
		/// To string
		/// </summary>
		/// <returns>String</returns>
		public override string ToString()
		{
			return $"{base.ToString()}, IsHighSpeed: {IsHighSpeed}";
		}

		/// <summary>Serializes the object.</summary>
		/// <param name="sw">Writer.</param>
		public override void Serialize(SerializationWriter sw)
		{
			try
			{
			    base.Serialize(sw);

			    sw.Write(IsHighSpeed);
			}
			catch (SerializationException)
			{
			}
		}

		/// <summary>Deserializes the object.</summary>
		/// <param name="sr">Reader.</param>
		public override void Deserialize(SerializationReader sr)
		{
			try
			{
			    base.Deserialize(sr);

			    IsHighSpeed = sr.ReadBoolean();
			}
			catch (SerializationException)
			{
			}
		}
    }
}
