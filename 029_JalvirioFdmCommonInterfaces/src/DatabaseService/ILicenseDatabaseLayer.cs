using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.LiveDataInterfaces;

namespace Jalvirio.Fdm.Common.Interfaces.DatabaseService
{
	#region ILicenseDatabaseLayer
	/// <summary>
	/// Interface for the license database layer
	/// </summary>
	public interface ILicenseDatabaseLayer
	{
		#region AddOrUpdateContainer
		/// <summary>
		/// Adds or updates a license container.
		/// </summary>
		/// <param name="container">The container.</param>
		void AddOrUpdateContainer(ILicenseContainer container);
		#endregion
		#region RemoveContainer
		/// <summary>
		/// Removes the container.
		/// </summary>
		/// <param name="softwareId">The software id.</param>
		void RemoveContainer(string softwareId);
		#endregion
		#region Containers
		/// <summary>
		/// Gets the containers.
		/// </summary>
		/// <value>
		/// The containers.
		/// </value>
		DatabaseResultList<ILicenseContainer> Containers { get; }
		#endregion
		#region AddOrUpdateLicense
		/// <summary>
		/// Adds or updates a license.
		/// </summary>
		/// <param name="container">The container.</param>
		/// <param name="product">The product.</param>
		/// <param name="hostName">Name of the host.</param>
		/// <param name="userName">Name of the user.</param>
		/// <param name="currentTime">The current time.</param>
		/// <returns>The license error state.</returns>
		LicenseErrorState AddOrUpdateLicense(ILicenseContainer container, Product product, string hostName, string userName, System.DateTime currentTime);
		#endregion
		#region RemoveLicense
		/// <summary>
		/// Removes the license.
		/// </summary>
		/// <param name="product">The product.</param>
		/// <param name="hostName">Name of the host.</param>
		/// <param name="userName">Name of the user.</param>
		void RemoveLicense(Product product, string hostName, string userName);
		#endregion

        /// <summary>
        /// Registers the license.
        /// </summary>
        /// <param name="machineId">The machine id.</param>
        /// <param name="serialNumber">The serial number.</param>
        /// <param name="expirationTime">The expiration time.</param>
        /// <returns>The license error state.</returns>
	    LicenseErrorState RegisterLicense(string machineId, string serialNumber, System.DateTime expirationTime);

	    /// <summary>
	    /// Unregisters the license.
	    /// </summary>
	    /// <param name="machineId">The machine id.</param>
	    /// <param name="serialNumber">The serial number.</param>
	    void UnregisterLicense(string machineId, string serialNumber);

	    /// <summary>
	    /// The amount of already logged in database users.
	    /// </summary>
	    /// <returns>The amount of logged in database users.</returns>
	    int DatabaseUserCount();
	}
	#endregion
}
