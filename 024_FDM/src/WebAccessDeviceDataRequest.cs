using Jalvirio.DeviceAccess.Connection.Shared;

namespace Jalvirio.Fdm.Common.WebAccessService
{
    /// <summary>
    /// Klasse um die Valuedaten des Webserviceclienten abzulegen
    /// </summary>
    public class WebAccessDeviceDataRequest : WebAccessRequestBase
    {
        /// <summary>
        /// instanziiert eine neue Insatanz der Klasse WebAccessDeviceDataRequest
        /// </summary>
        /// <remarks>Erstellt: 21.9.2010</remarks>
        public WebAccessDeviceDataRequest(DeviceRecordData recordData)
        {
            RecordData = recordData;
        }
        /// <summary>
        /// Holt die RecordDaten 
        /// </summary>
        /// <remarks>Erstellt: 21.9.2010</remarks>
        public DeviceRecordData RecordData { get; private set; }
    }
}
