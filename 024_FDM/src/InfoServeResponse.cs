using System;
using Jalvirio.Fdm.Common.Interfaces.WebAccessService;

namespace Jalvirio.Fdm.Common.WebAccessService
{
    /// <summary>
    /// The answer of the InfoServe web service to one upload of a device's data
    /// </summary>
    public class InfoServeResponse : IWebAccessResponse
    {
        /// <summary>
        /// creates the answer for the device with the given database id
        /// </summary>
        public InfoServeResponse(int deviceId, bool isSucceeded, string url)
        {
            DeviceId = deviceId;
            IsSucceeded = isSucceeded;
            Url = url;
            Key = isSucceeded ? ResponseKey.Ok : ResponseKey.Error;
            Timestamp = DateTime.Now;
        }

        public int DeviceId { get; private set; }

        public bool IsSucceeded { get; set; }

        public string Message { get; set; }

        public string MessageId { get; set; }

        public ResponseKey Key { get; set; }

        public DateTime Timestamp { get; private set; }

        public string Url { get; private set; }
    }
}
