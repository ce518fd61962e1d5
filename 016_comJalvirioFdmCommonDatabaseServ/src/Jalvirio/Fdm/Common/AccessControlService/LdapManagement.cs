/*
 * Stores the LDAP connection settings as prefixed entries in the database's settings store,
 * searches the directory for users and checks a user's password by binding to the directory. The
 * Settings getter and setter fetch the structural database layer on each access, so nothing is
 * cached between calls. TestSettings and Synchronize both run the same search with the settings
 * they are given, optionally bound with given credentials, and turn failures into result types.
 * Authenticate instead reads the stored settings and reports only true or false.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Runtime.InteropServices;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Common.AccessControlService
{
    /// <summary>
    /// LDAP / Active Directory users: the settings (kept in the database's settings), user search and authentication.
    /// </summary>
    public class LdapManagement : ILdapManagement
    {
        /// <summary>
        /// Prepended to every key this class reads or writes, so HostUrl is stored under
        /// Ldap.HostUrl.
        /// </summary>
        private const string SettingPrefix = "Ldap.";
        private static readonly EventLogger logger = EventLogger.Instance;
        private readonly IDatabaseService _databaseService;

        public LdapManagement(IDatabaseService databaseService)
        {
            _databaseService = databaseService;
        }

        public ILdapSettings Settings
        {
            get
            {
                // A missing key reads as an empty string. SearchSubTree is true only when the
                // stored text equals bool.TrueString exactly, which is the "True" the setter
                // writes.
                IStructuralDatabaseLayer layer = _databaseService.StructuralDatabaseLayer;
                return new LdapSettings
                {
                    HostUrl = ReadSetting(layer, "HostUrl"),
                    DistinguishedName = ReadSetting(layer, "DistinguishedName"),
                    UserIdAttribute = ReadSetting(layer, "UserIdAttribute"),
                    NameAttribute = ReadSetting(layer, "NameAttribute"),
                    Filter = ReadSetting(layer, "Filter"),
                    SearchSubTree = ReadSetting(layer, "SearchSubTree") == bool.TrueString
                };
            }
            set
            {
                // Each of the six values is written under its own prefixed key, and value must not
                // be null.
                IStructuralDatabaseLayer layer = _databaseService.StructuralDatabaseLayer;
                layer.SetSetting(SettingPrefix + "HostUrl", value.HostUrl);
                layer.SetSetting(SettingPrefix + "DistinguishedName", value.DistinguishedName);
                layer.SetSetting(SettingPrefix + "UserIdAttribute", value.UserIdAttribute);
                layer.SetSetting(SettingPrefix + "NameAttribute", value.NameAttribute);
                layer.SetSetting(SettingPrefix + "Filter", value.Filter);
                layer.SetSetting(SettingPrefix + "SearchSubTree", value.SearchSubTree.ToString());
            }
        }

        public LdapResult TestSettings(ILdapSettings settings, LoginData loginData = null)
        {
            // Identical to Synchronize: both only run Search, so a test also returns the users it
            // found.
            return Search(settings, loginData);
        }

        public LdapResult Synchronize(ILdapSettings settings, LoginData loginData = null)
        {
            return Search(settings, loginData);
        }

        public bool Authenticate(LoginData loginData)
        {
            // A null login or an empty password returns false without contacting the directory.
            if (loginData == null || string.IsNullOrEmpty(loginData.Password))
                return false;
            try
            {
                // The root path comes from the stored settings, not from settings passed in.
                // DirectoryEntry binds lazily, so reading NativeObject forces the bind with these
                // credentials and throws when the bind fails.
                using (var entry = new DirectoryEntry(Settings.RootPath, loginData.UserId, loginData.Password))
                {
                    return entry.NativeObject != null;
                }
            }
            catch (Exception e)
            {
                // Every failure, whether rejected credentials or an unreachable host, is logged
                // and reported only as false.
                logger.Error(e, "LdapManagement.Authenticate");
                return false;
            }
        }

        /// <summary>
        /// Finds the users that the filter selects below the distinguished name.
        /// </summary>
        private static LdapResult Search(ILdapSettings settings, LoginData loginData)
        {
            // Without a host or a user id attribute no search is tried, and the result carries an
            // empty list.
            if (settings == null || string.IsNullOrEmpty(settings.HostUrl) || string.IsNullOrEmpty(settings.UserIdAttribute))
                return new LdapResult(LdapResultType.ErrorInvalidSettings, new List<IUser>());

            var users = new List<IUser>();
            try
            {
                // Without login data the entry binds in the process's own security context. The
                // entry and the searcher are disposed when the search ends.
                using (var entry = loginData == null ? new DirectoryEntry(settings.RootPath)
                                                     : new DirectoryEntry(settings.RootPath, loginData.UserId, loginData.Password))
                using (var searcher = new DirectorySearcher(entry))
                {
                    // An empty filter matches every object. SearchSubTree chooses between the
                    // whole subtree and only the direct children of the root.
                    searcher.Filter = string.IsNullOrEmpty(settings.Filter) ? "(objectClass=*)" : settings.Filter;
                    searcher.SearchScope = settings.SearchSubTree ? SearchScope.Subtree : SearchScope.OneLevel;
                    // Only the id attribute and, if set, the name attribute are loaded.
                    searcher.PropertiesToLoad.Add(settings.UserIdAttribute);
                    if (!string.IsNullOrEmpty(settings.NameAttribute))
                        searcher.PropertiesToLoad.Add(settings.NameAttribute);

                    foreach (SearchResult result in searcher.FindAll())
                    {
                        string userId = GetProperty(result, settings.UserIdAttribute);
                        // Entries without a user id value are skipped. A missing name falls back
                        // to the id, so an entry with id u17 and no name gets RealName u17.
                        if (!string.IsNullOrEmpty(userId))
                            users.Add(new User { UserId = userId, RealName = GetProperty(result, settings.NameAttribute) ?? userId });
                    }
                }
            }
            catch (COMException e)
            {
                // A COM error from the bind or the query asks for credentials when none were
                // given, and otherwise counts as failed authentication. Users collected before the
                // error are returned as well.
                logger.Error(e, "LdapManagement.Search");
                return new LdapResult(loginData == null ? LdapResultType.PendingUserCredentials : LdapResultType.FailAuthentication, users);
            }
            catch (Exception e)
            {
                // Any other error asks for credentials when none were given; with credentials it
                // is read as unusable settings.
                logger.Error(e, "LdapManagement.Search");
                return new LdapResult(loginData == null ? LdapResultType.PendingUserCredentials : LdapResultType.ErrorInvalidSettings, users);
            }
            return new LdapResult(LdapResultType.Success, users);
        }

        private static string GetProperty(SearchResult result, string name)
        {
            // Returns the attribute's first value as text, or null when the name is empty or the
            // result has no value for it.
            return !string.IsNullOrEmpty(name) && result.Properties.Contains(name) && result.Properties[name].Count > 0
                ? Convert.ToString(result.Properties[name][0]) : null;
        }

        private static string ReadSetting(IStructuralDatabaseLayer layer, string key)
        {
            string value;
            return layer.TryGetSetting(SettingPrefix + key, out value) ? value : string.Empty;
        }
    }
}
