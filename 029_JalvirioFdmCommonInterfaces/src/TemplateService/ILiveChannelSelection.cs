namespace Jalvirio.Fdm.Common.Interfaces.TemplateService
{
	using System;
	using System.Runtime.Serialization;

	using Jalvirio.Fdm.LiveDataInterfaces;

	public interface ILiveChannelSelection : ISerializable, ICloneable
	{
		/// <summary>
		/// Gets the <see cref="Jalvirio.Fdm.LiveDataInterfaces.ILiveChannel"/> this 
		/// <c>ILiveChannelSelection</c> object contains its data of.
		/// </summary>
		ILiveChannel LiveChannel { get; }

		/// <summary>
		/// Gets or sets the channel setup.
		/// </summary>
		/// <value>
		/// The <c>ChannelSetUp</c> contains all information that is needed to visualize this 
		/// <c>ILiveChannelSelection</c> object, e.g. color, line-width etc.
		/// </value>
		IChannelSetUpState ChannelSetUp { get; set; }
	}
}
