using System;
using System.Collections.Generic;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;


namespace Jalvirio.Fdm.Common.WebAccessService
{
    /// <summary>
    /// Klasse um die Valuedaten des Webserviceclienten abzulegen
    /// </summary>
    /// <remarks>Erstellt: 21.9.2010</remarks>
    public class  WebAccessFdmDataRequest : WebAccessRequestBase
    {
        /// <summary>
        /// instanziiert eine neue Insatanz der Klasse WebAccessFdmDataRequest
        /// </summary>
        /// <param name="values">Werte des zu übertragenden Device</param>
        /// <param name="reports">reports des zu übertragenden Device</param>
        /// <param name="events">Ereignisse des zu übertragenden Device</param>
        /// <param name="device">Device zu dem die und values und report gehört</param>
        /// <param name="deviceName">Devicename zu dem die und values und report gehört</param>
        /// <param name="configuration">Devicekonfiguration</param>
        /// <remarks>Erstellt: 21.9.2010</remarks>
        public WebAccessFdmDataRequest(Dictionary<IChannel, List<IMeasurement>> values, List<IReportBase> reports, List<IDeviceEvent> events, IDevice device,  string deviceName, IConfiguration configuration)
        {
            if (device == null || configuration == null)
                throw new ArgumentNullException();

            Device = device;
            DeviceName = deviceName;
            Configuration = configuration;
            Values = values ?? new Dictionary<IChannel, List<IMeasurement>>();
            Reports = reports ?? new List<IReportBase>();
            Events = events ?? new List<IDeviceEvent>();
        }

        /// <summary>
        /// instanziiert eine neue Insatanz der Klasse WebAccessFdmDataRequest
        /// </summary>
        /// <param name="device">device zu dem die und values und report gehört</param>
        /// <param name="deviceName">Devicename zu dem die und values und report gehört</param>
        /// <param name="configuration">Devicekonfiguration</param>
        /// <remarks>Erstellt: 21.9.2010</remarks>
        public WebAccessFdmDataRequest(IDevice device,  string deviceName, IConfiguration configuration)
            : this (null, null, null, device, deviceName,configuration)
        {
        }

        /// <summary>
        /// Holt das Device 
        /// </summary>
        /// <remarks>Erstellt: 21.9.2010</remarks>
        public IDevice Device {  get; private set;}

        /// <summary>
        /// Holt die DeviceName 
        /// </summary>
        /// <remarks>Erstellt: 21.9.2010</remarks>
        public string DeviceName { get; private set; }

        /// <summary>
        /// Holt die Devicekonfiguration
        /// </summary>
        /// <remarks>Erstellt: 21.9.2010</remarks>
        public IConfiguration Configuration { get; private set; }

        /// <summary>
        /// Holt oder setzt die Valuedaten
        /// </summary>
        /// <remarks>Erstellt: 21.9.2010</remarks>
        public Dictionary<IChannel, List<IMeasurement>> Values { get; set; }

        /// <summary>
        /// Holt oder setzt die Reportdaten
        /// </summary>
        /// <remarks>Erstellt: 21.9.2010</remarks>
        public List<IReportBase> Reports { get; set; }
      

        /// <summary>
        /// Holt oder setzt die Devicedaten
        /// </summary>
        /// <remarks>Erstellt: 21.9.2010</remarks>
        public List<IDeviceEvent> Events { get; set; }
    }
}
