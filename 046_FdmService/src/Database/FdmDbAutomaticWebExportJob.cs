/*
 * Wraps an automatic web export job for XML serialization, copying the target Url, certificate
 * path, user name, password and timeout from an AutomaticWebExportJob and passing its template to
 * the template job base. CompareTo reports 0 only when the base comparison and all five settings
 * match. Typ marks the job as a web export, and ToString masks a non-empty password.
 */
using System;
using System.Xml.Serialization;

using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Automatic.WindowsService.Shared;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Automatic.InterProcessCommunication;
using Jalvirio.Fdm.Automatic.WindowsService.Database;
using Jalvirio.Fdm.Common.Interfaces.ArchivService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;

namespace Jalvirio.Fdm.Automatic.WindowsService.Database
{
    public sealed class FdmDbAutomaticWebExportJob : FdmDbAutomaticTemplateJobBase
    {
        #region Constructor

        /// <summary>
        /// Lets XmlSerializer create an instance before it fills the properties from their XML
        /// elements.
        /// </summary>
        public FdmDbAutomaticWebExportJob() :
            base()
        {
        }

        /// <summary>
        /// Given to the base constructor together with the job and its template; the binary export
        /// job passes 100 in the same place.
        /// </summary>
        public const int Prior = 2;

        public FdmDbAutomaticWebExportJob(AutomaticWebExportJob eJob) :
            base(eJob,eJob.Template,Prior)
        {
            if (eJob == null)
            {
                throw new ArgumentException("FdmDbAutomaticWebExportJob Invalid Arguments.");
            }
            this.Url = eJob.Url;
            this.CertPath = eJob.CertPath;
            this.Password = eJob.Password;
            this.UserName = eJob.UserName;
            this.Timeout = eJob.Timeout;
        }
        
        #endregion
        
        [XmlElement("Url")]
        public string Url { get; set; }
        
        [XmlElement("CertPath")]
        public string CertPath { get; set; }
        
        /// <summary>
        /// Held and serialized as plain text; only ToString masks it.
        /// </summary>
        [XmlElement("Password")]
        public string Password { get; set; }
        
        [XmlElement("UserName")]
        public string UserName { get; set; }

        [XmlElement("Timeout")]
        public int Timeout { get; set; }
        
        /// <summary>
        /// Returns -1 for a null or differently typed other and for any mismatch, and 0 otherwise,
        /// so equality is its only use. Strings are compared with string.CompareTo, two nulls count
        /// as equal, and Timeout is compared by value.
        /// </summary>
        public override int CompareTo(FdmDbAutomaticJobBase other)
        {
            if ((other == null) || (!(other is FdmDbAutomaticWebExportJob)))
            {
                return -1;
            }

            if ((base.CompareTo(other) != 0)
                || ((((FdmDbAutomaticWebExportJob)other).Url != null) ? (((FdmDbAutomaticWebExportJob)other).Url.CompareTo(this.Url) != 0) : (this.Url != null))
                || ((((FdmDbAutomaticWebExportJob)other).CertPath != null) ? (((FdmDbAutomaticWebExportJob)other).CertPath.CompareTo(this.CertPath) != 0) : (this.CertPath != null))
                || ((((FdmDbAutomaticWebExportJob)other).Password != null) ? (((FdmDbAutomaticWebExportJob)other).Password.CompareTo(this.Password) != 0) : (this.Password != null))
                || ((((FdmDbAutomaticWebExportJob)other).UserName != null) ? (((FdmDbAutomaticWebExportJob)other).UserName.CompareTo(this.UserName) != 0) : (this.UserName != null))
                || (((FdmDbAutomaticWebExportJob)other).Timeout != this.Timeout))
            {
                return -1;
            }

            return 0;
        }

        #region Implementation of FdmDbAutomaticJob

        public override JobTypeKeys Typ
        {
            get { return JobTypeKeys.WebExport; }
        }

        #endregion

        public override string ToString()
        {
            // A non-empty Password prints as "***", while a null or empty one is printed as it is,
            // so "secret" appears as "***".
            return string.Format("{0}, Url: {1}, CertPath: {2}, Password: {3}, UserName: {4}, Timeout: {5}", base.ToString(), Url, CertPath, String.IsNullOrEmpty(Password) ? Password : "***", UserName, Timeout);
        }
    }
}
