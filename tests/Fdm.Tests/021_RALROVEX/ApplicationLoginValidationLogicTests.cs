/*
 * Runs the login validation logic of the shared user interfaces against a real PostgreSQL database
 * with user administration enabled. Each test points the connection at a uniquely named database,
 * updates its schema and creates one user. It then logs in with a wrong password and, in the first
 * test, also with the right one. Results are read from the returned value, the access control
 * state and the audit trail events, and Dispose drops the database afterwards.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.AccessControlService;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.SharedUserInterfaces.UserManagement;
using Jalvirio.Fdm.Database.PostgreSqlAdapter;
using Npgsql;
using Xunit;

namespace Fdm.Tests.SharedUserInterfaces
{
  public sealed class ApplicationLoginValidationLogicTests : IDisposable
  {
    /// <summary>
    /// The GUID keeps each test instance's database separate, and Dispose drops the database by
    /// this name.
    /// </summary>
    private readonly string _name = "fdm_login_" + Guid.NewGuid().ToString("N");
    private readonly PostgreConnectionSetting _setting = new PostgreConnectionSetting(null);

    public void Dispose()
    {
      // The drop runs from the postgres maintenance database, since the test database cannot be
      // dropped over a connection to itself.
      using (var connection = new NpgsqlConnection(new NpgsqlConnectionStringBuilder(_setting.ConnectionString) { Database = "postgres" }.ConnectionString))
      {
        connection.Open();
        using (var command = new NpgsqlCommand("DROP DATABASE IF EXISTS \"" + _name + "\";", connection))
        {
          command.ExecuteNonQuery();
        }
      }
    }

    // the login of FDM's start and "Log in as another user" (the application's ShowLoginDialogCommand) and of the tray icon
    [Fact]
    public void TheTrayIconLoginLogsInAndAuditsTheRightPassword_AndRefusesAWrongOne()
    {
      // With pooling off, the test's connections close fully, so idle pooled connections cannot
      // block the drop in Dispose.
      _setting.ConnectionString = new NpgsqlConnectionStringBuilder(_setting.ConnectionString) { Database = _name, Pooling = false }.ConnectionString;
      var adapter = new PostgreDatabaseAdapter(_setting);
      adapter.UpdateDatabaseSchema(false);
      var database = new InterfaceFake<IDatabaseService>()
        .Returns("get_IsDatabaseLayerAvailable", true)
        .Returns("get_StructuralDatabaseLayer", adapter.StructuralDatabaseLayer).Object;
      var accessControl = new AccessControlService(database);
      // These settings turn user administration on, allow three retries and make passwords never
      // expire, so a single wrong attempt stays under the retry count.
      accessControl.UserAdministrationSettings = new UserAdminSettings { Enabled = true, MaxRetries = MaxRetriesType.Three, Expiration = PasswordExpirationType.Infinite };
      Assert.True(accessControl.CreateUser(new User { UserId = "anna", RealName = "Anna", Password = "Secret1", AccessRole = UserRoleType.Operator, Enabled = true }));
      var auditTrail = new Jalvirio.Fdm.Common.AuditTrailService.AuditTrailService(database, accessControl);
      var logic = new ApplicationLoginValidationLogic(accessControl, auditTrail, false);
      // Before any login, the logic reports that it cannot close.
      Assert.False(logic.CanClose());

      // the failure message box is answered as a user would
      var timer = new Timer { Interval = 300 };
      // Each tick closes every open form, which lets Login return after it shows its failure
      // dialog instead of waiting for a user.
      timer.Tick += (s, e) => Application.OpenForms.Cast<Form>().ToList().ForEach(f => f.Close());
      timer.Start();
      Assert.Equal(LoginValidationLogicResult.NotAllowedClearPassword, logic.Login(null, new LoginData("anna", "wrong")));
      timer.Stop();
      // After the refused attempt, no user is logged in.
      Assert.True(accessControl.IsLoggedOut);

      Assert.Equal(LoginValidationLogicResult.Allowed, logic.Login(null, new LoginData("anna", "Secret1")));
      Assert.Equal("anna", accessControl.UserId);
      Assert.True(logic.CanClose());
      // The events read with a null filter must hold both attempts: the failure with the user id
      // in its text, and the success recorded under that user id.
      var events = auditTrail.GetFilteredAuditTrailEvents(null).AuditTrailEvents;
      Assert.Contains(events, e => e.EventId == (short)AuditTrailEventType.LoginFailed && e.Text.Contains("anna"));
      Assert.Contains(events, e => e.EventId == (short)AuditTrailEventType.LoginSucceed && e.UserId == "anna");
    }

    // "Log in as administrator" (the application's ShowAdministratorLoginCommand): a wrong password is one failed login in the audit trail
    [Fact]
    public void TheAdministratorLoginAuditsOneFailedLoginForAWrongPassword()
    {
      _setting.ConnectionString = new NpgsqlConnectionStringBuilder(_setting.ConnectionString) { Database = _name, Pooling = false }.ConnectionString;
      var adapter = new PostgreDatabaseAdapter(_setting);
      adapter.UpdateDatabaseSchema(false);
      var database = new InterfaceFake<IDatabaseService>()
        .Returns("get_IsDatabaseLayerAvailable", true)
        .Returns("get_StructuralDatabaseLayer", adapter.StructuralDatabaseLayer).Object;
      var accessControl = new AccessControlService(database);
      accessControl.UserAdministrationSettings = new UserAdminSettings { Enabled = true, MaxRetries = MaxRetriesType.Three, Expiration = PasswordExpirationType.Infinite };
      Assert.True(accessControl.CreateUser(new User { UserId = "boss", RealName = "Boss", Password = "Secret1", AccessRole = UserRoleType.Administrator, Enabled = true }));
      var auditTrail = new Jalvirio.Fdm.Common.AuditTrailService.AuditTrailService(database, accessControl);

      var timer = new Timer { Interval = 300 };
      timer.Tick += (s, e) => Application.OpenForms.Cast<Form>().ToList().ForEach(f => f.Close());
      timer.Start();
      // The administrator confirmation logic is built directly, and a wrong password gives the
      // same result as the ordinary login.
      Assert.Equal(LoginValidationLogicResult.NotAllowedClearPassword, new ConfirmByAdministratorLoginValidationLogic(accessControl, auditTrail).Login(null, new LoginData("boss", "wrong")));
      timer.Stop();

      // Exactly one LoginFailed event must exist, so a wrong password is not recorded twice.
      Assert.Single(auditTrail.GetFilteredAuditTrailEvents(null).AuditTrailEvents, e => e.EventId == (short)AuditTrailEventType.LoginFailed);
    }
  }
}
