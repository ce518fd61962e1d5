/*
 * Wraps an automatic binary export job in a form that can be serialized to XML, copying its
 * directory, file name, UNC path and time span settings from an AutomaticBinaryExportJob.
 * CompareTo acts as an equality test that reports 0 only when the base comparison and all these
 * settings match. Typ identifies the job as a binary export.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Jalvirio.Fdm.Automatic.InterProcessCommunication;
using Jalvirio.Fdm.Automatic.WindowsService.Shared;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.ArchivService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;

namespace Jalvirio.Fdm.Automatic.WindowsService.Database {
    public sealed class FdmDbAutomaticBinaryExportJob : FdmDbAutomaticDeviceJobBase {
        #region Constructor
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor, which it uses before filling the
        /// properties from their XML elements.
        /// </summary>
        public FdmDbAutomaticBinaryExportJob() : base() { }

        /// <summary>
        /// Passed to the base constructor as its third argument, alongside the job and its device.
        /// </summary>
        public const int Prior = 100;

		/// <summary>
		/// DirName lands in Path, FileName in File and UNCFilePath in UNCPath, so the serialized
		/// names differ from the source job's.
		/// </summary>
		public FdmDbAutomaticBinaryExportJob(AutomaticBinaryExportJob eJob) : base(eJob, eJob.Device, Prior) {
            this.Path = eJob.DirName;
            this.File = eJob.FileName;
            this.TimeSpan = eJob.TimeSpan;
            this.TimeSpanType = eJob.TimeSpanType;
            UNCPath = eJob.UNCFilePath;
        }

        #endregion
        
        [XmlElement("TimeSpan")]
        public string TimeSpan { get; set; }

        /// <summary>
        /// Has no XmlElement attribute, so it is serialized under its property name.
        /// </summary>
        public TimeSpanType TimeSpanType { get; set; }

        [XmlElement("Path")]
        public string Path { get; set; }

        [XmlElement("UNCPath")]
        public string UNCPath { get; set; }
        
        [XmlElement("File")]
        public string File { get; set; }

        /// <summary>
        /// Yields only 0 or -1, so it works as an equality check rather than an ordering; TimeSpan
        /// is matched with string.CompareTo and the other strings with Equals, and two nulls count
        /// as equal. For example, other.File null while this File is "a.bin" makes the File clause
        /// true and returns -1.
        /// </summary>
        public override int CompareTo(FdmDbAutomaticJobBase other) {
            if ((other == null) || (!(other is FdmDbAutomaticBinaryExportJob))) {
                return -1;
            }

            if ((base.CompareTo(other) != 0) 
                || (((FdmDbAutomaticBinaryExportJob)other).TimeSpanType != TimeSpanType)
                || ((((FdmDbAutomaticBinaryExportJob)other).TimeSpan != null) ? (((FdmDbAutomaticBinaryExportJob)other).TimeSpan.CompareTo(TimeSpan) != 0) : (TimeSpan != null))
                || ((((FdmDbAutomaticBinaryExportJob)other).File != null) ? (!((FdmDbAutomaticBinaryExportJob)other).File.Equals(File)) : (File != null))
                || ((((FdmDbAutomaticBinaryExportJob)other).UNCPath != null) ? (!((FdmDbAutomaticBinaryExportJob)other).UNCPath.Equals(UNCPath)) : (UNCPath != null))
                || ((((FdmDbAutomaticBinaryExportJob)other).Path != null) ? (!((FdmDbAutomaticBinaryExportJob)other).Path.Equals(Path)) : (Path != null)))
            {
                return -1;
            }

            return 0;
        }

        #region Implementation of FdmDbAutomaticJob

        public override JobTypeKeys Typ
        {
            get { return JobTypeKeys.BinaryExport; }
        }

        #endregion

        public override string ToString() {
            return string.Format("{0}, TimeSpan: {1}, TimeSpanType: {2},  Path: {3}, File: {4}", base.ToString(), TimeSpan, TimeSpanType, Path, File);
        }
    }
}
