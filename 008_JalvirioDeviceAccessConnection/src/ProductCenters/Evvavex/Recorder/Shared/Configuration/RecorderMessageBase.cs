using System;
using System.Runtime.Serialization;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration
{
	/// <summary>
	/// Message Base class used by all Recorder message configurations in the system.
	/// This is an alarm or message system information.
	/// If a user need additional information within the message container this class should inherited if possible.
	/// This base class is extendable used by all available recorder devices within the system.
	/// </summary>
    public abstract class RecorderMessageBase : ICloneable, IFastSerializer
	{
		/// <summary>
		/// Clone this instance.
		/// </summary>
		/// <returns>Object</returns>
		public abstract Object Clone();
		/// <summary>
		/// RecorderMessageBase Parameterless Constructor.
		/// </summary>
		protected RecorderMessageBase()
		{
			
		}
		/// <summary>
		/// RecorderMessageBase Clone Constructor.
		/// </summary>
		/// <param name="orig">Message to clone</param>
		protected RecorderMessageBase(RecorderMessageBase orig)
		{
			Number = orig.Number;
			Text = orig.Text;
		}
		/// <summary>
		/// Membership number.
		/// </summary>
		public UInt16 Number { get; set; }
		/// <summary>
		/// Message text.
		/// </summary>
		public String Text { get; set; }

		/// <summary>
		/// string representation of this instance.
		/// </summary>
		/// <returns>string</returns>
		public override string ToString()
		{
			return string.Format("Number: {0}, Text: {1}", Number, Text);
		}
		/// <summary>
		/// Serializes the specified sw.
		/// </summary>
		/// <param name="sw">The SerializationWriter.</param>
		/// <exception cref="System.Runtime.Serialization.SerializationException"></exception>
		public virtual void Serialize(SerializationWriter sw)
		{
			try
			{
				sw.Write(Number);
				sw.Write(Text);
			}
			catch (SerializationException)
			{
				//Exception handled in store on higher level.
			}
		}
		/// <summary>
		/// Deserializes the specified sr.
		/// </summary>
		/// <param name="sr">The SerializationReader.</param>
		/// <exception cref="System.Runtime.Serialization.SerializationException"></exception>
		public virtual void Deserialize(SerializationReader sr)
		{
			try
			{
				Number = sr.ReadUInt16();
				Text = sr.ReadString();
			}
			catch (SerializationException)
			{
				//Exception handled in storeon higher level.
			}
		}
	}
}
