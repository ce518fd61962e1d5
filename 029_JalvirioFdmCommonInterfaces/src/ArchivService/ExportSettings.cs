using System;
using System.Collections.Generic;
using td = Jalvirio.Fdm.Common.Interfaces.BusinessEntities;

namespace Jalvirio.Fdm.Common.Interfaces.ArchivService
{
    #region Export Settings

    /// <summary>
    /// Export Einstellungen
    /// </summary>
    public class ExportSettings : ICloneable 
    {
        #region Constructor

        /// <summary>
        /// Instanziiert ein neues Objekt vom Typ ExportSettings
        /// </summary>
        public ExportSettings()
        {
            ExportEvents = true;            
            ExportData = true;
            UseEnergyMonitoringFormat = false;
            ReportSelection = ReportSelectionType.StartAndStopTime;
            AppendTimeStamp = false;
            AppendToExistingFile = false;
            HeaderIncludesBatchInfo = false;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Export der Events.
        /// </summary>
        public bool ExportEvents { get; set; }

        /// <summary>
        /// Export der Daten.
        /// </summary>
        public bool ExportData { get; set; }

        /// <summary>
        /// Auswahl des Formats für den Energy Monitoring Export
        /// </summary>
        public bool UseEnergyMonitoringFormat { get; set; }

        /// <summary>
        /// Auswahl des Reportformates
        /// </summary>
        public ReportSelectionType ReportSelection { get; set; }

        /// <summary>
        /// "Zeitstempel anhängen"
        /// </summary>
        public bool AppendTimeStamp { get; set; }

        /// <summary>
        /// "An vorhandene Datei anhängen"
        /// </summary>
        public bool AppendToExistingFile { get; set; }

        /// <summary>
        /// "Header enthält Batch-Infos"
        /// </summary>
        public bool HeaderIncludesBatchInfo { get; set; }

        /// <summary>
        /// Ausgewählte Batches welche Exportiert werden sollen
        /// </summary>
        public IList<td.IBatch> Batches { get; set; }

        #endregion


        #region ICloneable Member

        /// <summary>
        /// Erzeugt eine neue Instanz und kopiert alle Daten aus dieser Instanz.
        /// </summary>
        /// <returns>Neue Instanz</returns>
        public object Clone()
        {
            var target = new ExportSettings();

            target.ExportEvents = ExportEvents;
            target.ExportData = ExportData;
            target.UseEnergyMonitoringFormat = UseEnergyMonitoringFormat;
            target.ReportSelection = ReportSelection;
            target.AppendTimeStamp = AppendTimeStamp;
            target.AppendToExistingFile = AppendToExistingFile;
            target.HeaderIncludesBatchInfo = HeaderIncludesBatchInfo;
            target.Batches = Batches;
            return target;
        }

        #endregion

    }

    #endregion
}
