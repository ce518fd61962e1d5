namespace Jalvirio.Fdm.Plugin.AutomaticPlugin.Wizard
{
    /// <summary>
    /// Marks a last page of the automatic wizard: it has no next page.
    /// </summary>
    public interface IAutomaticLastPage
    {
    }
}
