using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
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
    private readonly HttpListener _server = new HttpListener();
    private readonly List<string> _requests = new List<string>();

    // A BPI server on this machine: answers the UI check, the token, the dashboard and the connection lists, and records posts.
    public BpiDashboardAccessServiceTests()
    {
      var probe = new TcpListener(IPAddress.Loopback, 0);
      probe.Start();
      _port = ((IPEndPoint)probe.LocalEndpoint).Port;
      probe.Stop();
      _server.Prefixes.Add("http://localhost:" + _port + "/");
      _server.Start();
      new Thread(Serve) { IsBackground = true }.Start();
    }

    private void Serve()
    {
      while (_server.IsListening)
      {
        HttpListenerContext context;
        try { context = _server.GetContext(); } catch (Exception) { return; }
        string path = context.Request.Url.AbsolutePath;
        string body = new StreamReader(context.Request.InputStream).ReadToEnd();
        lock (_requests) _requests.Add(context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery + " " + Encoding.Default.GetString(Convert.FromBase64String(context.Request.Headers["Authorization"].Substring(6))) + " " + body);
        string answer = path == "/frame/token" ? "tok123"
          : path.EndsWith("byaccessright") ? "<dashboardList><dashboard><name>Energy</name><objectUId>d-1</objectUId><owner>alice</owner><modifiedAt>2024-03-01</modifiedAt><isUserDashboard>true</isUserDashboard></dashboard></dashboardList>"
          : path == "/BPIService/v1/connections" ? "<connectionList>"
            + "<dbconnection><host>dbhost</host><port>5432</port><userName>fdm</userName><password>pw</password><driver>pg</driver><datasource>FDM</datasource><dbname>fdm</dbname><options /><project>P1</project><profile>FDM_conn</profile></dbconnection>"
            + "<dbconnection><host /><port /><userName /><password /><driver>pg</driver><datasource>FDM</datasource><dbname /><options /><project>P2</project><profile>FDM_conn</profile></dbconnection>"
            + "</connectionList>"
          : string.Empty;
        byte[] bytes = Encoding.UTF8.GetBytes(answer);
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        context.Response.Close();
      }
    }

    public void Dispose()
    {
      _server.Close();
    }

    private IReportingSetting Setting(string server)
    {
      return new InterfaceFake<IReportingSetting>().Returns("get_Server", server).Returns("get_Port", (ushort)_port).Object;
    }

    private Jalvirio.Fdm.Common.BpiDashboardAccessService.BpiDashboardAccessService CreateService()
    {
      var connectionSetting = new InterfaceFake<IDatabaseConnectionSetting>().Returns("get_ReportingSetting", Setting("localhost"));
      var database = new InterfaceFake<IDatabaseService>().Returns("get_CurrentConnectionSetting", connectionSetting.Object);
      return new Jalvirio.Fdm.Common.BpiDashboardAccessService.BpiDashboardAccessService(database.Object, new InterfaceFake<IAccessControlService>().Object);
    }

    [Fact]
    public void DashboardsAreListedWithATokenOfTheDefaultUser()
    {
      var service = CreateService();
      Assert.Equal("http://localhost:" + _port, service.ServerDomain);

      IDashboard dashboard = Assert.Single(service.GetDashboardList());
      Assert.Equal("Energy", dashboard.Name);
      Assert.Equal("d-1", dashboard.Id);
      Assert.True(dashboard.HasOwner);
      Assert.StartsWith("GET /frame/token?username=FdmUser&usergroup=Service", _requests[0]);
      Assert.Contains(" token:", _requests[0]);
      Assert.StartsWith("GET /BPIService/v1/dashboards/byaccessright?userid=FdmUser&role=dashboard-administrator&group=Service&token=tok123 dashboard-service:", _requests[1]);

      string landingUrl = service.GetDashboardLandingUrl("Energy", "d-1");
      Assert.Equal("http://localhost:" + _port + "/frame/embedded?target=show-dashboard&dashboard-uid=d-1&dashboard-name=Energy&token=tok123", landingUrl);
    }

    [Fact]
    public void UpdateCopiesThePrimaryFdmConnectionToTheEmptyOnes()
    {
      Assert.True(CreateService().UpdateConnection(null, null));

      string post = _requests[_requests.Count - 1];
      Assert.StartsWith("POST /BPIService/v1/connections/P2/FDM ", post);
      Assert.Contains("<host>dbhost</host>", post);
      Assert.Contains("<port>5432</port>", post);
      Assert.Contains("<userName>fdm</userName>", post);
      Assert.Single(_requests.FindAll(r => r.StartsWith("POST")));
    }

    [Fact]
    public void ConnectionTesterReachesOnlyARunningServer()
    {
      var tester = new ReportingConnectionTester();
      Assert.Equal(ReportServerConnectionState.Connected, tester.CheckConnection(Setting("localhost")));
      Assert.Equal(ReportServerConnectionState.FailedToConnect, tester.CheckConnection(Setting(string.Empty)));
      _server.Stop();
      Assert.Equal(ReportServerConnectionState.FailedToConnect, tester.CheckConnection(Setting("localhost")));
    }
  }
}
