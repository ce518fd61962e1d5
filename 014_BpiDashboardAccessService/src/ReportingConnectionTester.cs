using System;

namespace Jalvirio.Fdm.Common.BpiDashboardAccessService {
    using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
    using Jalvirio.Fdm.Common.Interfaces.DashboardAccessService;

    /// <summary>
    ///     The reporting connection tester.
    /// </summary>
    public class ReportingConnectionTester : IReportingConnectionTester {
        /// <summary> The check connection test.</summary>
        /// <param name="setting">
        ///     The setting.
        /// </param>
        /// <returns>
        ///     The <see cref="ReportServerConnectionState" />.
        /// </returns>
        public ReportServerConnectionState CheckConnection(IReportingSetting setting) {
            try {
                var canConnect = BpiDashboardAccessService.CanConnect(setting.Server, (int)setting.Port);
                return canConnect
                           ? ReportServerConnectionState.Connected
                           : ReportServerConnectionState.FailedToConnect;
            }
            catch (Exception) {
                return ReportServerConnectionState.FailedToConnect;
            }
        }

        /// <summary> The create connection.</summary>
        /// <param name="host">The host.</param>
        /// <param name="port">The port.</param>
        /// <param name="userName">The user name.</param>
        /// <param name="password">The password.</param>
        /// <param name="driver">The driver.</param>
        /// <param name="dataSource">The data source.</param>
        /// <param name="databaseName">The database name.</param>
        /// <param name="options">The options.</param>
        /// <returns>The <see cref="IConnection" />.</returns>
        public IConnection CreateConnection(string host, int port, string userName, string password, string driver,
                                            string dataSource, string databaseName, string options) {
            var connection = new BpiConnection((IConnection)null) {
                Host = host,
                Port = port,
                UserName = userName,
                Password = password,
                Driver = driver,
                DataSource = dataSource,
                DatabaseName = databaseName,
                Options = options
            };
            return connection;
        }
    }
}
