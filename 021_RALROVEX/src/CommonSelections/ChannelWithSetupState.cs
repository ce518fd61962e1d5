namespace Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections
{
	using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
	using Jalvirio.Fdm.Common.Interfaces.TemplateService;

	/// <summary>
	/// Combine a channel and the templated state of it
	/// </summary>
	public class ChannelWithSetupState
	{
		/// <summary>
		/// Simple constructor
		/// </summary>
		/// <param name="channel">The channel this is for</param>
		public ChannelWithSetupState(IChannel channel)
		{
		    Channel = channel;
		}

		/// <summary>
		/// Get the associated channel
		/// </summary>
		public IChannel Channel { get; private set; }

		/// <summary>
		/// Get or set the updated setup state based on selections made
		/// </summary>
		public IChannelSetUpState ChannelState { get; set; }

	}
}
