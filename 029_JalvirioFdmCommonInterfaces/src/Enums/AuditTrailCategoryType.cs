/*
 * Byte-backed audit trail categories with fixed values. Several names are aliases of other
 * members, so ToString on 3 may return Administration, UserAdministration or UserManagement;
 * compare categories by value.
 */
namespace Jalvirio.Fdm.Common.Interfaces.Enums
{
    public enum AuditTrailCategoryType : byte
    {
        None = 0,
        Application = 1,
        Archiving = 2,
        Administration = 3,
        Topology = 4,
        Template = 5,
        Login = 6,
        Automatic = 7,
        ReadoutData = 8,
        AlarmAndEventManagement = 9,
        ApplicationAccessAndSecurity = 10,
        ApplicationAccessManagement = Login,
        ApplicationConfigurationManagement = 12,
        ApplicationMaintenance = Application,
        LogicManagement = 14,
        Service = 15,
        UserAdministration = Administration,
        UserManagement = Administration
    }
    }
