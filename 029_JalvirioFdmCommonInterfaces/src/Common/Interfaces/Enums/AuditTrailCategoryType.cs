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
        ReadoutData = 8
    }
    }
