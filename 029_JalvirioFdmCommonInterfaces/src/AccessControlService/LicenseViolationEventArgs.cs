using System;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;

namespace Jalvirio.Fdm.Common.Interfaces.AccessControlService
{
    /// <summary>
    /// Parameter für das "LicenseViolationEvent".
    /// </summary>
    public class LicenseViolationEventArgs : EventArgs
    {
        /// <summary>
        /// Initialisiert eine Instanz der <see cref="LicenseViolationEventArgs"/> Klasse.
        /// </summary>
        /// <param name="errorState">Fehler der Lizenzierung.</param>
        public LicenseViolationEventArgs(LicenseErrorState errorState)
        {
            ErrorState = errorState;
        }

        /// <summary>
        /// Fehler der Lizenzierung.
        /// </summary>
        public LicenseErrorState ErrorState { get; private set; }
    }
}
