using System;
using System.Diagnostics;
using System.IO;

namespace Jalvirio.Fdm.Launcher
{
    /// <summary>
    /// The FDM launcher, which the tray icon starts from the FDM folder: it starts the FDM application beside it.
    /// </summary>
    internal static class FdmLauncherStart
    {
        private const string FdmAppFileName = "Fdm.exe";

        [STAThread]
        private static void Main()
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            Process.Start(new ProcessStartInfo(Path.Combine(folder, FdmAppFileName)) { UseShellExecute = false, WorkingDirectory = folder });
        }
    }
}
