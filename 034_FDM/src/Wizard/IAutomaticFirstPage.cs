namespace Jalvirio.Fdm.Plugin.AutomaticPlugin.Wizard
{
    /// <summary>
    /// Marks the first page of the automatic wizard: it has no previous page.
    /// </summary>
    public interface IAutomaticFirstPage
    {
    }
}
