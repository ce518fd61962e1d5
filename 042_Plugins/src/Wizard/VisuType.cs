/*
 * Chooses saved or current data; the explicit numbers keep each value fixed if members are
 * reordered.
 */
namespace Jalvirio.Fdm.Plugin.Visualization.Wizard
{
    public enum VisuType
    {
        SavedData = 0,
        CurrentData = 1
    }
}
