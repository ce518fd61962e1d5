/*
 * Holds a print job for one template in a form XmlSerializer writes and reads, extending the
 * template job base with printer, time span, file and layout settings. The constructor hands the
 * job, its template and Prior to the base and copies the remaining values. CompareTo treats two
 * print jobs as the same only when the base part and all six of these fields match, and ToString
 * appends most of them to the base text.
 */
using System;
using System.Xml.Serialization;
using Jalvirio.Fdm.Automatic.InterProcessCommunication;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.ArchivService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;

namespace Jalvirio.Fdm.Automatic.WindowsService.Database
{
    public sealed class FdmDbAutomaticPrintJob : FdmDbAutomaticTemplateJobBase
    {
        #region Constructor

        public FdmDbAutomaticPrintJob() : base() { }

        /// <summary>
        /// Passed to the base constructor as its third argument, after the job and its template.
        /// </summary>
        public const int Prior = 3;

        public FdmDbAutomaticPrintJob(AutomaticPrintJob job) : base(job, job.Template, Prior) {
            if (job == null) {
                throw new ArgumentException("FdmDbAutomaticPrintJob Invalid Argument!");
            }
            this.TimeSpan = job.TimeSpan;
            this.TimeSpanType = job.TimeSpanType;
            this.FilePath = job.FilePath;
            this.FileName = job.FileName;
            this.PrinterName = job.PrinterName;
            this.LayoutSettings = job.LayoutSettings;
        }

        #endregion
        
        [XmlElement("PrinterName")]
        public string PrinterName { get; set; }
        
        [XmlElement("TimeSpan")]
        public string TimeSpan { get; set; }

        [XmlElement("TimeSpanType")]
        public TimeSpanType TimeSpanType { get; set; }

        /// <summary>
        /// IsNullable=true makes XmlSerializer write a null FileName or FilePath as an element
        /// marked xsi:nil, whereas a null PrinterName or TimeSpan is simply left out.
        /// </summary>
        [XmlElement("FileName", IsNullable=true)]
        public string FileName { get; set; }

        [XmlElement("FilePath", IsNullable = true)]
        public string FilePath { get; set; }
        
        [XmlElement("LayoutSettings")]
        public string LayoutSettings { get; set; }

        public override int CompareTo(FdmDbAutomaticJobBase other)
        {
            if ((other == null) || (!(other is FdmDbAutomaticPrintJob)))
            {
                return -1;
            }

            // Returns 0 only for another print job whose base part and fields all match, else -1.
            // Each string uses the null-safe Equals pattern, so two null FileNames match while
            // null against "a.pdf" does not.
            if ((base.CompareTo(other) != 0)
                || ((((FdmDbAutomaticPrintJob)other).TimeSpan != null) ? (!((FdmDbAutomaticPrintJob)other).TimeSpan.Equals(TimeSpan)) : (TimeSpan != null))
                || (((FdmDbAutomaticPrintJob)other).TimeSpanType != TimeSpanType)
                || ((((FdmDbAutomaticPrintJob)other).FileName != null) ? (!((FdmDbAutomaticPrintJob)other).FileName.Equals(FileName)) : (FileName != null))
                || ((((FdmDbAutomaticPrintJob)other).FilePath != null) ? (!((FdmDbAutomaticPrintJob)other).FilePath.Equals(FilePath)) : (FilePath != null))
                || ((((FdmDbAutomaticPrintJob)other).LayoutSettings != null) ? (!((FdmDbAutomaticPrintJob)other).LayoutSettings.Equals(LayoutSettings)) : (LayoutSettings != null))
                || ((((FdmDbAutomaticPrintJob)other).PrinterName != null) ? (!((FdmDbAutomaticPrintJob)other).PrinterName.Equals(PrinterName)) : (PrinterName != null)))
            {
                return -1;
            }

            return 0;
        }

        #region Implementation of FdmDbAutomaticJob

        public override JobTypeKeys Typ
        {
            get { return JobTypeKeys.PrintTemplate; }
        }

        #endregion

        /// <summary>
        /// PrinterName is left out of the text, so two jobs that differ only by printer produce the
        /// same string.
        /// </summary>
        public override string ToString() {
            return String.Format("{0}, TimeSpan: {1}, TimeSpanType: {2},  FileName: {3}, FilePath: {4}, LayoutSettings: {5}", base.ToString(), TimeSpan, TimeSpanType, FileName, FilePath, LayoutSettings);
        }
    }
}
