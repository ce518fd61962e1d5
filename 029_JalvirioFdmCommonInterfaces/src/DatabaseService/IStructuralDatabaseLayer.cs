/*
 * Declares the storage contract for the structural side of the data: devices and their
 * configurations, the plant tree that holds them, visualization templates and their tree, users
 * and their topology assignments, audit trail events, and key-value settings. Merging devices or
 * configurations reports its outcome through the two result enums declared here. Several members
 * expose raw DataTable views beside typed getters. Time coverage is requested as IPeriod values
 * per device, configuration or database id.
 */
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using System;
using System.Collections.Generic;
using System.Data;

namespace Jalvirio.Fdm.Common.Interfaces.DatabaseService
{
    /// <summary>
    /// None is the first member and so the default value, distinct from Successful; a result that
    /// was never assigned reads as None.
    /// </summary>
    public enum MergeDevicesResult
    {
        None,
        Successful,
        ErrorOverlappingTimespans,
        IncompatibleDevices
    }
    /// <summary>
    /// Values follow declaration order, for example None 0, Successful 1, ErrorInvalidArguments 2,
    /// UserCancel 5 and UnableToMergeConfigurations 10. Reordering members changes these numbers.
    /// </summary>
    public enum MergeConfigurationsResult
    {
        None,
        Successful,
        ErrorInvalidArguments,

        /// <summary>
        /// The two given configurations could not be merged, because they are not comparable (different validity settings, original names, or tags)
        /// </summary>
        ErrorNotCompatible,

        /// <summary>
        /// The two given configurations could not be merged, because they contain data for the same timespans.
        /// </summary>
        ErrorOverlappingTimespans,

        /// <summary>
        /// The user cancelled the merge process.
        /// </summary>
        UserCancel,
        ChannelOverhead,
        Error,
        IncompatibleVersion,
        TimeOverlap,
        UnableToMergeConfigurations
    }

    public interface IStructuralDatabaseLayer
    {
        /// <summary>
        /// The first and third overloads differ only by parentNode, which gives the plant node to
        /// place the device under. The second overload takes the same parameters as the first.
        /// </summary>
        DeviceResult CreateIfNewDevice(IAccessControlService accessControlService, DeviceInfo deviceInfo, ConfigurationInfo configInfo);
        DeviceResult CreateDeviceIgnoreChannels(IAccessControlService accessControlService, DeviceInfo deviceInfo, ConfigurationInfo configInfo);
        DeviceResult CreateIfNewDevice(IAccessControlService accessControlService, DeviceInfo deviceInfo, ConfigurationInfo configInfo, IPlantNode parentNode);
        MergeDevicesResult MergeDevices(IPlantNode sourceNode, IPlantNode targetNode, IDevice sourceDevice, IDevice targetDevice);
        /// <summary>
        /// Configurations are chosen by Int32 index within the given device, not by a long database
        /// id as most other members of this interface use.
        /// </summary>
        MergeConfigurationsResult MergeConfigurations(IDevice device, Int32 sourceConfigIndex, Int32 targetConfigIndex);
        void DeleteConfiguration(long configurationId);
        void DeleteConfiguration(IConfiguration configuration, IPeriod period);
        void DeleteDevice(long deviceId);
        /// <summary>
        /// The id overload above returns void, while this device-and-period overload returns a bool
        /// the caller can check.
        /// </summary>
        bool DeleteDevice(IDevice device, IPeriod period);
        IConfiguration CreateIfNewConfiguration(IDevice device, ConfigurationInfo configInfo);
        bool IsDataAvailable(IConfiguration configuration, IPeriod period);
        bool IsDataAvailable(IChannel channel);

        IPeriod GetDeviceRange(IDevice device);
        IPeriod GetConfigurationRange(IConfiguration configuration);
        IPeriod GetPartialConfigurationRange(long databaseId);
        IPeriod GetDataRange(long configurationDatabaseId);
        IPeriod GetEventRange(long configurationDatabaseId);

        /// <summary>
        /// Returns an array of periods, whereas each Get*Range member above returns a single
        /// IPeriod.
        /// </summary>
        IPeriod[] UpdateConfigurationRange(long configurationDatabaseId);

        // Plant related Methods
        DataTable RawPlantView { get; }
        IPlantNode GetDeviceNodeWithChildren(IDevice device);

        // device related methods
        DatabaseResult<IDevice> GetDevice(long deviceDatabaseId);
        DatabaseResultList<IDevice> GetAllDevices();
        void UpdateDevice(IDevice device);

        DatabaseResult<IDevice> GetDevice(IBusinessEntity configuration);
        DatabaseResultList<IDevice> GetDevices(DeviceInfo deviceInfo);
        DatabaseResult<IConfiguration> GetConfiguration(long configurationDatabaseId);

        void UpdatePlantNode(IPlantNode node);

        /// <summary>
        /// The last argument is a long whose name covers either a device or a configuration, so its
        /// meaning goes with the PlantNodeType passed beside it.
        /// </summary>
        IPlantNode CreatePlantNode(long parentId, string name, PlantNodeType type, long deviceOrConfigurationId);
        void RemoveSubtree(IPlantNode node);
        void CreateAuditTrailEvent(IAuditTrailEvent auditTrailEvent);
        DatabaseResultList<IAuditTrailEvent> GetAuditTrailEvents();

        DataTable RawTemplateView { get; }
        ITemplate GetVisualizationTemplate(ITemplateNode templateNode);
        ITemplate GetVisualizationTemplate(long databaseId);
        void UpdateVisualizationTemplate(ITemplate visualizationTemplate);
        void UpdateTemplateNodeNameAndParent(ITemplateNode templateNode);
        ITemplateNode CreateTemplateFolderNode(ITemplateNode parentNode, string name);
        ITemplateNode CreateTemplateNode(ITemplateNode parentNode, string name, ITemplate visualizationTemplate);
        void RemoveTemplateNode(ITemplateNode node);
        IList<long> GetTemplateIdsForConfiguration(long configurationId);
        ITemplateNode GetNodeByNameAndType(string nodeName, TemplateNodeType nodeType);
        void CreateUser(IUser newUser);
        void UpdateUser(IUser user);
        void RemoveUser(IUser user);
        IList<IUser> GetAllUsers();
        IUser GetUserByUserId(string userId);
        IUser GetUserByDatabaseId(long databaseId);
        IList<string> GetUsedPasswords(IUser user);
        void InsertUsedPassword(IUser user, string password);
        void UpdateUserAdminSettings(IUserAdminSettings settings);
        /// <summary>
        /// Read-only; changes go through UpdateUserAdminSettings above.
        /// </summary>
        IUserAdminSettings UserAdminSettings { get; }
        void AssignUserToTopology(IUser user, int plantNodeDatabaseId);
        void RevokeUserFromTopology(IUser user);
        DataTable RawUserInTopologyTable { get; }
        DataTable RawUserConfigurationInTopologyTable { get; }
        bool SetSetting(string key, string value);
        /// <summary>
        /// Follows the Try pattern: the bool tells whether the key was found, and value is always
        /// assigned through out, so check the result before using it.
        /// </summary>
        bool TryGetSetting(string key, out String value);
        IDictionary<string, string> GetAllSettings();
        DatabaseInformation GetDatabaseInformation();
    }
}
