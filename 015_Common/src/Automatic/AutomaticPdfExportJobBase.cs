/*
 * Holds the settings shared by PDF export jobs on top of AutomaticJobBase: which content to export
 * (values, events, chart), the time span and its type, layout text, target file name, paths and
 * handling, and batch naming. An instance is built with defaults, copied, filled from a data-layer
 * name/value row, or restored from a SerializationInfo, and each path calls the matching base
 * constructor first. GetObjectData writes a version byte and each setting by name. The
 * serialization constructor reads them back, reading TimeSpanType only when that byte is above 0.
 */
namespace Jalvirio.Fdm.Common.BusinessEntities.Automatic
{
    using System;
    using System.Data;
    using System.Runtime.Serialization;
    using System.Security.Permissions; 

    using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;

    /// <summary>
    /// Generic Automatic Pdf Export Job
    /// </summary>
    [Serializable]
    public abstract class AutomaticPdfExportJobBase : AutomaticJobBase 
    {
        /// <summary>
        /// Version of the serialized data written by this class.
        /// </summary>
        private const byte FDM_VERSION_NUMBER = 1;

        /// <summary>
        /// Defaults to exporting values only, with a custom time span held as text, and empty
        /// strings rather than null for every name and path.
        /// </summary>
        protected AutomaticPdfExportJobBase()
        {
            this.LayoutSettings = string.Empty;
            this.TimeSpan = "00.00:10:00";
            this.TimeSpanType = TimeSpanType.Custom;
            this.FileName = string.Empty;
            this.FilePath = string.Empty;
            this.UNCFilePath = string.Empty;
            this.FileHandling = ExportFileHandling.New;
            this.AreEventsExported = false;
            this.AreValuesExported = true;
            this.IsChartExported = false;
            this.BatchNaming = 0;
        }

        /// <summary>
        /// Copies each setting after the base copy; the strings are shared references, but strings
        /// are immutable, so the two jobs stay independent.
        /// </summary>
        protected AutomaticPdfExportJobBase(AutomaticPdfExportJobBase orig)
            : base(orig)
        {
            this.LayoutSettings = orig.LayoutSettings;
            this.TimeSpan = orig.TimeSpan;
            this.TimeSpanType = orig.TimeSpanType;
            this.FileName = orig.FileName;
            this.FilePath = orig.FilePath;
            this.UNCFilePath = orig.UNCFilePath;
            this.FileHandling = orig.FileHandling;
            this.AreEventsExported = orig.AreEventsExported;
            this.AreValuesExported = orig.AreValuesExported;
            this.IsChartExported = orig.IsChartExported;
            this.BatchNaming = orig.BatchNaming;

        }

        /// <summary>
        /// Used in data driver to initialize the job.
        /// </summary>
        /// <param name="objs"></param>
        protected AutomaticPdfExportJobBase(params object[] objs) : base(objs)
        { 
            // base(objs) has already read its own columns from the same arrays; this loop only
            // picks up the PDF settings and skips unknown names.
            try
            {
                string[] names = (string[])objs[0];

                for (int i = 0; i < names.Length; i++)
                {
                    switch (names[i].ToLower())
                    {
                        // as string yields null for any non-string value such as DBNull, so
                        // TimeSpan, LayoutSettings, FileName and FilePath can end up null; only
                        // UNCFilePath is turned back into an empty string.
                        case "timespan": this.TimeSpan = ((object[])objs[1])[i] as string;
                            break;
                        case "layoutsettings": this.LayoutSettings = ((object[])objs[1])[i] as string;
                            break;
                        case "filename": this.FileName = (((object[])objs[1])[i] as string);
                            break;
                        case "filepath": this.FilePath = (((object[])objs[1])[i] as string);
                            break;
                        case "uncfilepath": this.UNCFilePath = (((object[])objs[1])[i] as string);
                            UNCFilePath = UNCFilePath ?? string.Empty;
                            break;
                        // Enum.Parse accepts the text either as a member name or as a number; text
                        // that is neither throws ArgumentException and ends in the catch.
                        case "filehandling": this.FileHandling = (ExportFileHandling)Enum.Parse(typeof(ExportFileHandling), ((object[])objs[1])[i].ToString());
                            break;
                        case "exportvalues":
                            // Flags arrive either as bool or as a boxed short that counts as true
                            // above 0. A value boxed as any other type, such as int or decimal,
                            // fails the unbox and ends in the catch; events and chart follow the
                            // same rule.
                            if (((object[])objs[1])[i] is bool)
                            {
                                this.AreValuesExported = (bool)((object[])objs[1])[i];
                            }
                            else
                            {
                                this.AreValuesExported = ((short)((object[])objs[1])[i]) > 0;
                            }
                            break;
                        case "exportevents":
                            if (((object[])objs[1])[i] is bool)
                            {
                                this.AreEventsExported = (bool)((object[])objs[1])[i];
                            }
                            else
                            {
                                this.AreEventsExported = ((short)((object[])objs[1])[i]) > 0;
                            }
                            break;
                        case "exportchart":
                            if (((object[])objs[1])[i] is bool)
                            {
                                this.IsChartExported = (bool)((object[])objs[1])[i];
                            }
                            else
                            {
                                this.IsChartExported = ((short)((object[])objs[1])[i]) > 0;
                            }
                            break;
                        // Accepts int or short; any other type throws InvalidCastException, and
                        // BatchNaming stays 0.
                        case "batchnaming": if (((object[])objs[1])[i] is int) { this.BatchNaming = (int)((object[])objs[1])[i]; } else { this.BatchNaming = (short)((object[])objs[1])[i]; } break;
                        case "timespantype": this.TimeSpanType = (TimeSpanType)Enum.Parse(typeof(TimeSpanType), ((object[])objs[1])[i].ToString());
                            break;
                     }
                }
            }  
            catch (Exception ex)
            {
                // logger comes from the base class; the job is still constructed with whatever
                // settings were read before the failure.
                this.logger.Fatal(ex, "AutomaticPdfExportJob Error while initialization!");
            }
        }

        /// <summary>
        /// Reads the version byte first; every other name read here must have been written by
        /// GetObjectData, or the read throws SerializationException.
        /// </summary>
        protected AutomaticPdfExportJobBase(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            byte sFdmVersionNumber = info.GetByte("FdmVersionNumberPdfExportJobBase");

            this.AreValuesExported = info.GetBoolean("AreValuesExported");
            this.AreEventsExported = info.GetBoolean("AreEventsExported");
            this.IsChartExported = info.GetBoolean("IsChartExported");
            this.TimeSpan = info.GetString("TimeSpan");
            this.LayoutSettings = info.GetString("LayoutSettings");
            this.FileHandling = (ExportFileHandling)info.GetValue("FileHandling", typeof(ExportFileHandling));
            this.FileName = info.GetString("FileName");
            this.FilePath = info.GetString("FilePath");
            this.UNCFilePath = info.GetString("UNCFilePath");
            this.BatchNaming = info.GetInt32("BatchNaming");
            // Data written with version 0 has no TimeSpanType entry, so the property keeps
            // default(TimeSpanType), since no other constructor here runs.
            if (sFdmVersionNumber > 0)
            {
                this.TimeSpanType = (TimeSpanType)info.GetInt16("TimeSpanType");
            }
        }

        /// <summary>
        /// The params constructor matches these names lowercased, so exportValues here is its
        /// exportvalues case.
        /// </summary>
        [AutomaticField(Name = "exportValues", DbType = DbType.Boolean)]        
        public bool AreValuesExported { get; set; }

        [AutomaticField(Name = "exportEvents", DbType = DbType.Boolean)]
        public bool AreEventsExported { get; set; }

        [AutomaticField(Name = "exportChart", DbType = DbType.Boolean)]
        public bool IsChartExported { get; set; }

        [AutomaticField(Name = "timeSpan", DbType = DbType.String)]
        public string TimeSpan { get; set; }

        /// <summary>
        /// Stored as Int16 in the database and serialized as Int16 too, matching the GetInt16 on
        /// read.
        /// </summary>
        [AutomaticField(Name = "timeSpanType", DbType = DbType.Int16)]
        public TimeSpanType TimeSpanType { get; set; }

        [AutomaticField(Name = "layoutSettings", DbType = DbType.String)]
        public string LayoutSettings { get; set; }

        [AutomaticField(Name = "fileHandling", DbType = DbType.Int16)]
        public ExportFileHandling FileHandling { get; set; }

        [AutomaticField(Name = "fileName", DbType = DbType.String)]
        public string FileName { get; set; }
       
        [AutomaticField(Name = "filePath", DbType = DbType.String)]
        public string FilePath { get; set; }

        [AutomaticField(Name = "uncFilePath", DbType = DbType.String)]
        public string UNCFilePath { get; set; }

        [AutomaticField(Name = "batchnaming", DbType = DbType.Int32)]
        public int BatchNaming { get; set; }

        /// <summary>
        /// Requires the exact same runtime type, so two different subclasses are never equal even
        /// with identical settings.
        /// </summary>
        public override bool Equals(IAutomaticJob other)
        {
            if (other == null || other.GetType() != GetType())
            {
                return false;
            }

            AutomaticPdfExportJobBase jobbase = (AutomaticPdfExportJobBase)other;

            if (base.Equals(other) && 
                this.FileHandling == jobbase.FileHandling &&
                this.AreValuesExported == jobbase.AreValuesExported &&
                this.AreEventsExported == jobbase.AreEventsExported &&
                this.IsChartExported == jobbase.IsChartExported &&
                this.BatchNaming == jobbase.BatchNaming &&
                this.TimeSpanType == jobbase.TimeSpanType)
            {
                // Each string is compared null-safely with ordinal string.Equals: null equals only
                // null, and an empty string does not equal null.
                if (this.FileName != null ? this.FileName.Equals(jobbase.FileName) : jobbase.FileName == null)
                {
                    if (this.FilePath != null ? this.FilePath.Equals(jobbase.FilePath) : jobbase.FilePath == null)
                    {
                        if (this.UNCFilePath != null ? this.UNCFilePath.Equals(jobbase.UNCFilePath) : jobbase.UNCFilePath == null)
                        {
                            if (this.TimeSpan != null ? this.TimeSpan.Equals(jobbase.TimeSpan) : jobbase.TimeSpan == null)
                            {
                                if (this.LayoutSettings != null ? this.LayoutSettings.Equals(jobbase.LayoutSettings) : jobbase.LayoutSettings == null)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// On serialization it saves all the properties set.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base entries are written first, matching the base(info, context) call that reads
            // them before this class's constructor body.
            base.GetObjectData(info, context);
            // The reader checks this byte before reading TimeSpanType, so data written with
            // version 0, which lacks that entry, can still be read.
            info.AddValue("FdmVersionNumberPdfExportJobBase", AutomaticPdfExportJobBase.FDM_VERSION_NUMBER);
            info.AddValue("AreValuesExported", this.AreValuesExported);
            info.AddValue("AreEventsExported", this.AreEventsExported);
            info.AddValue("IsChartExported", this.IsChartExported);
            info.AddValue("TimeSpan", this.TimeSpan);
            info.AddValue("LayoutSettings", this.LayoutSettings);
            info.AddValue("FileHandling", this.FileHandling);
            info.AddValue("FileName", this.FileName);
            info.AddValue("FilePath", this.FilePath);
            info.AddValue("UNCFilePath", this.UNCFilePath);
            info.AddValue("BatchNaming", this.BatchNaming);
            // Cast to Int16 so the GetInt16 on read gets the matching type.
            info.AddValue("TimeSpanType", (Int16)TimeSpanType);
        }
    }
}
