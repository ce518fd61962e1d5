using Jalvirio.Fdm.Common.Interfaces.DatabaseService.Automatic;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.Interfaces.DatabaseService
{
	#region IDatabaseAdapter
	/// <summary>
	/// IDatabaseAdapter.
	/// </summary>
	public interface IDatabaseAdapter
	{
		/// <summary>
		/// Gets a value indicating whether this instance is database in use.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is database in use; otherwise, <c>false</c>.
		/// </value>
		bool IsDatabaseInUse { get; }

		/// <summary>
		/// Updates the database schema.
		/// </summary>
		/// <param name="startFromScratch">if set to <c>true</c> [start from scratch].</param>
		/// <returns>The recreate error code.</returns>
		RecreateErrorCode UpdateDatabaseSchema(bool startFromScratch);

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

		/// <summary>
		/// Gets the license database layer.
		/// </summary>
		/// <value>
		/// The license database layer.
		/// </value>
		ILicenseDatabaseLayer LicenseLayer { get; }
	}
	#endregion
	#region IDatabaseAdapterInfo
	/// <summary>
	/// IDatabaseAdapterInfo.
	/// </summary>
	public interface IDatabaseAdapterInfo
	{
		/// <summary>
		/// Gets the type of the adapter.
		/// </summary>
		/// <value>
		/// The type of the adapter.
		/// </value>
		DatabaseAdapterType AdapterType { get; }

		/// <summary>
		/// Gets the name of the adapter.
		/// </summary>
		/// <value>
		/// The name of the adapter.
		/// </value>
		string AdapterName { get; }
	}
	#endregion
}
