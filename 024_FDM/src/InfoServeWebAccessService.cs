/*
 * Builds one device's upload from a WebAccessFdmDataRequest and sends it through the inherited
 * SOAP client, retrying when the call throws. UploadDeviceData first turns the request's
 * measurements and reports into per-channel values, keeping only the kinds DataFilter enables. It
 * then calls UploadData up to RetryCount times and wraps the outcome in a single
 * InfoServeResponse. The cancelledRequest field is shared between the upload loop and the cancel
 * methods: a cancel call marks a request, and the loop checks that mark before each attempt. Log
 * writes to LogBuffer only while IsLogging is set.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces.WebAccessService;

namespace Jalvirio.Fdm.Common.WebAccessService
{
    /// <summary>
    /// Uploads the data of a device to the InfoServe web service (the SOAP client FDMServiceService),
    /// with the retries of the request and the values the DataFilter lets through.
    /// </summary>
    public class InfoServeWebAccessService : FDMServiceService, IWebAccessService
    {
        private IWebAccessRequest cancelledRequest;

        /// <param name="url">the web service's address</param>
        /// <param name="timeout">timeout in seconds</param>
        public InfoServeWebAccessService(string url, int timeout, string userName, string password)
        {
            Url = url;
            // The parameter is in seconds and the client timeout is set in thousandths, so 30
            // becomes 30000.
            Timeout = timeout * 1000;
            Credentials = new NetworkCredential(userName, password);
            PreAuthenticate = true;
            // A new filter with its own defaults; callers can replace it through the setter before
            // uploading.
            DataFilter = new WebAccessDataFilter();
            LogBuffer = new StringBuilder();
        }

        /// <param name="certPath">the client certificate file for https</param>
        public InfoServeWebAccessService(string url, int timeout, string userName, string password, string certPath)
            : this(url, timeout, userName, password)
        {
            // Without a path no client certificate is sent; a path that cannot be read makes the
            // X509Certificate constructor throw here.
            if (!string.IsNullOrEmpty(certPath))
            {
                ClientCertificates.Add(new X509Certificate(certPath));
            }
        }

        public string Name
        {
            get { return "InfoServeWebAccessService"; }
        }

        /// <summary>
        /// the kinds of values that are uploaded
        /// </summary>
        public WebAccessDataFilter DataFilter { get; set; }

        public bool IsLogging { get; set; }

        /// <summary>
        /// the requests and responses written while IsLogging is set
        /// </summary>
        public StringBuilder LogBuffer { get; private set; }

        public bool IsServiceAvailable()
        {
            try
            {
                // Any exception from the call, not only a network error, counts as unavailable.
                Ping("Ping");
                return true;
            }
            catch (Exception ex)
            {
                Log("Ping {0} failed: {1}", Url, ex.Message);
                return false;
            }
        }

        public List<IWebAccessResponse> UploadDeviceData(IWebAccessRequest request)
        {
            // Only this request type carries the device, configuration, values and reports the
            // upload needs; any other type, or null, is rejected.
            var fdmRequest = request as WebAccessFdmDataRequest;
            if (fdmRequest == null)
            {
                throw new ArgumentException("Unsupported request", "request");
            }

            // Clears an earlier cancel mark so a reused request starts fresh; a cancel for this
            // request arriving after this line still stops it.
            cancelledRequest = null;
            DeviceDataType data = CreateDeviceData(fdmRequest);
            // Starts as RetryFails so that, if every attempt throws, the caller sees the retries
            // ran out; the constructor's Error key is overwritten here.
            var response = new InfoServeResponse((int)fdmRequest.Device.DatabaseId, false, Url) { Key = ResponseKey.RetryFails };
            // Math.Max keeps at least one attempt: a RetryCount of 0 or -1 gives one try, and 3
            // gives up to three.
            for (int attempt = 0; attempt < Math.Max(1, request.RetryCount); attempt++)
            {
                // Compares references, so a mark set for some other request does not stop this
                // one.
                if (cancelledRequest == request)
                {
                    response.Key = ResponseKey.Cancel;
                    break;
                }

                try
                {
                    Log("UploadData {0}: device {1}, {2} channels", Url, data.DeviceName, data.Channel.Length);
                    FdmResponseType result = UploadData(data);
                    // A null result counts as failure; any reply, successful or not, ends the
                    // loop, because only exceptions lead to another attempt.
                    response.IsSucceeded = result != null && result.Success;
                    response.Key = response.IsSucceeded ? ResponseKey.Ok : ResponseKey.Error;
                    response.Message = result != null ? result.Message : null;
                    response.MessageId = result != null ? result.MessageId : null;
                    Log("UploadData response: {0} {1}", response.Key, response.Message);
                    break;
                }
                catch (Exception ex)
                {
                    // When all attempts throw, the message of the last failed attempt stays in the
                    // response.
                    response.Message = ex.Message;
                    Log("UploadData attempt {0} failed: {1}", attempt + 1, ex.Message);
                }
            }

            return new List<IWebAccessResponse> { response };
        }

        /// <summary>
        /// uploads at once: the returned list holds the response of this load
        /// </summary>
        public List<IWebAccessResponse> BeginUploadDeviceData(IWebAccessRequest request)
        {
            // Runs synchronously, so the caller waits for every attempt before getting the list.
            return UploadDeviceData(request);
        }

        public void AbortRequest(IWebAccessRequest request)
        {
            // The mark is set before Abort: if the aborted call throws, the next pass of the loop
            // sees the mark and reports Cancel, but on the last attempt the key stays RetryFails.
            cancelledRequest = request;
            Abort();
        }

        public void CancelRequest(IWebAccessRequest request)
        {
            // Only marks the request: an UploadData call already running finishes, and the loop
            // stops before the next attempt.
            cancelledRequest = request;
        }

        private DeviceDataType CreateDeviceData(WebAccessFdmDataRequest request)
        {
            var channels = new Dictionary<IChannel, List<ValueDataType>>();
            foreach (KeyValuePair<IChannel, List<IMeasurement>> pair in request.Values)
            {
                // Fetched before the filter test, so every channel of the request appears in the
                // upload, with an empty value array when nothing passes the filter.
                List<ValueDataType> values = GetValues(channels, pair.Key);
                if (!DataFilter.IsInstantaneousFilterActiv)
                {
                    continue;
                }

                foreach (IMeasurement measurement in pair.Value)
                {
                    var analog = measurement as IAnalogMeasurement;
                    var digital = measurement as IDigitalMeasurement;
                    if (analog != null || digital != null)
                    {
                        // A digital value maps true to 1 and false to 0; measurements that are
                        // neither analog nor digital are skipped.
                        values.Add(new ValueDataType { Timestamp = measurement.Timestamp, Type = "Instantaneous", Value = analog != null ? analog.Value : (digital.Value ? 1 : 0) });
                    }
                }
            }

            foreach (IReportBase report in request.Reports)
            {
                List<ValueDataType> values = GetValues(channels, report.Channel);
                // The analog and digital checks are separate, so a report implementing both
                // interfaces contributes every kind the filter allows.
                var analog = report as IAnalogChannelReport;
                if (analog != null)
                {
                    AddReportValue(values, report, "Min", analog.Min, DataFilter.IsMinFilterActiv);
                    AddReportValue(values, report, "Max", analog.Max, DataFilter.IsMaxFilterActiv);
                    AddReportValue(values, report, "Average", analog.Average, DataFilter.IsAverageFilterActiv);
                }

                var counter = report as IDigitalChannelReport;
                if (counter != null)
                {
                    AddReportValue(values, report, "Counter", counter.Counter, DataFilter.IsCounterFilterActiv);
                    AddReportValue(values, report, "TotalCounter", counter.TotalCounter, DataFilter.IsTotalCounterFilterActiv);
                }
            }

            // The order of the channels follows the dictionary's enumeration of the collected
            // channels.
            return new DeviceDataType
            {
                DeviceName = request.DeviceName,
                SerialNumber = request.Device.SerialNumber,
                DeviceType = DeviceTypeName(request.Device.DeviceType),
                ConfigurationId = request.Configuration.DatabaseId,
                Channel = channels.Select(c => new ChannelDataType { Number = c.Key.ChannelNumber, Tag = c.Key.Tag, Unit = c.Key.MeasurementUnit, Value = c.Value.ToArray() }).ToArray()
            };
        }

        /// <summary>The device type's first declared name: an added name joined to it has its value, and ToString may give either.</summary>
        private static string DeviceTypeName(Enum deviceType)
        {
            // Equals on boxed enums compares type and value, so a member with the same value
            // matches; a value that no member has, such as a combination of flags, falls back to
            // ToString.
            FieldInfo declared = deviceType.GetType().GetFields(BindingFlags.Public | BindingFlags.Static).FirstOrDefault(field => Equals(field.GetValue(null), deviceType));
            return declared != null ? declared.Name : deviceType.ToString();
        }

        private static List<ValueDataType> GetValues(Dictionary<IChannel, List<ValueDataType>> channels, IChannel channel)
        {
            List<ValueDataType> values;
            // Keyed by the channel object, so measurements and reports of channels that compare
            // equal end up in one list.
            if (!channels.TryGetValue(channel, out values))
            {
                values = new List<ValueDataType>();
                channels.Add(channel, values);
            }

            return values;
        }

        private static void AddReportValue(List<ValueDataType> values, IReportBase report, string type, double value, bool isActive)
        {
            if (isActive)
            {
                // Report values are stamped with the report's start time, and the name of the
                // analysis kind is sent as Period.
                values.Add(new ValueDataType { Timestamp = report.StartTime, Type = type, Period = report.AnalysisKind.ToString(), Value = value });
            }
        }

        private void Log(string format, params object[] args)
        {
            if (IsLogging)
            {
                // The invariant culture keeps numbers in the log independent of the thread's
                // culture.
                LogBuffer.AppendLine(string.Format(CultureInfo.InvariantCulture, format, args));
            }
        }
    }
}
