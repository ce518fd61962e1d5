/*
 * Stores the settings of an export job that refers to a list of visualization templates, in a form
 * XmlSerializer writes and reads. The constructor copies file, layout, time span and naming
 * settings from an AutomaticMultiTemplatePdfExportJob and converts its file handling by enum
 * member name. Templates is not serialized: when a caller fills it, DeviceTemplateName lists the
 * template names, and otherwise it falls back to the output file path. CompareTo decides sameness
 * from the base part and the serialized fields, never from Templates.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Automatic.WindowsService.Shared;
using Jalvirio.Fdm.Automatic.InterProcessCommunication;
using Jalvirio.Fdm.Automatic.WindowsService.Database;
using Jalvirio.Fdm.Common.BusinessEntities.Linq;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.ArchivService;

namespace Jalvirio.Fdm.Automatic.WindowsService.Database
{
    public sealed class FdmDbAutomaticMultiTemplatePdfExportJob : FdmDbAutomaticJobBase
    {
        #region Constructor

        public FdmDbAutomaticMultiTemplatePdfExportJob() :
            base()
        {
        }

        /// <summary>
        /// Passed to the base constructor as its second argument, next to the source job.
        /// </summary>
        public const int Prior = 2;

        public FdmDbAutomaticMultiTemplatePdfExportJob(AutomaticMultiTemplatePdfExportJob eJob) :
            base(eJob,Prior)
        {
            if (eJob == null)
            {
                throw new ArgumentException("FdmDbAutomaticMultiTemplatePdfExportJob Invalid Arguments.");
            }
            this.FileName = eJob.FileName;
            this.FilePath = eJob.FilePath;
            this.LayoutSettings = eJob.LayoutSettings;
            // Converts by member name rather than numeric value: the source value is turned into
            // its name and parsed as an ExportFileHandling, so a name that this enum lacks makes
            // Enum.Parse throw ArgumentException.
            this.FileExportMode = (ExportFileHandling)Enum.Parse(typeof(ExportFileHandling), eJob.FileHandling.ToString());
            this.Timespan = eJob.TimeSpan;
            this.TimeSpanType = eJob.TimeSpanType;
            this.Batchnaming = eJob.BatchNaming;
            this.UNCPath = eJob.UNCFilePath;
        }

        #endregion


        /// <summary>
        /// Computed on each read and not serialized. Example: templates named "Daily" and "Weekly"
        /// give "Daily, Weekly"; a joined list longer than 2000 characters is cut to its first
        /// 2000, possibly in the middle of a name.
        /// </summary>
        [XmlIgnore]
        public override string DeviceTemplateName
        {
            get
            {
                if (Templates != null && Templates.Count > 0)
                {
                    var templateNames = from t in Templates select t.Name;
                    String filelist = String.Join(", ", templateNames.ToArray());
                    if (filelist.Length > 2000)
                    {
                        filelist = filelist.Remove(2000);
                    }
                    return filelist;
                }
                else
                {
                    // With no templates the result is FilePath combined with FileName, and
                    // Path.Combine throws ArgumentNullException if either one is null.
                    return Path.Combine(FilePath, FileName);
                }
            }
        }


        [XmlElement("Timespan")]
        public string Timespan { get; set; }

        [XmlElement("TimeSpanType")]
        public Jalvirio.Fdm.Common.BusinessEntities.Automatic.TimeSpanType TimeSpanType { get; set; }

        [XmlElement("LayoutSettings")]
        public string LayoutSettings { get; set; }

        [XmlElement("FileName")]
        public string FileName { get; set; }

        [XmlElement("FilePath")]
        public string FilePath { get; set; }

        [XmlElement("UNCPath")]
        public string UNCPath { get; set; }
        
        [XmlElement("FileExportMode")]
        public ExportFileHandling FileExportMode { get; set; }

        [XmlElement("Batchnaming")]
        public int Batchnaming { get; set; }

        /// <summary>
        /// Not written to XML, so it is null after deserialization until a caller assigns it, and
        /// CompareTo does not look at it.
        /// </summary>
        [XmlIgnore]
        public IList<IVisualizationTemplate> Templates { get; set; }

        public override int CompareTo(FdmDbAutomaticJobBase other)
        {
            if ((other == null) || (!(other is FdmDbAutomaticMultiTemplatePdfExportJob)))
            {
                return -1;
            }

            // Returns 0 only when the base comparison gives 0 and every listed field matches,
            // otherwise -1. Strings are matched null-safely with string.CompareTo, so two nulls
            // match and null against a path does not.
            if ((base.CompareTo(other) != 0)
                || (((FdmDbAutomaticMultiTemplatePdfExportJob)other).Batchnaming != this.Batchnaming)
                || (((FdmDbAutomaticMultiTemplatePdfExportJob)other).FileExportMode != this.FileExportMode)
                || ((((FdmDbAutomaticMultiTemplatePdfExportJob)other).LayoutSettings != null) ? (((FdmDbAutomaticMultiTemplatePdfExportJob)other).LayoutSettings.CompareTo(this.LayoutSettings) != 0) : (this.LayoutSettings != null))
                || ((((FdmDbAutomaticMultiTemplatePdfExportJob)other).Timespan != null) ? (((FdmDbAutomaticMultiTemplatePdfExportJob)other).Timespan.CompareTo(this.Timespan) != 0) : (this.Timespan != null))
                || (((FdmDbAutomaticMultiTemplatePdfExportJob)other).TimeSpanType != this.TimeSpanType)
                || ((((FdmDbAutomaticMultiTemplatePdfExportJob)other).FilePath != null) ? (((FdmDbAutomaticMultiTemplatePdfExportJob)other).FilePath.CompareTo(this.FilePath) != 0) : (this.FilePath != null))
                || ((((FdmDbAutomaticMultiTemplatePdfExportJob)other).UNCPath != null) ? (((FdmDbAutomaticMultiTemplatePdfExportJob)other).UNCPath.CompareTo(this.UNCPath) != 0) : (this.UNCPath != null))
                || ((((FdmDbAutomaticMultiTemplatePdfExportJob)other).FileName != null) ? (((FdmDbAutomaticMultiTemplatePdfExportJob)other).FileName.CompareTo(this.FileName) != 0) : (this.FileName != null)))
            {
                return -1;
            }

            return 0;
        }

        #region Implementation of FdmDbAutomaticJob

        public override JobTypeKeys Typ
        {
            get { return JobTypeKeys.MultiTemplatePdfExport; }
        }

        #endregion

        public override string ToString()
        {
            // UNCPath and Templates are not included in the text.
            return string.Format("{0}, Timespan: {1}, TimeSpanType: {2}, LayoutSettings: {3}, FileName: {4}, FilePath: {5}, FileExportMode: {6}, Batchnaming: {7}", 
                    base.ToString(), Timespan, TimeSpanType, LayoutSettings, FileName, FilePath, FileExportMode, Batchnaming);
        }
    }
}
