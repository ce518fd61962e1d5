/*
 * Keys for the outcomes of dashboard server calls: success, a general exception, and failures of
 * connecting, http, serialization, list reading and updates.
 */
namespace Jalvirio.Fdm.Common.BpiDashboardAccessService
{
    public enum BpiDashboardInfoKeys
    {
        /// <summary>
        /// Ok is value 0, the enum default.
        /// </summary>
        Ok,
        Exception,
        SerializationError,
        NoServerResponseOnConnect,
        GetAllDashboardsResultDeserializationError,
        GetAllConnectionsResultDeserializationError,
        LandingPageCreateError,
        GetAllDashboardsError,
        ServerNotAvailable,
        HttpRequestError,
        UpdateConnectionError,
        ErrorConnectionFailed,
        InvalidHttpStatusCode
    }
}
