/*
 * Holds the settings of a certification export job for one device in a form that XmlSerializer can
 * write and read back. The constructor copies the path, name, UNC path, format, file handling and
 * two flags from an AutomaticCertificationExportJob, and hands the device and the Prior value to
 * the device job base. CompareTo treats two jobs as the same only when the base part and all of
 * these fields match.
 */
using System;
using System.Xml.Serialization;
using Jalvirio.Fdm.Automatic.InterProcessCommunication;
using Jalvirio.Fdm.Automatic.WindowsService.Shared;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.ArchivService;

namespace Jalvirio.Fdm.Automatic.WindowsService.Database {
    public sealed class FdmDbAutomaticCertificationExportJob : FdmDbAutomaticDeviceJobBase
    {
        #region Constructor

        public FdmDbAutomaticCertificationExportJob() : base() { }

        /// <summary>
        /// Passed as the third argument of the base constructor; the multi-template PDF export and
        /// print jobs pass 2 and 3 in their own base calls.
        /// </summary>
        public const int Prior = 100;

		public FdmDbAutomaticCertificationExportJob(AutomaticCertificationExportJob eJob) : base(eJob, eJob.Device, Prior) {
            FilePath = eJob.FilePath;
            FileName = eJob.FileName;
            UNCPath = eJob.UncFilePath;
            // These plain enum casts map by underlying integer value, not by member name, so the
            // source and target enums must keep matching numbers; a value with no matching member
            // is still stored without an exception.
            FileFormat = (CertExportFormat)eJob.Format;
            FileHandling = (CertExportFileHandling)eJob.FileHandling;
            IsCreateFolder = eJob.IsCreateFolder;
            IsAddTimestamp = eJob.IsAddTimestamp;
        }

        #endregion

        /// <summary>
        /// The XmlElement names, not the property names, appear in the serialized XML, so
        /// FileFormat is stored as Format and FileHandling as Handling, and renaming an element
        /// changes the stored format.
        /// </summary>
        [XmlElement("FilePath")]
        public string FilePath { get; set; }

        [XmlElement("UNCPath")]
        public string UNCPath { get; set; }

        [XmlElement("FileName")]
        public string FileName { get; set; }

        [XmlElement("Format")]
        public CertExportFormat FileFormat { get; set; }

        [XmlElement("Handling")]
        public CertExportFileHandling FileHandling { get; set; }

        [XmlElement("IsCreateFolder")]
        public bool IsCreateFolder { get; set; }

        [XmlElement("IsAddTimestamp")]
        public bool IsAddTimestamp { get; set; }
        
        /// <summary>
        /// Acts as an equality test rather than an ordering: it returns 0 only when other is this
        /// type and the base part and every field match, and -1 otherwise, never a positive value.
        /// Strings are matched null-safely, so two nulls match while null against "x" does not.
        /// </summary>
        public override int CompareTo(FdmDbAutomaticJobBase other)
        {
            if ((other == null) || (!(other is FdmDbAutomaticCertificationExportJob)))
            {
                return -1;
            }

            if ((base.CompareTo(other) != 0)
                || ((((FdmDbAutomaticCertificationExportJob)other).FilePath != null) ? (((FdmDbAutomaticCertificationExportJob)other).FilePath.CompareTo(this.FilePath) !=0) : (this.FilePath != null)) 
                || ((((FdmDbAutomaticCertificationExportJob)other).FileName != null) ? (!((FdmDbAutomaticCertificationExportJob)other).FileName.Equals(this.FileName)) : (this.FileName != null))
                || ((((FdmDbAutomaticCertificationExportJob)other).UNCPath != null) ? (!((FdmDbAutomaticCertificationExportJob)other).UNCPath.Equals(this.UNCPath)) : (this.UNCPath != null))
                || (((FdmDbAutomaticCertificationExportJob)other).FileFormat != this.FileFormat)
                || (((FdmDbAutomaticCertificationExportJob)other).FileHandling != this.FileHandling)
                || (((FdmDbAutomaticCertificationExportJob)other).IsCreateFolder != this.IsCreateFolder)
                || (((FdmDbAutomaticCertificationExportJob)other).IsAddTimestamp != this.IsAddTimestamp))
            {
                return -1;
            }

            return 0;
        }

        #region Implementation of FdmDbAutomaticJob

        public override JobTypeKeys Typ
        {
            get { return JobTypeKeys.CertificationExport; }
        }

        #endregion
  
        public override string ToString()
        {
            // Field values follow the base text, and Typ always reads CertificationExport for this
            // class.
            return String.Format("{0}, FilePath: {1}, UNCPath: {2}, FileName: {3}, FileFormat: {4}, FileHandling: {5}, IsCreateFolder: {6}, IsAddTimestamp: {7}, Typ: {8}", 
                    base.ToString(), FilePath, UNCPath, FileName, FileFormat, FileHandling, IsCreateFolder, IsAddTimestamp, Typ);
        }
    }
}
