namespace Jalvirio.Fdm.Plugin.AutomaticPlugin.Wizard
{
    /// <summary>
    /// Defines a wizard page that can be closed.
    /// </summary>
    public interface IAutomaticClosePage
    {
       void Close(bool isForced);
    }
}
