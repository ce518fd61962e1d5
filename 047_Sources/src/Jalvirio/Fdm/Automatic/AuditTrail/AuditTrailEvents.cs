namespace Jalvirio.Fdm.Automatic.AuditTrail
{
    /// <summary>
    /// The audit trail events the tray icon writes.
    /// </summary>
    public enum AuditTrailEvents
    {
        None = -1,
        AutomaticTrayIconStarted = 0,
        AutomaticTrayIconStopped = 1
    }
}
