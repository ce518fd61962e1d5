using System;
using System.Collections.Generic;
using Jalvirio.DeviceAccess.Communication;
using System.IO.Ports;
using Jalvirio.DeviceAccess.Connection.Shared.EventArguments;

namespace Jalvirio.DeviceAccess.Connection.Shared
{
    /// <summary>
    /// Id's der Geräte-Kommunikations-Schnittstellen (1,2,3,4).
    /// </summary>
    public enum DeviceClientIds
    {
        /// <summary>
        /// Keine Angabe
        /// </summary>
        None = -1,

        /// <summary>
        /// Client Interface 1
        /// </summary>
        Client1 = 0,

        /// <summary>
        /// Client Interface 2
        /// </summary>
        Client2 = 1,

        /// <summary>
        /// Client Interface 3
        /// </summary>
        Client3 = 2,

        /// <summary>
        /// Client Interface 4
        /// </summary>
        Client4 = 3,
    }

	public delegate void OnReadConfigurationDelegate(object sender, DeviceConfigDataEventArgs configDataEventArgs);
    public delegate void OnRecordDataDelegate(object sender, DeviceRecordDataEventArgs recordDataEventArgs);
    public delegate void OnDeleteRecordDataDelegate(object sender, DeviceDeleteDataEventArgs deleteDataEventArgs);

    public delegate void OnDataAmountReceivedDelegate(object sender, DeviceDataAmountEventArgs dataAmountEventArgs); 

    /// <summary>
    /// Stellt Kommunikationsdienste zur Datenerfassungs-Gerätezugriff bereit.
    /// </summary>
    public interface IDeviceClient: IDisposable
	{
        /// <summary>
        /// Device Configuration received event.
        /// Ereignis Geräte-Konfiguration empfangen.
        /// </summary>
        event OnReadConfigurationDelegate OnReadConfiguration;

        /// <summary>
        /// Record data received event.
        /// Ereignis Messwert-Daten empfangen.
        /// </summary>
        event OnRecordDataDelegate OnRecordDataChanged;

        /// <summary>
        /// Record data deleted event.
        ///	Ereignis Messwert-Daten gelöscht.
        /// </summary>
        event OnDeleteRecordDataDelegate OnRecordDataDeleted;

        /// <summary>
        /// Record data amount received event
        /// Ereignis Messwert-Daten gesamt erhalten.
        /// </summary>
        event OnDataAmountReceivedDelegate OnDataAmountReceived;

        #region Device base data
        /// <summary>
        /// Client GUID
        /// Client GUID.
        /// </summary>
        Guid Id { get; }

		string Name { get; set; }

        DeviceClientBase.DeviceTypeKeys DeviceKey { get; }

        DeviceClientBase.DeviceSubTypeKeys DeviceSubKey { get; set; }
        #endregion

        #region Device communication properties
        /// <summary>
        /// Identification of the device being talked to.
        /// Identifikation des Gerätes, mit dem gesprochen wird.
        /// </summary>
        IDeviceInfo Info { get; set; }

        IDeviceCommunication Communication { get; set; }

        ProtocolTypes SerialAutoProtocol { get; }

		SerialPort SerialDefaultPort { get; }
        #endregion

        #region Connection management
        /// <summary>
        /// Open Device Connection.
        /// Öffnet ein Kommunikationskanal zum Gerät.
        /// </summary>
        void OpenConnection();

        /// <summary>
        /// Close Device Connection.
        /// Schließt ein bestehendes Kommunikationskanal zum Gerät.
        /// </summary>
        void CloseConnection();

        /// <summary>
        /// Initialize Device.
        /// Initialisiert das Gerät.
        /// </summary>
        IDeviceInfo Initialize();

        /// <summary>
        /// Device connection status.
        /// Geräteverbindungszustand.
        /// </summary>
        bool IsConnected { get; }

        /// <summary>
        /// Device is initialized.
        /// Gerät wurde initialisiert.
        /// </summary>
        bool IsInitialized { get; }

        /// <summary>
        /// Read device internal time.
        /// Lesen der internen Gerätezeit.
        /// </summary>
        /// <returns>UTC device time</returns>
        DateTime ReadDateTime();

        /// <summary>
        /// Synchronize the device with the client to given date time.
        /// Synchronisiert das Gerät auf die gegebene Zeit.
        /// </summary>
        void SynchronizeDateTime();
        #endregion

        #region Commands
        /// <summary>
        /// Lesen von Geräte-Konfigurationsdaten.
        /// </summary>
        /// <param name="clientId">Id des Kommunikations-Clients</param>
        /// <param name="userEventId">Ereignisschlüssel der Anwendung</param>
        void BeginReadConfiguration(DeviceClientIds clientId, uint userEventId);

        /// <summary>
        /// Lesen von Geräte-Konfigurationsdaten.
        /// </summary>
        /// <param name="userEventId">Ereignisschlüssel der Anwendung</param>
        void BeginReadConfiguration(uint userEventId);

        /// <summary>
        /// Lesen von Geräte-Messwert-Daten.
        /// </summary>
        /// <param name="clientId">Id des Kommunikations-Clients</param>
        /// <param name="userEventId">Ereignisschlüssel der Anwendung</param>
        void BeginReadRecordData(DeviceClientIds clientId, uint userEventId);

        /// <summary>
        /// Lesen von Geräte-Messwert-Daten.
        /// </summary>
        /// <param name="lastDataBlockKey">Letzter Messwert-Datenblockschlüssel</param>
        /// <param name="userEventId">Ereignisschlüssel der Anwendung</param>
        void BeginReadRecordData(string lastDataBlockKey, uint userEventId);

        /// <summary>
        /// Lesen von Geräte-Messwert-Daten.
        /// </summary>
        /// <param name="recordFiles">Liste der Messwert-Datei-Recordnamen</param>
        /// <param name="userEventId">Ereignisschlüssel der Anwendung</param>
        void BeginReadRecordData(System.Collections.Generic.List<string> recordFiles, uint userEventId);

        /// <summary>
        /// Lesen von Geräte-Messwert-Daten.
        /// </summary>
        /// <param name="recordBegin">Startzeitpunkt Messung</param>
        /// <param name="recordEnd">Endzeitpunkt Messung</param>
        /// <param name="recordFiles">Liste der Messwert-Datei-Recordnamen</param>
        /// <param name="userEventId">Ereignisschlüssel der Anwendung</param>
        void BeginReadRecordData(DateTime recordBegin, DateTime recordEnd, System.Collections.Generic.List<string> recordFiles, uint userEventId);

        /// <summary>
        /// Wiederherstellen (Undelete) von Geräte-Messwert-Daten.
        /// </summary>
        /// <param name="clientId">Id des Kommunikations-Clients</param>
        /// <param name="userEventId">Ereignisschlüssel der Anwendung</param>
        void BeginRestoreRecordData(DeviceClientIds clientId, uint userEventId);

        /// <summary>
        /// Löschen von Geräte-Messwert-Daten.
        /// </summary>
        /// <param name="clientId">Id des Kommunikations-Clients</param>
        /// <param name="userEventId">Ereignisschlüssel der Anwendung</param>
        void BeginDeleteRecordData(DeviceClientIds clientId, uint userEventId);

        /// <summary>
        /// Cancel Messwert-Datenblock-Kommunikation asynchron.
        /// </summary>
        /// <param name="clientId"></param>
        void CancelReadRecordData(DeviceClientIds clientId);

        /// <summary>
        /// Cancel Messwert-Datenblock-Kommunikation asynchron.
        /// </summary>
        void CancelReadRecordData();

        /// <summary>
        /// Cancel Konfigurations-Datenblock-Kommunikation asynchron.
        /// </summary>
        /// <param name="clientId"></param>
        void CancelReadConfiguration(DeviceClientIds clientId);

        /// <summary>
        /// Cancel Konfigurations-Datenblock-Kommunikation asynchron.
        /// </summary>
        void CancelReadConfiguration();
        #endregion
    }
}
