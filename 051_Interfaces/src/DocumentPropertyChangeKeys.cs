/*
 * Which document property changed, with None at zero when nothing changed.
 */
namespace Jalvirio.Diagramer.Interfaces
{
    public enum DocumentPropertyChangeKeys
    {
        None = 0,
        Name,
        BackgroundImage,
        BorderVisibility,
        GuidelineVisibility,
        GroupNumber
    }
}
