/*
 * Moves user accounts between the structural database and a binary settings file: export reads
 * every user, adds each one's used passwords and access rights, stores the current authentication
 * mode, and serializes it all with BinaryFormatter into a memory stream. Import deserializes the
 * same UsersSetting and refuses the whole file when the authentication mode differs from the
 * current one. Otherwise it creates each user whose id is not already taken. Access rights are
 * held as plant node descriptions rather than database ids, so import finds matching nodes by
 * path, type and name in the current topology.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;

using Jalvirio.Fdm.Common.ArchivService.Settings.Binaries;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.BusinessEntities.Linq;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.ArchivService;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Shared.Logging;
using ImportResources = Jalvirio.Fdm.Common.Resources.Import.Resources;
using ExportResources = Jalvirio.Fdm.Common.Resources.Export.Resources;

namespace Jalvirio.Fdm.Common.ArchivService.Settings.Files
{
    public class UsersSettingsFile : ISettingsFile
    {
        private readonly IDatabaseService _databaseService;
        private readonly IAuditTrailService _auditTrailService;
        private readonly IAccessControlService _accessControlService;
        private readonly ITopologyService _topologyService;
        /// <summary>
        /// Shared logger instance; import uses it to record database and per-user failures that are
        /// also returned as results.
        /// </summary>
        private readonly EventLogger _logger = EventLogger.Instance;

        public UsersSettingsFile(IDatabaseService databaseService, IAuditTrailService auditTrailService, IAccessControlService accessControlService, ITopologyService topologyService)
        {
            _databaseService = databaseService;
            _auditTrailService = auditTrailService;
            _accessControlService = accessControlService;
            _topologyService = topologyService;
        }

        public string FileName
        {
            // Compared case-insensitively in CanImport, so "users.settings" is also accepted.
            get { return "Users.settings"; }
        }

        public SettingsCategory Category
        {
            get { return SettingsCategory.Users; }
        }

        public bool CanExport
        {
            get { return true; }
        }

        /// <summary>
        /// Any failure while reading or serializing is wrapped in an InvalidOperationException
        /// whose message names this file.
        /// </summary>
        public Stream CreateExportStream(ExportSettingsOptions options)
        {
            try
            {
                var allUsers = _databaseService.StructuralDatabaseLayer.GetAllUsers();
                // Each user goes through Create(IUser), which makes database and access control
                // calls per user.
                var binaryUsers = allUsers.Select(Create).ToList();
                var userSettings = new UsersSetting(binaryUsers, _accessControlService.UserAdministrationSettings.AuthenticationMode);

                var formatter = new BinaryFormatter();
                var stream = new MemoryStream();
                formatter.Serialize(stream, userSettings);
                // Rewound so the caller reads the serialized data from the beginning.
                stream.Seek(0, SeekOrigin.Begin);

                return stream;
            }
            catch (Exception exception)
            {
                var message = string.Format(CultureInfo.InvariantCulture, ExportResources.ExportSettings_CannotCreateFileDatabaseAccessFailed, FileName);
                throw new InvalidOperationException(message, exception);
            }
        }

        public bool CanImport(string fileName, Stream stream)
        {
            try
            {
                // Short-circuits on the name, so the stream is read only for a matching file; a
                // deserialization error, or a stream that yields null, makes this return false.
                return FileName.Equals(fileName, StringComparison.OrdinalIgnoreCase) && CreateFromStream(stream) != null;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public IList<SettingsProgressResult> ImportFromStream(string fileName, Stream stream, ImportState importState)
        {
            var resultList = new List<SettingsProgressResult>();

            // Deserializes from the stream's current position.
            var usersSetting = CreateFromStream(stream);
            var userAdmSettings = _accessControlService.UserAdministrationSettings;

            // When the modes differ, no user from the file is imported and one result covers the
            // whole file; if there are no administration settings, the check is skipped and import
            // proceeds.
            if (userAdmSettings != null && userAdmSettings.AuthenticationMode != usersSetting.AuthenticationMode)
            {
                resultList.Add(new SettingsProgressResult(SettingsResult.SettingsExportedButNotImported, SettingsCategory.Users, ImportResources.ImportSettings_UserAuthenticationChanged, fileName));
                return resultList;
            }

            resultList.AddRange(AddUsersToDatabase(usersSetting, fileName));

            return resultList;
        }

        public IEnumerable<string> GetHostNames(string fileName, Stream stream)
        {
            // Users are not bound to hosts, so this category reports none.
            return Enumerable.Empty<string>();
        }

        private UsersSetting CreateFromStream(Stream stream)
        {
            // Types are resolved through DeserializationBinder, and with the Simple style
            // assemblies are matched by simple name only.
            var formatter = new BinaryFormatter
            {
                Binder = new DeserializationBinder(),
                AssemblyFormat = FormatterAssemblyStyle.Simple
            };
            return (UsersSetting) formatter.Deserialize(stream);
        }

        private DatabaseUser Create(IUser user)
        {
            // Used passwords and access rights go into the export alongside the user itself.
            var usedPasswords = _databaseService.StructuralDatabaseLayer.GetUsedPasswords(user);
            var accessPlantNodes = _accessControlService.GetUserAccessRights(user);
            // Rights whose node id is not found in the current topology come back null from
            // Create(int) and are dropped; a null rights list becomes an empty one.
            var accessRight = accessPlantNodes == null ? new List<PlantNodeInfo>() : accessPlantNodes.Select(Create).Where(r => r != null).ToList();

            return new DatabaseUser(user) {UsedPasswords = usedPasswords.ToList(), AccessRights = accessRight};
        }

        /// <summary>
        /// Turns a stored node id into a PlantNodeInfo, adding the device or configuration object
        /// so the node can be recognised on import.
        /// </summary>
        private PlantNodeInfo Create(int plantNodeId)
        {
            var plantNode = FindPlantNode(_topologyService.RootNode, plantNodeId);
            if (plantNode != null)
            {
                var plantNodeInfo = new PlantNodeInfo(plantNode);
                if (plantNode.PlantNodeType == PlantNodeType.Device)
                    plantNodeInfo.Device = _topologyService.GetDevice(plantNode);

                if (plantNode.PlantNodeType == PlantNodeType.Configuration)
                    plantNodeInfo.Configuration = _databaseService.StructuralDatabaseLayer.GetConfiguration(plantNode.DeviceOrConfigurationId).Result;

                return plantNodeInfo;
            }
            // An id absent from the topology tree yields null.
            return null;
        }

        /// <summary>
        /// Depth-first, parent before children, returning the first node whose DatabaseId matches;
        /// the int id widens to long.
        /// </summary>
        private IPlantNode FindPlantNode(IPlantNode parent, long plantNodeId)
        {
            if (parent.DatabaseId == plantNodeId)
                return parent;

            foreach (var child in parent.Children)
            {
                var node = FindPlantNode(child, plantNodeId);
                if (node != null)
                    return node;
            }
            return null;
        }

        /// <summary>
        /// One result per user in the file: existing ids are reported as not imported, the rest as
        /// AddUser decides.
        /// </summary>
        private IList<SettingsProgressResult> AddUsersToDatabase(UsersSetting file, string fileName)
        {
            var results = new List<SettingsProgressResult>();
            try
            {
                var existingUsers = _databaseService.StructuralDatabaseLayer.GetAllUsers();
                foreach (var setting in file.Users)
                {
                    // Duplicates are checked against the users read once before the loop, ignoring
                    // case, so "Admin" in the file matches "admin" in the database.
                    if (existingUsers.Any(existing => string.Equals(setting.User.UserId, existing.UserId, StringComparison.OrdinalIgnoreCase)))
                    {
                        var message = string.Format(CultureInfo.InvariantCulture, ImportResources.ImportSettings_UserAlreadyExists, setting.User.UserId);
                        results.Add(new SettingsProgressResult(SettingsResult.SettingsExportedButNotImported, SettingsCategory.Users, message, fileName));
                    }
                    else
                    {
                        var result = AddUser(setting, fileName);
                        results.Add(result);
                    }
                }
            }
            catch (DatabaseException exception)
            {
                // A DatabaseException ends the loop; results gathered so far are kept, one Failed
                // entry is added, and later users are not attempted.
                _logger.Exception("Database access failed.", exception);

                var message = string.Format(CultureInfo.InvariantCulture, ImportResources.ImportSettings_DatabaseAccessFailed, fileName);
                results.Add(new SettingsProgressResult(SettingsResult.Failed, SettingsCategory.Users, message, fileName));
            }
            return results;
        }

        /// <summary>
        /// Creates the user, then its password history, access rights and audit events in that
        /// order; any exception yields a Failed result, and steps done before it are not undone
        /// here.
        /// </summary>
        private SettingsProgressResult AddUser(DatabaseUser databaseUser, string fileName)
        {
            var user = databaseUser.User;
            try
            {
                _databaseService.StructuralDatabaseLayer.CreateUser(user);

                foreach (var password in databaseUser.UsedPasswords)
                {
                    _databaseService.StructuralDatabaseLayer.InsertUsedPassword(user, password);
                }
                SetAccessRights(user, databaseUser.AccessRights);
                var logString = string.Format(CultureInfo.InvariantCulture, "{0} ({1})", user.UserId, TranslationHelper.GetUserRoleName(user.AccessRole));
                _auditTrailService.CreateAuditTrailEvent(AuditTrailEventType.UserCreated, logString);
                // A disabled user gets a second audit event after the creation event.
                if (!user.Enabled)
                {
                    _auditTrailService.CreateAuditTrailEvent(AuditTrailEventType.UserDisabled, logString);
                }

                var message = string.Format(CultureInfo.InvariantCulture, ImportResources.ImportSettings_UserImported, user.UserId, TranslationHelper.GetUserRoleName(user.AccessRole));
                return new SettingsProgressResult(SettingsResult.Success, SettingsCategory.Users, message, fileName);
            }
            catch (Exception exception)
            {
                _logger.Exception("Exception during adding of user " + user.UserId, exception);

                var message = string.Format(CultureInfo.InvariantCulture, ImportResources.ImportSettings_UserCouldNotBeImported, user.UserId);
                return new SettingsProgressResult(SettingsResult.Failed, SettingsCategory.Users, message, fileName);
            }
        }

        /// <summary>
        /// For each stored right, assigns the first candidate node that passes the device or
        /// configuration check; a right with no such node is skipped without a result.
        /// </summary>
        private void SetAccessRights(IUser user, IList<PlantNodeInfo> accessRights)
        {
            foreach (var info in accessRights)
            {
                // FindPlantNodes is lazy, so the break below stops the search, and GetDevice or
                // GetConfiguration run only for nodes visited before the first match.
                foreach (var plantNode in GetPlantNodes(info))
                {
                    if (plantNode.PlantNodeType == PlantNodeType.Device)
                    {
                        var device = _topologyService.GetDevice(plantNode);
                        // A null device on either side counts as a mismatch, so such a device node
                        // is never assigned.
                        if (!IsEqual(device, info.Device))
                            continue;
                    }
                    if (plantNode.PlantNodeType == PlantNodeType.Configuration)
                    {
                        var config = _databaseService.StructuralDatabaseLayer.GetConfiguration(plantNode.DeviceOrConfigurationId).Result;
                        // Configuration nodes must match the exported configuration; other node
                        // types need only the path, type and name match.
                        if (!IsEqual(config, info.Configuration))
                            continue;
                    }

                    _databaseService.StructuralDatabaseLayer.AssignUserToTopology(user, plantNode.DatabaseId);
                    break;
                }
            }
        }

        /// <summary>
        /// Follows info.Path from the root one name at a time, taking only structural children,
        /// then searches that subtree. For Path ["Plant1", "Area2"] it goes root, Plant1, Area2,
        /// then searches under Area2 including Area2 itself.
        /// </summary>
        private IEnumerable<IPlantNode> GetPlantNodes(PlantNodeInfo info)
        {
            var plantNode = _topologyService.RootNode;
            foreach (var path in info.Path)
            {
                // Name match ignores case; the first matching structural child is taken when
                // several share a name.
                plantNode = plantNode.Children.FirstOrDefault(c => string.Equals(c.Name, path, StringComparison.OrdinalIgnoreCase) && IsStructuralNode(c));
                if (plantNode == null)
                    return new IPlantNode[0];
            }
            // An empty path searches the whole tree from the root.
            return FindPlantNodes(plantNode, info);
        }

        private static IEnumerable<IPlantNode> FindPlantNodes(IPlantNode parent, PlantNodeInfo info)
        {
            // The starting node is itself a candidate, and results come in depth-first order with
            // a parent before its children.
            if (parent.PlantNodeType == info.NodeType && string.Equals(parent.Name, info.Name, StringComparison.OrdinalIgnoreCase))
                yield return parent;
            foreach (var child in parent.Children)
                foreach (var node in FindPlantNodes(child, info))
                    yield return node;
        }

        /// <summary>
        /// Plant, area, document folder and device folder nodes can appear on a path; any other
        /// type ends the walk.
        /// </summary>
        private bool IsStructuralNode(IPlantNode node)
        {
            return node.PlantNodeType == PlantNodeType.Plant || node.PlantNodeType == PlantNodeType.Area || node.PlantNodeType == PlantNodeType.DocumentFolder || node.PlantNodeType == PlantNodeType.DeviceFolder;
        }

        private static bool IsEqual(IConfiguration x, IConfiguration y)
        {
            // Null on either side is unequal, even when both are null.
            if (x == null || y == null)
                return false;
            return x.Equals(y);
        }

        private static bool IsEqual(IDevice x, IDevice y)
        {
            if (x == null || y == null)
                return false;
            // Serial number and name compare ordinally with case, unlike the node name
            // comparisons, which ignore case.
            return string.Equals(x.SerialNumber, y.SerialNumber) && x.DeviceType == y.DeviceType && x.Subtype == y.Subtype && string.Equals(x.Name, y.Name);
        }
    }
}
