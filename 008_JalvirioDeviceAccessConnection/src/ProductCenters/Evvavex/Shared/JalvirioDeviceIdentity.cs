namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Shared
{
    /// <summary>
    /// Eine Aufzählung der Geräte für deren Kompatiblität desselben Betriebsystems.
    /// </summary>
    enum JalvirioDeviceIdentity
    {
        /// <summary>
        /// Unbekannt
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// ecograph T
        /// </summary>
        EcographT,

        /// <summary>
        /// memograph M
        /// </summary>
        MemographM,

        /// <summary>
        /// ENGY CAL
        /// </summary>
        EngyCal,

        /// <summary>
        ///  Memograph
        /// </summary>
        Memograph,

        /// <summary>
        /// Memograph S
        /// </summary>
        MemographS,

        /// <summary>
        /// Ecograph
        /// </summary>
        Ecograph,

        /// <summary>
        /// ecograph A
        /// </summary>
        EcographA,

        /// <summary>
        /// ecograph C
        /// </summary>
        EcographC,

        /// <summary>
        /// ecograph T RSG35
        /// </summary>
        EcographT_RSG35,

        /// <summary>
        /// Memograph M  RSG45
        /// </summary>
        MemographM_RSG45,

    }
}
