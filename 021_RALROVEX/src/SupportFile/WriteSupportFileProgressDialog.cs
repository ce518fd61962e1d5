namespace Jalvirio.Fdm.Common.SharedUserInterfaces.SupportFile
{
    using Jalvirio.Fdm.Common.Resources.Gui;
    using Jalvirio.Fdm.Common.SharedUserInterfaces.Progress;

    /// <summary>
    /// The progress dialog shown while the support file is written.
    /// </summary>
    internal class WriteSupportFileProgressDialog : IndeterminateProgressDialog
    {
        public WriteSupportFileProgressDialog()
        {
            Text = Resources.SupportFileCreate;
        }
    }
}
