using System;

namespace Jalvirio.DeviceAccess.Connection.Shared.Commands
{
	public interface IDeviceCmd
	{
        /// <summary>
        /// Execute command with return value.
        /// Ausführen des Kommandos und liefert dafür den Rückgabewert.
        /// </summary>
        /// <returns>Befehlswert der Rückmeldung</returns>
		DeviceCmdValue Execute();

        /// <summary>
        /// Name of this command.
        /// Name des Kommandos 
        /// </summary>
        string Name { get; set; } 

		/// <summary>
        /// Guid of this command.
        /// Guid des Kommandos 
		/// </summary>
        Guid Id { get; }
	}
}
