using System;
using System.Collections.Generic;
using System.IO;

namespace Jalvirio.Fdm.Common.Interfaces.DashboardAccessService
{
	/// <summary>
	/// IConnection.
	/// </summary>
	public interface IConnection : IHttpObjectSerializer, IEquatable<IConnection>
	{
		#region Public Properties

		/// <summary>
		/// Gets or sets the host.
		/// </summary>
		/// <value>The host.</value>
		string Host { get; set; }

		/// <summary>
		/// Gets or sets the port.
		/// </summary>
		/// <value>The port.</value>
		int Port { get; set; }

		/// <summary>
		/// Gets or sets the name of the user.
		/// </summary>
		/// <value>The name of the user.</value>
		string UserName { get; set; }

		/// <summary>
		/// Gets or sets the password.
		/// </summary>
		/// <value>The password.</value>
		string Password { get; set; }

		/// <summary>
		/// Gets or sets the driver.
		/// </summary>
		/// <value>The driver.</value>
		string Driver { get; set; }

		/// <summary>
		/// Gets or sets the data source.
		/// </summary>
		/// <value>The data source.</value>
		string DataSource { get; set; }

		/// <summary>
		/// Gets or sets the name of the database.
		/// </summary>
		/// <value>The name of the database.</value>
		string DatabaseName { get; set; }

		/// <summary>
		/// Gets or sets the options.
		/// </summary>
		/// <value>
		/// The options.
		/// </value>
		string Options { get; set; }

		#endregion
	}

	/// <summary>
	/// IDashboard.
	/// </summary>
	public interface IDashboard : IEquatable<IDashboard>
	{
		#region Public Properties
		/// <summary>
		/// Gets the name.
		/// </summary>
		/// <value>The name.</value>
		string Name { get; }

		/// <summary>
		/// Gets the owner.
		/// </summary>
		/// <value>The owner.</value>
		string Owner { get; }

		/// <summary>
		/// Gets a value indicating whether this instance has owner.
		/// </summary>
		/// <value><c>true</c> if this instance has owner; otherwise, <c>false</c>.</value>
		bool HasOwner { get; }
		
		/// <summary>
		/// Gets the identifier.
		/// </summary>
		/// <value>The identifier.</value>
		string Id { get; }

		/// <summary>
		/// Gets the modified at.
		/// </summary>
		/// <value>The modified at.</value>
		string ModifiedAt { get; }
		#endregion
	}

	/// <summary>
	/// IDashboardAccessService.
	/// </summary>
	public interface IDashboardAccessService : IServiceBase
	{
		#region Public Methods
		/// <summary>
		/// Determines whether this instance can connect.
		/// </summary>
		/// <returns><c>true</c> if this instance can connect; otherwise, <c>false</c>.</returns>
		bool CanConnect();

		/// <summary>
		/// Gets the dashboard list.
		/// </summary>
		/// <returns>The dashboard list.</returns>
		List<IDashboard> GetDashboardList();

		/// <summary>
		/// Gets the connection list.
		/// </summary>
		/// <returns>The connection list.</returns>
		List<IConnection> GetConnectionList();

		/// <summary>
		/// Updates the connection.
		/// </summary>
		/// <param name="newConnection">The new connection.</param>
		/// <param name="oldConnection">The old connection.</param>
		/// <returns>
		///   <c>true</c> if the connection was updated, <c>false</c> otherwise.
		/// </returns>
		bool UpdateConnection(IConnection newConnection, IConnection oldConnection);

		/// <summary>
		/// Gets the dashboard landing URL.
		/// </summary>
		/// <param name="dashboardName">Name of the dashboard.</param>
		/// <param name="uuid">The uuid.</param>
		/// <returns>The dashboard landing URL.</returns>
		string GetDashboardLandingUrl(string dashboardName, string uuid);

		/// <summary>
		/// Gets the dashboard landing URL.
		/// </summary>
		/// <param name="dashboardName">Name of the dashboard.</param>
		/// <param name="uuid">The uuid.</param>
		/// <param name="isEditButtonEnabled">if set to <c>true</c> [is edit button enabled].</param>
		/// <param name="isDeleteButtonEnabled">if set to <c>true</c> [is delete button enabled].</param>
		/// <returns>The dashboard landing URL</returns>
		string GetDashboardLandingUrl(string dashboardName, string uuid, bool isEditButtonEnabled, bool isDeleteButtonEnabled);

		/// <summary>
		/// Gets the new dashboard landing URL.
		/// </summary>
		/// <param name="callbackMethod">The callback method.</param>
		/// <returns>The new dashboard landing URL.</returns>
		string GetNewDashboardLandingUrl(string callbackMethod);

		/// <summary>
		/// Gets the assign dashboard landing ULR.
		/// </summary>
		/// <returns>The assing dashboard landing URL</returns>
		string GetAssignDashboardLandingUlr();

		/// <summary>
		/// Gets the edit dashboard landing ULR.
		/// </summary>
		/// <param name="dashboardName">Name of the dashboard.</param>
		/// <param name="uuid">The uuid.</param>
		/// <param name="callbackMethod">The callback method.</param>
		/// <returns>The edit dashboard landing URL.</returns>
		string GetEditDashboardLandingUlr(string dashboardName, string uuid, string callbackMethod);

		/// <summary>
		/// Gets the delete dashboard landing ULR.
		/// </summary>
		/// <param name="dashboardName">Name of the dashboard.</param>
		/// <param name="uuid">The uuid.</param>
		/// <param name="callbackMethod">The callback method.</param>
		/// <returns>The delete dashboard landing URL.</returns>
		string GetDeleteDashboardLandingUlr(string dashboardName, string uuid, string callbackMethod);

		/// <summary>
		/// Gets the maintain reports landing ULR.
		/// </summary>
		/// <param name="callbackMethod">The callback method.</param>
		/// <returns>
		/// The maintain reports landing URL
		/// </returns>
		string GetMaintainReportsLandingUlr(string callbackMethod);
		#endregion

		#region Public Properties
		/// <summary>
		/// Gets the server port.
		/// </summary>
		/// <value>
		/// The server port.
		/// </value>
		int ServerPort { get; }

		/// <summary>
		/// Gets the server address.
		/// </summary>
		/// <value>The server address.</value>
		string ServerAddress { get; }

		/// <summary>
		/// Gets the server domain.
		/// </summary>
		/// <value>The server domain.</value>
		string ServerDomain { get; }

		/// <summary>
		/// Gets the server user.
		/// </summary>
		/// <value>The server user.</value>
		string ServerUser { get; }

		/// <summary>
		/// Gets the name of the server user.
		/// </summary>
		/// <value>The name of the server user.</value>
		string ServerUserName { get; }

		/// <summary>
		/// Gets the server role.
		/// </summary>
		/// <value>The server role.</value>
		string ServerRole { get; }

		/// <summary>
		/// Gets the server user group.
		/// </summary>
		/// <value>The server user group.</value>
		DashboardUserGroups ServerUserGroup { get; }

		/// <summary>
		/// Determines whether this instance is report server available.
		/// </summary>
		/// <returns>
		///   <c>true</c> if this instance is report server available; otherwise, <c>false</c>.
		/// </returns>
		bool IsReportingAvailable();

		#endregion
	}

	/// <summary>
	/// DashboardUserGroups.
	/// </summary>
	public enum DashboardUserGroups
	{
		/// <summary>
		/// Administrator.
		/// </summary>
		Administrator,

		/// <summary>
		/// Planning engineer.
		/// </summary>
		PlanningEngineer,

		/// <summary>
		/// Service engineer.
		/// </summary>
		ServiceEngineer,

		/// <summary>
		/// Maintenance engineer.
		/// </summary>
		MaintenanceEngineer,

		/// <summary>
		/// Operator.
		/// </summary>
		Operator,

		/// <summary>
		/// Observer.
		/// </summary>
		Observer,
		Engineer,
		LineMaintenance,
		PlantMaintenance,
		Service,
		StrokerLineOwner,
		Stuttgart
	}

	/// <summary>
	/// IHttpObjectSerializer.
	/// </summary>
	public interface IHttpObjectSerializer
	{
		/// <summary>
		/// Serializes the specified object.
		/// </summary>
		/// <param name="obj">The object.</param>
		/// <returns>The serialized object as a byte array. </returns>
		byte[] Serialize(object obj);

		/// <summary>
		/// Deserializes the specified input.
		/// </summary>
		/// <typeparam name="T">The deserialized object type</typeparam>
		/// <param name="input">The input.</param>
		/// <returns>The deserialized object. </returns>
		T Deserialize<T>(Stream input);
	}

	/// <summary>
	/// IHttpRequestConfiguration.
	/// </summary>
	public interface IHttpRequestConfiguration
	{
		#region Public Properties
		/// <summary>
		/// Gets or sets the URL.
		/// </summary>
		/// <value>The URL.</value>
		string Url { get; set; }

		/// <summary>
		/// Gets the method.
		/// </summary>
		/// <value>The method.</value>
		HttpRequestMethods Method { get; }

		/// <summary>
		/// Gets or sets the type of the content.
		/// </summary>
		/// <value>The type of the content.</value>
		string ContentType { get; set; }

		/// <summary>
		/// Gets or sets the accept.
		/// </summary>
		/// <value>The accept.</value>
		string Accept { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="IHttpRequestConfiguration"/> require the user to be logged in.
		/// </summary>
		/// <value>
		///   <c>true</c> if require session; otherwise, <c>false</c>.
		/// </value>
		bool RequireSession { get; set; }

		/// <summary>
		/// Gets the serializer.
		/// </summary>
		/// <value>The serializer.</value>
		IHttpObjectSerializer Serializer { get; }

		/// <summary>
		/// Gets or sets the type of the user.
		/// </summary>
		/// <value>The type of the user.</value>
		HttpRequestUserKeys UserKey { get; set; }
		#endregion
	}

	/// <summary>
	/// HttpRequestMethods.
	/// </summary>
	public enum HttpRequestMethods
	{
		/// <summary>
		/// Get.
		/// </summary>
		Get,
		/// <summary>
		/// Post.
		/// </summary>
		Post,
		/// <summary>
		/// Put.
		/// </summary>
		Put
	}

	/// <summary>
	/// HttpRequestUserKeys.
	/// </summary>
	public enum HttpRequestUserKeys
	{
		/// <summary>
		/// Frame token.
		/// </summary>
		FrameToken,

		/// <summary>
		/// Dashboard user.
		/// </summary>
		DashboardUser,

		/// <summary>
		/// Dashboard administrator.
		/// </summary>
		DashboardAdministrator,
		Token
	}
}
