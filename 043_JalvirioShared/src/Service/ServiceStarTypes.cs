namespace Jalvirio.Shared.Service
{
    /// <summary>
    /// Start type of a Windows service (the values of the service's "Start" setting).
    /// </summary>
    public enum ServiceStarTypes
    {
        Auto_Start = 2,
        Manual_Start = 3
    }
}
