/*
 * Runs AccessControlService against an in-memory fake of the database service. CreateDatabase
 * answers the structural layer's calls from the test's fields: users are kept as clones keyed by
 * user id, and used passwords sit in a list that is handed back newest first. The user-admin
 * settings and the user-to-plant-node table are returned as the same objects each time, so when a
 * test changes them, the service sees the change from then on. The tests cover licensing, login
 * with lockout, salted password storage, rights by role and plant node, and password-change rules.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Jalvirio.Fdm.Common.AccessControlService;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Xunit;

namespace Fdm.Tests.DatabaseServiceTests
{
  public class AccessControlServiceTests
  {
    /// <summary>
    /// Holds stored copies: the service's changes reach this store only when CreateUser or
    /// UpdateUser writes a clone back, and GetUserByUserId also hands out clones.
    /// </summary>
    private readonly Dictionary<string, IUser> _users = new Dictionary<string, IUser>();
    private readonly List<string> _usedPasswords = new List<string>();
    private readonly UserAdminSettings _settings = new UserAdminSettings { Enabled = true, MaxRetries = MaxRetriesType.Three, Expiration = PasswordExpirationType.Infinite };
    /// <summary>
    /// Rows of user database id and plant node id, empty until a test adds them.
    /// </summary>
    private readonly DataTable _userInTopology = new DataTable();

    public AccessControlServiceTests()
    {
      _userInTopology.Columns.Add("userId", typeof(long));
      _userInTopology.Columns.Add("plantNodeId", typeof(long));
    }

    private IDatabaseService CreateDatabase()
    {
      // InterfaceFake answers by member name, with property getters under their get_ names.
      // Returns gives a fixed value, and On runs a handler on the call's arguments.
      var layer = new InterfaceFake<IStructuralDatabaseLayer>()
        .Returns("get_UserAdminSettings", _settings)
        .Returns("get_RawUserInTopologyTable", _userInTopology)
        .On("GetAllUsers", args => _users.Values.ToList())
        .On("GetUserByUserId", args => _users.ContainsKey((string)args[0]) ? (IUser)_users[(string)args[0]].Clone() : null)
        .On("CreateUser", args => { var u = (IUser)args[0]; u.DatabaseId = _users.Count + 1; _users[u.UserId] = (IUser)u.Clone(); return null; })
        .On("UpdateUser", args => { var u = (IUser)args[0]; _users[u.UserId] = (IUser)u.Clone(); return null; })
        .On("GetUsedPasswords", args => _usedPasswords.AsEnumerable().Reverse().ToList())
        .On("InsertUsedPassword", args => { _usedPasswords.Add((string)args[1]); return null; });
      return new InterfaceFake<IDatabaseService>()
        .Returns("get_IsDatabaseLayerAvailable", true)
        .Returns("get_StructuralDatabaseLayer", layer.Object).Object;
    }

    private AccessControlService CreateServiceWithUser(string userId, string password, UserRoleType role)
    {
      var service = new AccessControlService(CreateDatabase());
      Assert.True(service.CreateUser(new User { UserId = userId, RealName = userId, Password = password, AccessRole = role }));
      return service;
    }

    [Fact]
    public void LicenceIsRefusedUnderTheCodeMeterStandIn()
    {
      var service = new AccessControlService(CreateDatabase());
      ILicensing licensing = service.Licensing;
      Assert.Equal(LicenseType.NoLicense, licensing.CurrentLicense);
      // Monitoring reports NoLicense as an error state rather than throwing, and reporting stays
      // off.
      Assert.Equal(LicenseErrorState.NoLicense, licensing.StartLicenseMonitoring(true));
      Assert.False(licensing.IsReportingAllowed);
      // The automatic access control and the simple licensing built from the service also end up
      // with no licence.
      Assert.Equal(LicenseType.NoLicense, new AutomaticAccessControlService(CreateDatabase(), true).Licensing.CurrentLicense);
      Assert.Equal(LicenseType.NoLicense, LicensingFactory.CreateSimpleLicensing(service).CurrentLicense);
    }

    [Fact]
    public void LoginTakesTheStoredPasswordAndLocksAfterTheAllowedRetries()
    {
      var service = CreateServiceWithUser("anna", "Secret1", UserRoleType.Operator);
      // The stored password differs from the plain text.
      Assert.NotEqual("Secret1", _users["anna"].Password);
      bool loggedIn = false;
      service.LoggedIn += (s, e) => loggedIn = true;
      Assert.True(service.IsLoggedOut);

      Assert.Equal(LoginStateType.Valid, service.LogIn("anna", "Secret1"));
      Assert.True(loggedIn);
      Assert.Equal("anna", service.UserId);
      Assert.Equal(UserRoleType.Operator, service.UserRole);
      service.LogOut();
      Assert.True(service.IsLoggedOut);

      // An unknown user gets the same answer as a wrong password and does not count against anna's
      // attempts.
      Assert.Equal(LoginStateType.InvalidPassword, service.LogIn("nobody", "Secret1"));
      Assert.Equal(LoginStateType.InvalidPassword, service.LogIn("anna", "wrong"));
      Assert.Equal(LoginStateType.InvalidPassword, service.LogIn("anna", "wrong"));
      // With MaxRetries set to Three, the third wrong password in a row already returns
      // ExceededNumberOfLoginAttempts, and the correct password is refused after that too.
      Assert.Equal(LoginStateType.ExceededNumberOfLoginAttempts, service.LogIn("anna", "wrong"));
      Assert.Equal(LoginStateType.ExceededNumberOfLoginAttempts, service.LogIn("anna", "Secret1"));
      Assert.True(service.IsLoggedOut);
    }

    [Fact]
    public void EqualPasswordsAreStoredSaltedAndAPasswordStoredInTheEarlierFormStillLogsIn()
    {
      var service = CreateServiceWithUser("anna", "Secret1", UserRoleType.Operator);
      Assert.True(service.CreateUser(new User { UserId = "otto", RealName = "otto", Password = "Secret1", AccessRole = UserRoleType.Operator }));
      // The same password gives different stored values for the two users.
      Assert.NotEqual(_users["anna"].Password, _users["otto"].Password);
      Assert.Equal(LoginStateType.Valid, service.LogIn("otto", "Secret1"));

      _users["anna"].Password = "ZDUCHfIpTeaakdEWWtoexCXd3yRx81aLdiltepUQps2="; // "Secret1" as an unsalted SHA-256 hash
      // Overwriting the stored entry takes effect because the fake hands the service a clone of it
      // on the next lookup.
      Assert.Equal(LoginStateType.InvalidPassword, service.LogIn("anna", "Secret2"));
      Assert.Equal(LoginStateType.Valid, service.LogIn("anna", "Secret1"));
    }

    [Fact]
    public void RightsFollowTheRoleAndTheAssignedPlantNodes()
    {
      var service = CreateServiceWithUser("otto", "pw", UserRoleType.Operator);
      Assert.False(service.IsAllowed(PermissionType.ExportExcelCsvData));
      // otto was created first and so has DatabaseId 1. The row (1, 4) is his and (2, 5) belongs
      // to no user here, which gives rights to plant node 4 only.
      _userInTopology.Rows.Add(1L, 4L);
      _userInTopology.Rows.Add(2L, 5L);

      service.LogIn("otto", "pw");
      // After login, the operator role grants Excel/CSV export but neither merging devices nor
      // adding users.
      Assert.True(service.IsAllowed(PermissionType.ExportExcelCsvData));
      Assert.False(service.IsAllowed(PermissionType.MergeDevices));
      Assert.False(service.IsAllowed(PermissionType.UserAdministrationAddUser));
      Assert.Equal(new[] { 4 }, service.GetUserAccessRights());

      // The settings object is shared with the fake, so turning user administration off applies at
      // once.
      _settings.Enabled = false;
      Assert.True(service.IsAllowed(PermissionType.UserAdministrationAddUser));
      // Reporting stays with its licence, whatever the user administration says.
      Assert.False(service.IsAllowed(PermissionType.PermBpiReporting));
      // Returns null instead of a list of plant nodes once user administration is off.
      Assert.Null(service.GetUserAccessRights());
    }

    [Fact]
    public void PasswordChangeKeepsTheRulesAndTheHistory()
    {
      var service = CreateServiceWithUser("bert", "first1", UserRoleType.Administrator);
      // These rules are set after the user was created with first1, so they only apply to the
      // changes below.
      _settings.MinimumLength = 6;
      _settings.RequiresNumbers = true;
      _settings.MaxDifferentPasswords = 2;
      IUser user = service.GetUserByUserId("bert");

      // The changes are refused in turn for: a wrong old password, a new password equal to the old
      // one, 5 characters against the minimum of 6, and no digit.
      Assert.False(service.ChangePassword(user, "wrong1", "second2"));
      Assert.False(service.ChangePassword(user, "first1", "first1"));
      Assert.False(service.ChangePassword(user, "first1", "short"));
      Assert.False(service.ChangePassword(user, "first1", "noNumbers"));
      Assert.True(service.ChangePassword(user, "first1", "second2"));
      Assert.Equal(LoginStateType.Valid, service.LogIn("bert", "second2"));

      // A separate checker over a fresh fake that reads the same _usedPasswords list; with
      // MaxDifferentPasswords at 2, the earlier password first1 is rejected.
      var check = new CheckPasswordSettings(CreateDatabase());
      Assert.Equal(PasswordFailureType.MaxDifferentPasswords, check.CheckPassword(_users["bert"], "first1"));
      // The same check with its last argument false returns None for that password.
      Assert.Equal(PasswordFailureType.None, check.CheckPassword(_users["bert"], "first1", false));
    }
  }
}
