using System;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.DashboardAccessService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.Interfaces.DatabaseService
{
	/// <summary>
	/// IReportingConnectionTester.
	/// </summary>
	public interface IReportingConnectionTester
	{
		/// <summary>
		/// Checks the state of the connection to the Report Server.
		/// </summary>
		/// <param name="setting">The setting to be tested.</param>
		/// <returns>The state of the connection to the Report Server.</returns>
		ReportServerConnectionState CheckConnection(IReportingSetting setting);

		/// <summary>
		/// Creates a connection using input parameters. An existing connection's parameters like name etc. are taken over.
		/// </summary>
		/// <param name="host">The host.</param>
		/// <param name="port">The port.</param>
		/// <param name="userName">Name of the user.</param>
		/// <param name="password">The password.</param>
		/// <param name="driver">The driver.</param>
		/// <param name="dataSource">The data source.</param>
		/// <param name="databaseName">Name of the database.</param>
		/// <param name="options">The options.</param>
		/// <returns>A connection that took over the properties.</returns>
		Jalvirio.Fdm.Common.Interfaces.DashboardAccessService.IConnection CreateConnection(
			string host,
			int port,
			string userName,
			string password,
			string driver,
			string dataSource,
			string databaseName,
			string options);
	}

	/// <summary>
	/// IReportingSetting.
	/// </summary>
	public interface IReportingSetting : ICloneable
	{
		/// <summary>
		/// Gets the server.
		/// </summary>
		/// <value>
		/// The server.
		/// </value>
		string Server { get; }

		/// <summary>
		/// Gets the port.
		/// </summary>
		/// <value>
		/// The port.
		/// </value>
		UInt16 Port { get; }

		/// <summary>
		/// Gets the readonly name of the user.
		/// </summary>
		/// <value>
		/// The readonly name of the user.
		/// </value>
		string ReadonlyUserName { get; }

		/// <summary>
		/// Gets the readonly user password.
		/// </summary>
		/// <value>
		/// The readonly user password.
		/// </value>
		string ReadonlyUserPassword { get; }

		/// <summary>
		/// Restarts the server.
		/// </summary>
		void RestartServer();
	}
}
