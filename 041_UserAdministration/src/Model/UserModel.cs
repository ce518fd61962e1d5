/*
 * Holds an editable copy of all users and their pending changes, then writes everything to the
 * access control service and the structural database in one Save. Reload clones every user from
 * the service and empties four pending stores: per-user change flags, cached access-right lists,
 * users whose access changed, and deleted users. AddUser, UpdateUser, DeleteUser, SetAccessRights
 * and Synchronize change only these in-memory structures, and IsSaveNecessary reports whether any
 * pending store other than the cache is non-empty. Save handles deletions first, then creations
 * and updates, then access-right rewrites, and logs an audit trail event for each.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Plugin.UserAdministration.Model
{
    /// <summary>
    /// Keeps the users and their plant view access rights while the user administration is open; the changes
    /// (new, changed, deleted users and changed access rights) are written by <see cref="Save"/>.
    /// </summary>
    public class UserModel
    {
        private readonly IAccessControlService _accessControlService;
        private readonly IDatabaseService _databaseService;
        private readonly IAuditTrailService _auditTrailService;
        /// <summary>
        /// Flags are ORed together; a user added and then edited holds New plus Changed, and Save
        /// treats New as taking precedence.
        /// </summary>
        private readonly Dictionary<IUser, UserChanges> _userChanges = new Dictionary<IUser, UserChanges>();
        /// <summary>
        /// Filled lazily by GetAccessRights and replaced by SetAccessRights; Save reads the lists
        /// to assign from here.
        /// </summary>
        private readonly Dictionary<IUser, IList<int>> _accessRights = new Dictionary<IUser, IList<int>>();
        /// <summary>
        /// Save rewrites access only for users that have an entry here.
        /// </summary>
        private readonly Dictionary<IUser, PlantViewAccessChanges> _accessChanges = new Dictionary<IUser, PlantViewAccessChanges>();
        private readonly List<IUser> _deletedUsers = new List<IUser>();

        public UserModel(IAccessControlService accessControlService, IDatabaseService databaseService,
                         ITopologyService topologyService, IAuditTrailService auditTrailService)
        {
            _accessControlService = accessControlService;
            _databaseService = databaseService;
            _auditTrailService = auditTrailService;
            Reload();
        }

        public IList<IUser> Users { get; private set; }

        public bool IsSaveNecessary
        {
            get { return _userChanges.Count > 0 || _deletedUsers.Count > 0 || _accessChanges.Count > 0; }
        }

        public bool ContainsAdminUser
        {
            get { return Users.Any(u => u.AccessRole == UserRoleType.Administrator); }
        }

        public void Reload()
        {
            // Every user is cloned and all pending stores are cleared, so calling Reload also
            // drops any unsaved edits.
            Users = _accessControlService.AllUsers.Select(u => (IUser)u.Clone()).ToList();
            _userChanges.Clear();
            _accessRights.Clear();
            _accessChanges.Clear();
            _deletedUsers.Clear();
        }

        public IUser GetUserById(string userId)
        {
            // Returns the first user whose id matches by string equality, or null.
            return Users.FirstOrDefault(u => u.UserId == userId);
        }

        public void AddUser(IUser user)
        {
            Users.Add(user);
            // Overwrites any earlier flags for this instance; an existing id is not checked.
            _userChanges[user] = UserChanges.New;
        }

        public void UpdateUser(IUser user, bool passwordChanged)
        {
            UserChanges changes;
            // A missing entry leaves changes at the default zero, so the OR works on the first
            // update, and an existing New flag is kept.
            _userChanges.TryGetValue(user, out changes);
            changes |= UserChanges.Changed;
            if (passwordChanged)
            {
                changes |= UserChanges.PasswordChanged;
            }

            _userChanges[user] = changes;
        }

        public void DeleteUser(IUser user)
        {
            // Looks the user up by id, so a clone passed in still removes the model's own
            // instance.
            IUser modelUser = GetUserById(user.UserId);
            if (modelUser == null)
            {
                return;
            }

            Users.Remove(modelUser);
            UserChanges changes;
            // A user added and deleted before Save is simply dropped; only users that already
            // existed are queued for removal.
            bool isNew = _userChanges.TryGetValue(modelUser, out changes) && (changes & UserChanges.New) != 0;
            _userChanges.Remove(modelUser);
            _accessRights.Remove(modelUser);
            _accessChanges.Remove(modelUser);
            if (!isNew)
            {
                _deletedUsers.Add(modelUser);
            }
        }

        public IList<int> GetAccessRights(IUser user)
        {
            IUser modelUser = user == null ? null : GetUserById(user.UserId);
            if (modelUser == null)
            {
                return new List<int>();
            }

            IList<int> accessRights;
            // On the first call, an existing user is read from the service with null mapped to an
            // empty list, and a new user gets an empty list without a service call. The cached
            // list itself is returned, so changing it directly is not recorded as a change.
            if (!_accessRights.TryGetValue(modelUser, out accessRights))
            {
                UserChanges changes;
                bool isNew = _userChanges.TryGetValue(modelUser, out changes) && (changes & UserChanges.New) != 0;
                accessRights = isNew ? new List<int>() : (_accessControlService.GetUserAccessRights(modelUser) ?? new List<int>());
                _accessRights[modelUser] = accessRights;
            }

            return accessRights;
        }

        public void SetAccessRights(IUser user, IList<int> accessRights)
        {
            IList<int> current = GetAccessRights(user);
            // The comparison ignores order: current {3, 1} against new {1, 3} matches, so no
            // change is recorded.
            if (current.OrderBy(id => id).SequenceEqual(accessRights.OrderBy(id => id)))
            {
                return;
            }

            // The user must belong to the model, because a null key would make the dictionary
            // throw.
            IUser modelUser = GetUserById(user.UserId);
            // Stores a copy, so later changes to the caller's list do not touch the pending
            // rights.
            _accessRights[modelUser] = new List<int>(accessRights);
            _accessChanges[modelUser] = PlantViewAccessChanges.TopologyAccessChanged;
        }

        public void Synchronize(IList<IUser> directoryUsers)
        {
            if (directoryUsers == null)
            {
                return;
            }

            // Only adds users that are unknown or updates changed real names; users missing from
            // the directory are neither removed nor changed.
            foreach (IUser directoryUser in directoryUsers)
            {
                IUser user = GetUserById(directoryUser.UserId);
                if (user == null)
                {
                    AddUser(directoryUser);
                }
                else if (user.RealName != directoryUser.RealName)
                {
                    user.RealName = directoryUser.RealName;
                    UpdateUser(user, false);
                }
            }
        }

        public void Save()
        {
            // A failed RemoveUser gets no audit event, but the user is still cleared from the
            // pending list at the end.
            foreach (IUser user in _deletedUsers)
            {
                if (_accessControlService.RemoveUser(user))
                {
                    _auditTrailService.CreateAuditTrailEvent(AuditTrailEventType.UserDeleted, user.UserId);
                }
            }

            foreach (KeyValuePair<IUser, UserChanges> change in _userChanges)
            {
                // New takes precedence, so a new user's PasswordChanged flag never leads to an
                // UpdateUser call.
                if ((change.Value & UserChanges.New) != 0)
                {
                    if (_accessControlService.CreateUser(change.Key))
                    {
                        _auditTrailService.CreateAuditTrailEvent(AuditTrailEventType.UserCreated, change.Key.UserId);
                    }
                }
                else if (_accessControlService.UpdateUser(change.Key, (change.Value & UserChanges.PasswordChanged) != 0))
                {
                    _auditTrailService.CreateAuditTrailEvent(AuditTrailEventType.UserUpdated, change.Key.UserId);
                }
            }

            IStructuralDatabaseLayer structuralDatabaseLayer = _databaseService.StructuralDatabaseLayer;
            foreach (IUser user in _accessChanges.Keys)
            {
                // Revokes all access and then assigns every listed node, and the grant event lists
                // the node ids, for example "u1: 4, 7".
                structuralDatabaseLayer.RevokeUserFromTopology(user);
                _auditTrailService.CreateAuditTrailEvent(AuditTrailEventType.UserTopologyAccessRevoked, user.UserId);
                foreach (int plantNodeId in _accessRights[user])
                {
                    structuralDatabaseLayer.AssignUserToTopology(user, plantNodeId);
                }

                _auditTrailService.CreateAuditTrailEvent(AuditTrailEventType.UserTopologyAccessGranted,
                    string.Format(CultureInfo.InvariantCulture, "{0}: {1}", user.UserId, string.Join(", ", _accessRights[user])));
            }

            // All pending stores are cleared whatever the individual calls returned; the
            // _accessRights cache is kept because it holds the saved lists.
            _userChanges.Clear();
            _accessChanges.Clear();
            _deletedUsers.Clear();
        }
    }
}
