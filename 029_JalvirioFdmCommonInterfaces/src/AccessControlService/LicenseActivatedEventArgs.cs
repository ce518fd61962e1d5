/*
 * Event data for a license activation, carrying only whether a restart is needed, fixed at
 * construction.
 */
using System;

namespace Jalvirio.Fdm.Common.Interfaces.AccessControlService
{
    public class LicenseActivatedEventArgs : EventArgs
    {
        public LicenseActivatedEventArgs(bool isRestartNecessary)
        {
            IsRestartNecessary = isRestartNecessary;
        }

        public bool IsRestartNecessary { get; private set; }
    }
}
