/*
 * Two choices for whether channel descriptions are shown, Show being zero.
 */
namespace Jalvirio.Diagramer.Interfaces
{
    public enum ChannelDescriptionVisibilityKeys
    {
        Show = 0,
        Hide
    }
}
