/*
 * Identifies which single node property changed, from position and size to text, font, channel and
 * image settings.
 */
namespace Jalvirio.Diagramer.Interfaces
{
    public enum NodePropertyChangeKeys
    {
        None        = 0,
        /// <summary>
        /// Values run sequentially rather than as bits, so they cannot be combined: X | Y gives 3,
        /// which is Text.
        /// </summary>
        X           = 1,
        Y           = 2,
        Text        = 3,
        Name        = 4,
        Description = 5,
        Height      = 6,
        Width       = 7,
        ZOrder      = 8,
        UnitText    = 9,
        TextAlign   = 10,
        FontSize    = 11,
        FontStyle   = 12,
        FontFamily  = 13,
        ChannelName = 14,
        ChannelNumber = 15,
        ChannelNameShown = 16,
        Background = 17, // Fill
        Border = 18, // Frame
        BackgroundImage  = 19,
        Id = 20,
        ChangeType = 21
    }
}
