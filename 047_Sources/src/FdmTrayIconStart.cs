/*
 * Runs the tray application once per mutex name: a later start finds the named mutex already
 * owned, returns, and never creates FdmTrayIconContext.
 */
using System;
using System.Windows.Forms;

namespace Jalvirio.Fdm.Automatic.TrayIconApplication
{
	internal static class FdmTrayIconStart
	{
		private static System.Threading.Mutex imutex;

		[STAThread]
		private static void Main()
		{
			bool blnNoDuplicatedInstances;

			// The name comes from the branding resource, so each short name gets its own lock.
			using (imutex = new System.Threading.Mutex(true, EH.Fdm.Common.Branding.Properties.Resources.TrayIconShortName + " Mutex", out blnNoDuplicatedInstances))
			{
				if (!blnNoDuplicatedInstances)
				{
					return;
				}

				Application.SetCompatibleTextRenderingDefault(false);
				Application.Run(new FdmTrayIconContext());
			}
		}
	}
}
