namespace Jalvirio.Fdm.Plugin.AutomaticPlugin.Wizard
{
    /// <summary>
    /// Defines a wizard page that can delete its automatic job.
    /// </summary>
    public interface IAutomaticDeletePage
    {
        bool OnDeleteAutomaticJob();
    }
}
