using System;
using System.Collections.ObjectModel;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService.Automatic;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Events;

namespace Jalvirio.Fdm.Common.Interfaces.DatabaseService
{
	#region IDatabaseService
	/// <summary>
	/// IDatabaseService.
	/// </summary>
	public interface IDatabaseService : IServiceBase
	{
		/// <summary>
		/// Occurs when [connection setting changing].
		/// </summary>
		event EventHandler<CancelableEventArgs> ConnectionSettingChanging;

		/// <summary>
		/// Occurs when [connection setting changed].
		/// </summary>
		event EventHandler<EventArgs> ConnectionSettingChanged;

		/// <summary>
		/// Occurs when [connection setting saving].
		/// </summary>
		event EventHandler<CancelableEventArgs> ConnectionSettingSaving;

		/// <summary>
		/// Occurs when [connection setting saved].
		/// </summary>
		event EventHandler<EventArgs> ConnectionSettingSaved;

		/// <summary>
		/// Gets a value indicating whether this instance is database in use.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is database in use; otherwise, <c>false</c>.
		/// </value>
		bool IsDatabaseInUse { get; }

		/// <summary>
		/// Gets a value indicating whether this instance is database layer available.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is database layer available; otherwise, <c>false</c>.
		/// </value>
		bool IsDatabaseLayerAvailable { get; }

		/// <summary>
		/// Gets the structural database layer.
		/// </summary>
		/// <value>
		/// The structural database layer.
		/// </value>
		IStructuralDatabaseLayer StructuralDatabaseLayer { get; }

		/// <summary>
		/// Gets the measurement database layer.
		/// </summary>
		/// <value>
		/// The measurement database layer.
		/// </value>
		IMeasurementDatabaseLayer MeasurementDatabaseLayer { get; }

		/// <summary>
		/// Gets the automatic database layer.
		/// </summary>
		/// <value>
		/// The automatic database layer.
		/// </value>
		IAutomaticDatabaseLayer AutomaticDatabaseLayer { get; }

		#region LicenseLayer

		/// <summary>
		/// Gets the license database layer.
		/// </summary>
		/// <value>
		/// The license database layer.
		/// </value>
		ILicenseDatabaseLayer LicenseLayer { get; }
		#endregion
		#region CurrentConnectionSettings
		/// <summary>
		/// Gets the current connection setting.
		/// </summary>
		/// <value>
		/// The current connection setting.
		/// </value>
		IDatabaseConnectionSetting CurrentConnectionSetting { get; }
		#endregion

		/// <summary>
		/// Gets the available adapters.
		/// </summary>
		/// <value>
		/// The available adapters.
		/// </value>
		Collection<IDatabaseAdapterInfo> AvailableAdapters { get; }

		/// <summary>
		/// Gets the connection setting.
		/// </summary>
		/// <param name="adapter">The adapter.</param>
		/// <returns>A concrete IDatabaseConnectionSetting.</returns>
		IDatabaseConnectionSetting GetConnectionSetting(DatabaseAdapterType adapter);

		/// <summary>
		/// Changes the connection settings.
		/// </summary>
		/// <param name="setting">The setting.</param>
		/// <returns>True if the ConnectionSetting could be changed, see TestConnection for more details.</returns>
		bool ChangeConnectionSettings(IDatabaseConnectionSetting setting);

		/// <summary>
		/// Saves the current connection settings.
		/// </summary>
		/// <returns>True if succeeded.</returns>
		bool SaveCurrentConnectionSettings();

		/// <summary>
		/// Loads the current connection settings.
		/// </summary>
		/// <returns>True if succeeded.</returns>
		bool LoadConnectionSettings();

		/// <summary>
		/// Recreates the database schema.
		/// </summary>
		/// <param name="startFromScratch">if set to <c>true</c> [start from scratch].</param>
		/// <returns>The recreate error code.</returns>
		RecreateErrorCode RecreateDatabaseSchema(bool startFromScratch);

        /// <summary>
        /// Tests the connection.
        /// </summary>
        /// <param name="retries">The retries.</param>
        /// <returns>True if the test passed; otherwise false.</returns>
        [Obsolete("Please use the TestDatabaseConnection method.")]
        bool TestConnection(short retries);
        
        /// <summary>
		/// Tests the database connection.
		/// </summary>
		/// <param name="retries">The amount of retries for testing the connection. </param>
		/// <returns>The check connection settings error code.</returns>
		CheckConnectionSettingsErrorCode TestDatabaseConnection(short retries);
	}
	#endregion
}
