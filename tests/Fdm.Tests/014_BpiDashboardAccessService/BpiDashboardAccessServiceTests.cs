/*
 * Tests the dashboard access service, and its connection tester, against a reporting server
 * started on a free local port for each test. The constructor asks the OS for an unused port, then
 * starts the server with three dashboards and two connections; Dispose stops it after each test.
 * CreateService hands the service a database fake whose current connection setting points
 * reporting at localhost on that port, plus an access-control fake with no configured members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Jalvirio.Fdm.Common.BpiDashboardAccessService;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.DashboardAccessService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Xunit;

namespace Fdm.Tests.BpiDashboardAccessServiceTests
{
  public class BpiDashboardAccessServiceTests : IDisposable
  {
    private readonly int _port;
    private readonly ReportingServer.Server _server;

    // The reporting server stand-in on this machine, with a public dashboard, a user's own, one of another user group,
    // the primary FDM connection of project P1 and an empty one of project P2.
    public BpiDashboardAccessServiceTests()
    {
      // Binding to port 0 makes the OS pick an unused port. The listener is read for its port and
      // stopped at once so the server can bind it.
      var probe = new TcpListener(IPAddress.Loopback, 0);
      probe.Start();
      _port = ((IPEndPoint)probe.LocalEndpoint).Port;
      probe.Stop();
      _server = new ReportingServer.Server(ReportingServer.ServerSettings.Parse(new[]
      {
        "port=" + _port, "dashboard=Energy", "dashboard=Mine;alice", "dashboard=Line;;LineMaintenance",
        "connection=P1;FDM;FDM_conn;pg;dbhost;5432;fdm;fdm;pw", "connection=P2;FDM;FDM_conn"
      }));
      _server.Start();
    }

    public void Dispose()
    {
      _server.Dispose();
    }

    private IReportingSetting Setting(string server)
    {
      // Returns a reporting setting with the given host and this test's port; the port is supplied
      // as a ushort.
      return new InterfaceFake<IReportingSetting>().Returns("get_Server", server).Returns("get_Port", (ushort)_port).Object;
    }

    private Jalvirio.Fdm.Common.BpiDashboardAccessService.BpiDashboardAccessService CreateService()
    {
      var connectionSetting = new InterfaceFake<IDatabaseConnectionSetting>().Returns("get_ReportingSetting", Setting("localhost"));
      var database = new InterfaceFake<IDatabaseService>().Returns("get_CurrentConnectionSetting", connectionSetting.Object);
      return new Jalvirio.Fdm.Common.BpiDashboardAccessService.BpiDashboardAccessService(database.Object, new InterfaceFake<IAccessControlService>().Object);
    }

    [Fact]
    public void DashboardsOfTheDefaultUsersGroupAreListedAndOpenedWithItsToken()
    {
      var service = CreateService();
      // The domain is built from the scheme, the host and the port of the reporting setting.
      Assert.Equal("http://localhost:" + _port, service.ServerDomain);

      List<IDashboard> dashboards = service.GetDashboardList();
      // The dashboard restricted to another user group ("Line") is not listed, so only the public
      // dashboard and the user-owned one appear. Only the owned one reports an owner.
      Assert.Equal(new[] { "Energy", "Mine" }, dashboards.Select(d => d.Name));
      Assert.Equal(new[] { false, true }, dashboards.Select(d => d.HasOwner));
      Assert.Equal("alice", dashboards[1].Owner);

      string landingUrl = service.GetDashboardLandingUrl("Energy", dashboards[0].Id);
      // The token is generated and only the URL prefix is fixed. Downloading the page proves the
      // server accepts the URL with that token.
      Assert.StartsWith("http://localhost:" + _port + "/frame/embedded?target=show-dashboard&dashboard-uid=" + dashboards[0].Id + "&dashboard-name=Energy&token=", landingUrl);
      using (var page = new WebClient())
        Assert.Contains("<h1>Energy</h1>", page.DownloadString(landingUrl));
    }

    [Fact]
    public void UpdateCopiesThePrimaryFdmConnectionToTheEmptyOnes()
    {
      var service = CreateService();
      // The call with two nulls returns true. Afterwards the empty P2 connection carries the same
      // host, port and user as P1, while each keeps its own project.
      Assert.True(service.UpdateConnection(null, null));

      List<IConnection> connections = service.GetConnectionList();
      Assert.Equal(new[] { "dbhost", "dbhost" }, connections.Select(c => c.Host));
      Assert.Equal(new[] { 5432, 5432 }, connections.Select(c => c.Port));
      Assert.Equal(new[] { "fdm", "fdm" }, connections.Select(c => c.UserName));
      Assert.Equal(new[] { "P1", "P2" }, connections.Select(c => ((BpiConnection)c).Project));
    }

    [Fact]
    public void ConnectionTesterReachesOnlyARunningServer()
    {
      var tester = new ReportingConnectionTester();
      Assert.Equal(ReportServerConnectionState.Connected, tester.CheckConnection(Setting("localhost")));
      // An empty host fails. After the server is stopped, the same localhost setting that
      // connected before also fails.
      Assert.Equal(ReportServerConnectionState.FailedToConnect, tester.CheckConnection(Setting(string.Empty)));
      _server.Dispose();
      Assert.Equal(ReportServerConnectionState.FailedToConnect, tester.CheckConnection(Setting("localhost")));
    }
  }
}
