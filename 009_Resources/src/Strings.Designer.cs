#pragma warning disable 1591

namespace Jalvirio.DeviceAccess.Resources {
    
    
    /// <summary>
    ///    Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    // Wird von der StronglyTypedResourceBuilder-Klasse über ein Tool wie ResGen oder Visual Studio automatisch generiert.
    // Wenn Sie einen Member hinzufügen oder entfernen möchten, bearbeiten Sie die ERZEUGTE .ResX-Datei und führen dann ResGen erneut aus.

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
public class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings() {
        }
        
        /// <summary>
        ///    Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Jalvirio.DeviceAccess.Resources.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///    Überschreibt die CurrentUICulture-Eigenschaft des aktuellen Threads für alle
        ///    Ressourcenzuordnungen, die diese stark typisierte Ressourcenklasse verwenden.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die X% ähnelt.
        /// </summary>
        public static string BatchX {
            get {
                return ResourceManager.GetString("BatchX", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Abbrechen ähnelt.
        /// </summary>
        public static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Ladung ähnelt.
        /// </summary>
        public static string ChargeName {
            get {
                return ResourceManager.GetString("ChargeName", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Prüfsummenerror: Bitte wiederholen Sie die Aktion. ähnelt.
        /// </summary>
        public static string ChecksumCommunicationError {
            get {
                return ResourceManager.GetString("ChecksumCommunicationError", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Die Verbindung wurde verloren. Bitte wiederholen Sie die Aktion. ähnelt.
        /// </summary>
        public static string CommunicationErrorConnectionLost {
            get {
                return ResourceManager.GetString("CommunicationErrorConnectionLost", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die COM-Port: Der COM-Port ist bereits in Nutzung ähnelt.
        /// </summary>
        public static string COMPortAlreadyInUseError {
            get {
                return ResourceManager.GetString("COMPortAlreadyInUseError", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die COM-Port: Der COM-Port existiert nicht ähnelt.
        /// </summary>
        public static string COMPortDoesNotExistsError {
            get {
                return ResourceManager.GetString("COMPortDoesNotExistsError", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Verbindung: Die Verbindung konnte nicht geschlossen werden. ähnelt.
        /// </summary>
        public static string ConnectionCloseError {
            get {
                return ResourceManager.GetString("ConnectionCloseError", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Verbindung: Die Verbindung ist bereits geschlossen ähnelt.
        /// </summary>
        public static string ConnectionIsAlreadyClosedError {
            get {
                return ResourceManager.GetString("ConnectionIsAlreadyClosedError", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Verbindung: Die Verbindung ist aufgrund eines vorhergehenden Fehlers geschlossen worden. Bitte öffnen Sie die Verbindung erneut. ähnelt.
        /// </summary>
        public static string ConnectionIsClosedErrorOpenAgain {
            get {
                return ResourceManager.GetString("ConnectionIsClosedErrorOpenAgain", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die CRC-Fehler: Bitte wiederholen Sie die Aktion. ähnelt.
        /// </summary>
        public static string CrcCommunicationError {
            get {
                return ResourceManager.GetString("CrcCommunicationError", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Gerät: Der Zugriff auf das mobile Gerät wurde verweigert. Wenn Sie diesen Fehler in Windows XP erhalten, erteilen Sie bitte der Anwendung veya.exe Administratorrechte. ähnelt.
        /// </summary>
        public static string DeviceAccessDenied {
            get {
                return ResourceManager.GetString("DeviceAccessDenied", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Gerät: Die Anzahl der Geräteadresse ist ungültig. Bitte überprüfen Sie die Geräteadresse. ähnelt.
        /// </summary>
        public static string DeviceAddressError {
            get {
                return ResourceManager.GetString("DeviceAddressError", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Gerät: Das mobile Gerät wurde getrennt. ähnelt.
        /// </summary>
        public static string DeviceDisconnectedError {
            get {
                return ResourceManager.GetString("DeviceDisconnectedError", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Gerät: Bei der angegebenen Konfiguration handelt es sich nicht um eine gültige Datei. ähnelt.
        /// </summary>
        public static string DeviceFileDoesNotExist {
            get {
                return ResourceManager.GetString("DeviceFileDoesNotExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Gerät: Die Dateisystem-Version dieser Konfiguration wird im aktuellen Konfigurations-Assistenten nicht unterstützt. Zum Laden der Konfiguration verwenden Sie bitte PiWin. ähnelt.
        /// </summary>
        public static string DeviceFileSystemVersionNotSupported {
            get {
                return ResourceManager.GetString("DeviceFileSystemVersionNotSupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Gerät: Aufgrund eines Versionsunterschieds kann auf das mobile Gerät nicht zugegriffen werden. ähnelt.
        /// </summary>
        public static string DeviceMismatchedError {
            get {
                return ResourceManager.GetString("DeviceMismatchedError", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Gerät: Das Gerät wurde nicht gefunden ähnelt.
        /// </summary>
        public static string DeviceNotFoundError {
            get {
                return ResourceManager.GetString("DeviceNotFoundError", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Gerät: Entweder das mobile Gerät ist nicht angeschlossen oder die Software unterstützt das angeschlossene mobile Gerät nicht. ähnelt.
        /// </summary>
        public static string DeviceNotSupportedError {
            get {
                return ResourceManager.GetString("DeviceNotSupportedError", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Gerät: Die angegebenen Dateien auf der SD-Karte wurden nicht gefunden ähnelt.
        /// </summary>
        public static string DeviceSDCardFileNotFound {
            get {
                return ResourceManager.GetString("DeviceSDCardFileNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Gerät: Die SD-Karte ist nicht bereit. Prüfen Sie, ob die SD-Karte korrekt eingesetzt ist. ähnelt.
        /// </summary>
        public static string DeviceSDCardNotAvailableOrReady {
            get {
                return ResourceManager.GetString("DeviceSDCardNotAvailableOrReady", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Gerät: Die SD-Karte gehört nicht zum Gerät verriegelt. ähnelt.
        /// </summary>
        public static string DeviceSDCardNotLocked {
            get {
                return ResourceManager.GetString("DeviceSDCardNotLocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Gerät: Während der Zeitsynchronisierung ist ein Fehler aufgetreten. ähnelt.
        /// </summary>
        public static string DeviceTimeSynchronizationError {
            get {
                return ResourceManager.GetString("DeviceTimeSynchronizationError", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Gerät: Unerwartetes Gerät. Bitte überprüfen Sie den Modelltyp. ähnelt.
        /// </summary>
        public static string DifferentDeviceFoundError {
            get {
                return ResourceManager.GetString("DifferentDeviceFoundError", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Verbindungs-Error: Das Gerät ist nicht erreichbar. Die Kommunikations-ID wird von einem anderen Gerät verwendet. ähnelt.
        /// </summary>
        public static string DuplicateCommunicationIdError {
            get {
                return ResourceManager.GetString("DuplicateCommunicationIdError", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Ohne weitere Hinweise kann die Verbindung zum Drehkreuz nicht geöffnet werden. ähnelt.
        /// </summary>
        public static string ESSOpenConnection {
            get {
                return ResourceManager.GetString("ESSOpenConnection", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Probleme beim Lesen der Parameter auf dem Gerät aufgetreten ähnelt.
        /// </summary>
        public static string ESSParameterReadFailed {
            get {
                return ResourceManager.GetString("ESSParameterReadFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Probleme beim Schreiben der Parameter aufgetreten ähnelt.
        /// </summary>
        public static string ESSParameterWriteFailed {
            get {
                return ResourceManager.GetString("ESSParameterWriteFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Datei: Die angegebene Datei wurde nicht gefunden. ähnelt.
        /// </summary>
        public static string FileNotFoundError {
            get {
                return ResourceManager.GetString("FileNotFoundError", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Kommunikation: Es ist ein Fehler aufgetreten. Bitte wiederholen Sie die Aktion. ähnelt.
        /// </summary>
        public static string GeneralCommunicationError {
            get {
                return ResourceManager.GetString("GeneralCommunicationError", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Verbindung: Es ist ein allgemeiner Fehler beim Öffnen der Verbindung aufgetreten. Bitte wiederholen Sie die Aktion. ähnelt.
        /// </summary>
        public static string GeneralConnectionError {
            get {
                return ResourceManager.GetString("GeneralConnectionError", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Allgemeiner Error. ähnelt.
        /// </summary>
        public static string InternalError {
            get {
                return ResourceManager.GetString("InternalError", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Verbindung: Ungültige Schnittstellenparametrierung. ähnelt.
        /// </summary>
        public static string InvalidCommunicationSettingsError {
            get {
                return ResourceManager.GetString("InvalidCommunicationSettingsError", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Gerät: Die empfangenen Daten des mobilen Geräts sind ungültig. ähnelt.
        /// </summary>
        public static string InvalidDeviceResponseError {
            get {
                return ResourceManager.GetString("InvalidDeviceResponseError", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die File: Ein unbekannter Fehler beim Zugriff auf die Datei ist aufgetreten. ähnelt.
        /// </summary>
        public static string IOError {
            get {
                return ResourceManager.GetString("IOError", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Verbindung: Die eingegebene IP-Adresse oder der Hostname stimmt mit dem angeschlossenen Gerät nicht überein. ähnelt.
        /// </summary>
        public static string IPAddressOrHostnameMismatchedError {
            get {
                return ResourceManager.GetString("IPAddressOrHostnameMismatchedError", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die USB-Stick: Die angeschlossene Speicherkarte hat nicht die gewünschte Größe und damit ist das Gerät beschädigt. ähnelt.
        /// </summary>
        public static string MassStorageDamagedError {
            get {
                return ResourceManager.GetString("MassStorageDamagedError", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Die angeschlossene Speicherkarte ist leer. ähnelt.
        /// </summary>
        public static string MassStorageEmpty {
            get {
                return ResourceManager.GetString("MassStorageEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Keine Speicherkarte gefunden ähnelt.
        /// </summary>
        public static string MassStorageNotFoundError {
            get {
                return ResourceManager.GetString("MassStorageNotFoundError", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die USB-Stick: Die angeschlossene Speicherkarte konnte nicht identifiziert werden. ähnelt.
        /// </summary>
        public static string MassStorageNotKnownError {
            get {
                return ResourceManager.GetString("MassStorageNotKnownError", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die USB-Stick: Die angeschlossene Speicherkarte muss in der aktuellen Datenbank aktiv sein. ähnelt.
        /// </summary>
        public static string MassStorageNotWithinTimeSpanError {
            get {
                return ResourceManager.GetString("MassStorageNotWithinTimeSpanError", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Speicher: Auf die angeschlossene Speicherkarte kann nicht zugegriffen werden. Wenn Sie diesen Fehler in Windows XP erhalten, erteilen Sie bitte der Anwendung veya.exe Administratorrechte. ähnelt.
        /// </summary>
        public static string MassStoragePathNoAccessRights {
            get {
                return ResourceManager.GetString("MassStoragePathNoAccessRights", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Der Pfad der angeschlossenen Speicherkarte überschreitet das maximale Limit. ähnelt.
        /// </summary>
        public static string MassStoragePathTooLong {
            get {
                return ResourceManager.GetString("MassStoragePathTooLong", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Achtung! Die auf der Speicherkarte befindlichen Einträge sind beschädigt. Es konnten deshalb nicht alle Einträge von der Speicherkarte geladen werden. ähnelt.
        /// </summary>
        public static string MassStorageReadPartially {
            get {
                return ResourceManager.GetString("MassStorageReadPartially", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Prüfsummenerror: Bitte versuchen Sie die Aktion erneut zu starten. Sollte das Problem weiter bestehen kontaktieren Sie bitte unseren Kundendienst. ähnelt.
        /// </summary>
        public static string MigrationChecksumError {
            get {
                return ResourceManager.GetString("MigrationChecksumError", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Konvertierungserror: Bitte versuchen Sie die Aktion erneut zu starten. Sollte das Problem weiter bestehen kontaktieren Sie bitte unseren Kundendienst. ähnelt.
        /// </summary>
        public static string MigrationConvertError {
            get {
                return ResourceManager.GetString("MigrationConvertError", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Es ist ein unbekannter Fehler  aufgetreten. Bitte versuchen Sie die Aktion erneut zu starten. Sollte das Problem weiter bestehen kontaktieren Sie bitte unseren Kundendienst. ähnelt.
        /// </summary>
        public static string MigrationGeneralError {
            get {
                return ResourceManager.GetString("MigrationGeneralError", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die USB-Stick: Die angeschlossene Speicherkarte hat zuwenig freien Speicherplatz. ähnelt.
        /// </summary>
        public static string MigrationNotEnoughSpace {
            get {
                return ResourceManager.GetString("MigrationNotEnoughSpace", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Datei: Auf die Datei oder den Pfad der Datei kann nicht zugegriffen werden. ähnelt.
        /// </summary>
        public static string MigrationPathNotFound {
            get {
                return ResourceManager.GetString("MigrationPathNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Konvertierungserror: Das Gerät wird nicht für den Import/Export unterstützt. ähnelt.
        /// </summary>
        public static string MigrationUnsupportedDevice {
            get {
                return ResourceManager.GetString("MigrationUnsupportedDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Konvertierungserror: Das Dateiformat wird für den Import/Export nicht unterstützt. ähnelt.
        /// </summary>
        public static string MigrationUnSupportedFileFormat {
            get {
                return ResourceManager.GetString("MigrationUnSupportedFileFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Modem: Es ist ein unbekannter Fehler aufgetreten. ähnelt.
        /// </summary>
        public static string ModemGeneralError {
            get {
                return ResourceManager.GetString("ModemGeneralError", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Modem: Das angeschlossene Modem ist eventuell nicht GSM-fähig. ähnelt.
        /// </summary>
        public static string ModemInitializationError {
            get {
                return ResourceManager.GetString("ModemInitializationError", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Gerät: Auf die Anfrage des Geräts wurde keine Antwort gesendet. ähnelt.
        /// </summary>
        public static string ModemNoAnswerError {
            get {
                return ResourceManager.GetString("ModemNoAnswerError", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Gerät: Vom Gerät können keine Daten gelesen werden. ähnelt.
        /// </summary>
        public static string NoDeviceDataAvailable {
            get {
                return ResourceManager.GetString("NoDeviceDataAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Gerät: Es sind keine freien Sitzungen verfügbar. Bitte kontaktieren Sie unseren Kundendienst. ähnelt.
        /// </summary>
        public static string NoMoreSessions {
            get {
                return ResourceManager.GetString("NoMoreSessions", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die ok ähnelt.
        /// </summary>
        public static string Ok {
            get {
                return ResourceManager.GetString("Ok", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Parameter-ID ähnelt.
        /// </summary>
        public static string ParameterId {
            get {
                return ResourceManager.GetString("ParameterId", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Probleme beim Schreiben der persistenten Daten aufgetreten ähnelt.
        /// </summary>
        public static string ParameterWriteError {
            get {
                return ResourceManager.GetString("ParameterWriteError", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Pfad: Der angegebene Pfad wurde nicht gefunden. ähnelt.
        /// </summary>
        public static string PathNotFoundError {
            get {
                return ResourceManager.GetString("PathNotFoundError", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Anwendung ähnelt.
        /// </summary>
        public static string ProductName {
            get {
                return ResourceManager.GetString("ProductName", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Gerät: Für die Kommunikation zwischen PC und Gerät fehlt die notwendige Berechtigung. Bitte überprüfen Sie die Nutzerrechte. ähnelt.
        /// </summary>
        public static string SecurityError {
            get {
                return ResourceManager.GetString("SecurityError", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Gerät: Es ist ein spezifischer Geräteerror aufgetreten. Code: {0}. *Muss beim Kundendienst nachgeschlagen werden. ähnelt.
        /// </summary>
        public static string SpecificDeviceError {
            get {
                return ResourceManager.GetString("SpecificDeviceError", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Error Code: Suchen Sie in der Error-Code Datenbank. ähnelt.
        /// </summary>
        public static string StrErrorKeyTxt {
            get {
                return ResourceManager.GetString("StrErrorKeyTxt", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Unbekannt ähnelt.
        /// </summary>
        public static string Unknown {
            get {
                return ResourceManager.GetString("Unknown", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Gerät: Dem mobilen Gerät ist ein unbekannter Error aufgetreten. ähnelt.
        /// </summary>
        public static string UnknownDeviceError {
            get {
                return ResourceManager.GetString("UnknownDeviceError", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Am angeschlossenen Gerät ist eine nicht unterstützte Speicherkarte angeschlossen. Bitte wechseln Sie zu einer anderen Programm-Version. ähnelt.
        /// </summary>
        public static string UnsupportedMassStorageFoundError {
            get {
                return ResourceManager.GetString("UnsupportedMassStorageFoundError", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die WinSocket: Die Anzahl der erforderlichen maximalen TCP-Verbindungen wurde vom Betriebssystem überschritten. ähnelt.
        /// </summary>
        public static string WinSocketError {
            get {
                return ResourceManager.GetString("WinSocketError", resourceCulture);
            }
        }
    }
}
#pragma warning restore 1591
