/*
 * Plain mutable record of one target's display settings: whether it is active, its channel number,
 * name, unit and device type, font size, text orientation, position and channel-name visibility.
 */
namespace Jalvirio.Diagramer.Application.Diagram.Targets
{
    public class TargetSettings
    {
        #region properties

        public bool IsActive { get; set; }
        public int ChannelNumber { get; set; }
        public string ChannelName { get; set; }
        public string DeviceType { get; set; }
        public string ChannelUnit { get; set; }
        public int FontSize { get; set; }
        /// <summary>
        /// Orientation is a bare int; nothing here checks its range.
        /// </summary>
        public int TextOrientation { get; set; }
        public int LocationX { get; set; }
        public int LocationY { get; set; }
        public bool IsChannelNameShown { get; set; }

        #endregion
    }
}
