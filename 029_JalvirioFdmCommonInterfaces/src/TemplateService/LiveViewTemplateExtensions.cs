namespace Jalvirio.Fdm.Common.Interfaces.TemplateService
{
    using Jalvirio.Fdm.LiveDataInterfaces;

    /// <summary>
    /// The <see cref="ILiveViewTemplate"/> extensions.
    /// </summary>
    public static class LiveViewTemplateExtensions
    {
        /// <summary>
        /// This methode returns the selected live channel with the given number of the given device,
        /// or null if the template contains no such channel.
        /// </summary>
        ///
        /// <param name="template">
        /// the template the selected live channel is in.
        /// </param>
        ///
        /// <param name="deviceId">
        /// the device id.
        /// </param>
        ///
        /// <param name="channelNumber">
        /// the channel
        /// </param>
        ///
        /// <returns>
        /// The <see cref="ILiveChannel"/>.
        /// </returns>
        public static ILiveChannel GetLiveChannel(this ILiveViewTemplate template, long deviceId, int channelNumber)
        {
            foreach (var liveChannelSelection in template.SelectedLiveChannels)
            {
                var liveChannel = liveChannelSelection.LiveChannel;
                if (liveChannel.Number == channelNumber && liveChannel.Device.DatabaseId == deviceId)
                {
                    return liveChannel;
                }
            }

            return null;
        }
    }
}
