/*
 * A set-up page is a WinForms control with steps to load, validate and save its settings.
 */
namespace Jalvirio.Fdm.Plugin.Visualization.Wizard
{
    public interface ISetUpPageInfo
    {
        void LoadSetUp();

        void SaveSetUp();

        bool ValidateBeforeSaving();

        System.Windows.Forms.UserControl Page { get; }
    }
}
