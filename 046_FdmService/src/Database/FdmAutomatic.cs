using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Jalvirio.Fdm.Automatic.InterProcessCommunication;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;

namespace Jalvirio.Fdm.Automatic.WindowsService.Database
{
    ///<summary>Fdm Database Automatic Service Settings</summary>
    public sealed class FdmDbAutomaticServiceSettings : IComparable<FdmDbAutomaticServiceSettings>
    {
        #region constructor

        ///<summary>constructor</summary>
        public FdmDbAutomaticServiceSettings(IAutomaticServiceSettings settings)
        {
            if (settings == null)
            {
                return;
            }

            Password = settings.Password;
            UserName = settings.UserName;
        }

        ///<summary>Copy Constructor</summary>
        public FdmDbAutomaticServiceSettings(FdmDbAutomaticServiceSettings setting)
        {
            Password = setting.Password;
            UserName = setting.UserName;
        }

        /// <summary>Compare actual Fdm Database Automatic Service Settings with other Fdm Database Automatic Service Settings.</summary>
        /// <param name="other">FdmDbAutomaticServiceSettings</param>
        /// <returns>0 if no (-1)</returns>
        public int CompareTo(FdmDbAutomaticServiceSettings other)
        {
            //Check for obj==null
            if (other == null)
            {
                return -1;
            }

            //Check for same Password and UserName
            if (!((other.Password != null)
                      ? (other.Password.CompareTo(Password) == 0)
                      : (Password == null)) ||
                !((other.UserName != null)
                      ? (other.UserName.CompareTo(UserName) == 0)
                      : (UserName == null)))
            {
                return -1;
            }
            return 0;
        }

        #endregion

        #region properties

        ///<summary>User Name</summary>
        public string UserName
        {
            get;
            set;
        }

        ///<summary>Password</summary>
        public string Password
        {
            get;
            set;
        }

        #endregion

        #region methods

        ///<summary> 
        ///Returns a String that represents the current Object.
        ///</summary> 
        public override string ToString()
        {
            return
                String.Format(
                    "{0}, UserName: {1}, Password: {2}",
                    base.ToString(), UserName, Password != null ? "***" : null);
        }

        #endregion
    }

    ///<summary>Fdm Database Automatic Host State representation</summary>
    public sealed class FdmDbAutomaticHostState : IComparable<FdmDbAutomaticHostState>
    {
        #region constructor

        ///<summary>constructor</summary>
        public FdmDbAutomaticHostState()
        {
        }

        ///<summary>constructor inits host state.</summary>
        public FdmDbAutomaticHostState(string name)
        {
            Name = name;
            IsServiceActiv = true;
            Id = 0;
            IsBinaryExportActiv = true;
            IsExcelExportActiv = true;
            IsPrintTemplateActiv = true;
            IsReadValuesActiv = true;
            IsDeleteValuesActiv = true;
            IsTimeSynchronizeActiv = true;

            IsServiceActiv = true;
            IsPdfExportActiv = true;
            IsWebExportActiv = true;
            IsCertificationExportActiv = true;
            IsMultiTemplatePdfExportActiv = true;
        }

        ///<summary>constructor inits host state.</summary>
        public FdmDbAutomaticHostState(
            Boolean isServiceActiv,
            Boolean isBinaryExport,
            Boolean isExcelExport,
            Boolean isReadValues,
            Boolean isDeleteValues,
            Boolean isTimeSynchronize,
            Boolean isPdfExportActiv,
            Boolean isPrintTemplate,
            Boolean isWebExportActiv,
            Boolean isCertificationExportActiv,
            Boolean isMultiTemplatePdfExportActiv,
            String name,
            int id)
        {
            Id = id;
            IsBinaryExportActiv = isBinaryExport;
            IsExcelExportActiv = isExcelExport;
            IsPrintTemplateActiv = isPrintTemplate;
            IsReadValuesActiv = isReadValues;
            IsDeleteValuesActiv = isDeleteValues;
            IsTimeSynchronizeActiv = isTimeSynchronize;

            IsServiceActiv = isServiceActiv;
            IsPdfExportActiv = isPdfExportActiv;
            IsWebExportActiv = isWebExportActiv;
            IsCertificationExportActiv = isCertificationExportActiv;
            IsMultiTemplatePdfExportActiv = isMultiTemplatePdfExportActiv;

            Name = name;
        }

        /// <summary>constructor</summary>
        public FdmDbAutomaticHostState(IAutomaticHostState state)
        {
            if (state == null)
            {
                throw new ArgumentException("FdmDbAutomaticHostState Invalid Argument.");
            }

            Name = state.Name;
            Id = state.Id;
            IsBinaryExportActiv = state.BinaryExportJobActiv;
            IsExcelExportActiv = state.ExcelExportJobActiv;
            IsPrintTemplateActiv = state.PrintTemplateJobActiv;
            IsReadValuesActiv = state.ReadValuesJobActiv;
            IsDeleteValuesActiv = state.DeleteValuesJobActiv;
            IsTimeSynchronizeActiv = state.TimeSynchronizeJobActiv;

            IsServiceActiv = state.IsServiceActiv;
            IsPdfExportActiv = state.PdfExportJobActiv;
            IsWebExportActiv = state.IsWebExportActiv;
            IsCertificationExportActiv = state.IsCertificationExportActiv;
            IsMultiTemplatePdfExportActiv = state.IsMultiTemplatePdfExportActiv;
        }

        #endregion

        #region properties

        ///<summary>Id</summary>
        [System.Xml.Serialization.XmlElement("Id")]
        public Int64 Id
        {
            get;
            set;
        }

        ///<summary>Name</summary>
        [System.Xml.Serialization.XmlElement("Name", IsNullable = true)]
        public String Name
        {
            get; set;
        }

        ///<summary>IsServiceActiv</summary>
        [System.Xml.Serialization.XmlElement("IsServiceActiv")]
        public Boolean IsServiceActiv
        {
            get;set;
        }

        ///<summary>IsReadValuesActiv</summary>
        [System.Xml.Serialization.XmlElement("IsReadValues")]
        public Boolean IsReadValuesActiv
        {
            get;set;
        }

        ///<summary>Is Print Template Activ</summary>
        [System.Xml.Serialization.XmlElement("IsPrintTemplate")]
        public Boolean IsPrintTemplateActiv
        {
            get;set;
        }

        ///<summary>IsPdfExportActiv</summary>
        [System.Xml.Serialization.XmlElement("IsPdfExport")]
        public Boolean IsPdfExportActiv
        {
            get;set;
        }

        ///<summary>IsBinaryExportActiv</summary>
        [System.Xml.Serialization.XmlElement("IsBinaryExport")]
        public Boolean IsBinaryExportActiv
        {
            get;set;
        }

        ///<summary>IsExcelExportActiv</summary>
        [System.Xml.Serialization.XmlElement("IsExcelExport")]
        public Boolean IsExcelExportActiv
        {
            get;set;
        }

        ///<summary>IsDeleteValuesActiv</summary>
        [System.Xml.Serialization.XmlElement("IsDeleteValues")]
        public Boolean IsDeleteValuesActiv
        {
            get;set;
        }

        ///<summary>IsTimeSynchronizeActiv</summary>
        [System.Xml.Serialization.XmlElement("IsTimeSynchronize")]
        public Boolean IsTimeSynchronizeActiv
        {
            get;set;
        }

        [System.Xml.Serialization.XmlElement("IsWebExportActiv")]
        public Boolean IsWebExportActiv
        {
            get;set;
        }

        [System.Xml.Serialization.XmlElement("IsCertificationExportActiv")]
        public Boolean IsCertificationExportActiv
        {
            get;set;
        }

        [System.Xml.Serialization.XmlElement("IsMultiTemplatePdfExportActiv")]
        public Boolean IsMultiTemplatePdfExportActiv
        {
            get;set;
        }

        #endregion

        #region methods

        /// <summary>Compare actual Fdm Database Automatic Host State with other Fdm Database Automatic Host State.</summary>
        /// <param name="y">FdmDbAutomaticHostState</param>
        /// <returns>0 if no (-1)</returns>
        public int CompareTo(FdmDbAutomaticHostState y)
        {
            // Property IsMultiTemplatePdfExportActiv is new, thus older FDM Versions (<1.4.4.2) don't have the property. 
            // When is set and other object uses default here, returns not the same
            // IsMultiTemplatePdfExportActiv is excluded from the comparing
            if (
                Id != y.Id ||
                IsServiceActiv != y.IsServiceActiv ||
                IsBinaryExportActiv != y.IsBinaryExportActiv ||
                IsExcelExportActiv != y.IsExcelExportActiv ||
                IsDeleteValuesActiv != y.IsDeleteValuesActiv ||
                IsReadValuesActiv != y.IsReadValuesActiv ||
                IsPdfExportActiv != y.IsPdfExportActiv ||
                IsPrintTemplateActiv != y.IsPrintTemplateActiv ||
                IsTimeSynchronizeActiv != y.IsTimeSynchronizeActiv ||
                IsWebExportActiv != y.IsWebExportActiv ||
                IsCertificationExportActiv != y.IsCertificationExportActiv ||
                !(Name != null ? Name.Equals(y.Name) : y.Name == null))
            {
                return -1;
            }

            return 0;
        }

        /// <summary>Returns a String that represents the current Object.</summary>
        public override string ToString()
        {
            return
                string.Format("Id: {0}, Name: {1}, IsServiceActiv: {2}, IsReadValuesActiv: {3}, IsPrintTemplateActiv: {4}, IsPdfExportActiv: {5}, IsBinaryExportActiv: {6}, IsExcelExportActiv: {7}, IsDeleteValuesActiv: {8}, IsTimeSynchronizeActiv: {9}, IsWebExportActiv: {10}, IsCertificationExportActiv: {11}", Id, Name, IsServiceActiv, IsReadValuesActiv, IsPrintTemplateActiv, IsPdfExportActiv, IsBinaryExportActiv, IsExcelExportActiv, IsDeleteValuesActiv, IsTimeSynchronizeActiv, IsWebExportActiv, IsCertificationExportActiv);
        }

        #endregion
    }

    ///<summary>Fdm Database Automatic base class for automatic jobs (device and template based).</summary>
    public abstract class FdmDbAutomaticJobBase : IComparable<FdmDbAutomaticJobBase>
    {
        #region constructor

        ///<summary>constructor</summary>
        protected FdmDbAutomaticJobBase()
        {
            IsFirstExecution = false;
            MasterJobId = -1;
            MasterJobType = JobTypeKeys.None;
        }

        ///<summary>Constructor - initializes the job based on an IAutomaticJob instance.</summary>
        ///<param name="job">Interface of the AutomaticJob</param>
        ///<param name="prior">Priority of the job</param>
        protected FdmDbAutomaticJobBase(IAutomaticJob job, int prior)
            : this()
        {
            Id = job.Id;
            Name = job.Name;
            Activ = job.Activ;
            IsFirstExecution = false;

            Trigger = new FdmDbDeviceTrigger(job.Trigger)
                {Prior = prior};
            MasterJobId = -1;
            MasterJobType = JobTypeKeys.None;
        }

        #endregion

        #region properties

        [System.Xml.Serialization.XmlIgnore]
        public Boolean IsFirstExecution
        {
            get;
            set;
        }

        ///<summary>Typ of the Job</summary>
        [System.Xml.Serialization.XmlIgnore]
        public virtual JobTypeKeys Typ
        {
            get
            {
                return JobTypeKeys.None;
            }
        }

        ///<summary>Id</summary>
        [System.Xml.Serialization.XmlElement("Id")]
        public Int64 Id
        {
            get;
            set;
        }

        ///<summary>Name</summary>
        [System.Xml.Serialization.XmlElement("Name", IsNullable = true)]
        public String Name
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlIgnore]
        public virtual String DeviceTemplateName
        {
            get
            {
                return string.Empty;
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public virtual Int64 DeviceTemplateId
        {
            get
            {
                return -1;
            }
        }

        ///<summary>Group of the Job</summary>
        [System.Xml.Serialization.XmlIgnore]
        public String Group
        {
            get { return GetType().ToString(); }
        }

        ///<summary>Activ</summary>
        [System.Xml.Serialization.XmlElement("Activ")]
        public Boolean Activ
        {
            get;
            set;
        }

        ///<summary>Trigger which gives the timepoint of the job execution</summary>
        [System.Xml.Serialization.XmlElement("Trigger", IsNullable = true)]
        public FdmDbDeviceTrigger Trigger
        {
            get;
            set;
        }

        /// <summary>Inidicates if FDM Device is available for Update Read Job by Reference</summary>
        [System.Xml.Serialization.XmlIgnore]
        public virtual Boolean IsUpdateByRefAllowed
        {
            get
            {
                return false;
            }
        }

        ///<summary>Id of the special replaced master job (for restart)</summary>
        [System.Xml.Serialization.XmlIgnore]
        public Int64 MasterJobId
        {
            get;
            set;
        }

        ///<summary>Type of the special replaced master job (for restart)</summary>
        [System.Xml.Serialization.XmlIgnore]
        public JobTypeKeys MasterJobType
        {
            get;
            set;
        }

        #endregion

        #region methods

        /// <summary>Compare actual Fdm Database Automatic Job Base with other Fdm Database Automatic Job Base.</summary>
        /// <param name="other">FdmDbAutomaticJobBase</param>
        /// <returns>0 if no (-1)</returns>
        public virtual int CompareTo(FdmDbAutomaticJobBase other)
        {
            //Check for obj==null
            if (other == null)
            {
                return -1;
            }

            //Check for same Id, Activ, Typ, Name, DeviceTemplateName and Trigger
            if (other.Id != Id ||
                other.Activ != Activ ||
                other.Typ != Typ ||
                !(other.Name != null ? other.Name.Equals(Name) : Name == null) ||
                !(other.DeviceTemplateName != null
                      ? other.DeviceTemplateName.Equals(DeviceTemplateName)
                      : DeviceTemplateName == null) ||
                !((other.Trigger != null) ? (other.Trigger.CompareTo(Trigger) == 0) : (Trigger == null)))
            {
                return -1;
            }
            return 0;
        }

        ///<summary> 
        ///Returns a String that represents the current Object.
        ///</summary> 
        public override string ToString()
        {
            return
                String.Format(
                    "Id: {0}, Name: {1}, Activ: {2}, Trigger: {3}",
                    Id, Name, Activ, Trigger);
        }

        #endregion
    }

    ///<summary>Fdm Database Automatic base class for automatic jobs with a reference to a device.</summary>
    public abstract class FdmDbAutomaticDeviceJobBase : FdmDbAutomaticJobBase
    {
        #region constructor

        ///<summary>constructor</summary>
        protected FdmDbAutomaticDeviceJobBase()
        {
        }

        ///<summary>Constructor - initializes the job based on an IAutomaticJob instance and a device.</summary>
        ///<param name="job">Interface of the AutomaticJob</param>
        ///<param name="device">Interface of the Device</param>
        ///<param name="prior">Priority of the job</param>
        protected FdmDbAutomaticDeviceJobBase(IAutomaticJob job, IDevice device, int prior)
            : base(job, prior)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            Device = new FdmDbAutomaticDevice(device);
        }

        #endregion

        #region properties

        ///<summary>Device</summary>
        [System.Xml.Serialization.XmlElement("Device")]
        public FdmDbAutomaticDevice Device
        {
            get;
            set;
        }
        #endregion

        #region methods

        /// <summary>
        /// Checks if FdmDbAutomaticDeviceJobBase old is equal to that expect new DataBlock.
        /// </summary>
        /// <param name="old">The old FdmDbAutomaticDeviceJobBase instance</param>
        /// <returns>true if objects are equals expect DataBlock false if not equal</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public Boolean IsEqualExpectDataBlock(FdmDbAutomaticDeviceJobBase old)
        {
            if (old.Device == null || Device == null)
            {
                return false;
            }

            String backupNewCommSettingsString = Device.CommSettings;
            String backupOldCommSettingsString = old.Device.CommSettings;

            try
            {
                int index = Device.CommSettings.IndexOf(Device.CommObjSettings.DataBlock);
                String strippedNewCommSettingsString = Device.CommSettings.Remove(index, Device.CommObjSettings.DataBlock.Length);
                
                int index2 = old.Device.CommSettings.IndexOf(old.Device.CommObjSettings.DataBlock);
                String strippedOldCommSettingsString = old.Device.CommSettings.Remove(index2, old.Device.CommObjSettings.DataBlock.Length);
          
                Device.CommSettings = strippedNewCommSettingsString;
                old.Device.CommSettings = strippedOldCommSettingsString;

                bool compareTo = CompareTo(old) == 0;
                return compareTo;
            }
            finally
            {
                Device.CommSettings = backupNewCommSettingsString;
                old.Device.CommSettings = backupOldCommSettingsString;
            }
        }

        /// <summary>
        /// Checks if the communication object properties and the CommSettings of the device are equal to that of the other AutomaticJob.
        /// </summary>
        /// <param name="old">The old FdmDbAutomaticDeviceJobBase instance</param>
        /// <returns>true if objects are equals false if not equal</returns>
        public Boolean AreCommSettingsEqual(FdmDbAutomaticDeviceJobBase old)
        {
            return old.Device.HasEqualCommunication(Device);
        }

        [System.Xml.Serialization.XmlIgnore]
        public override string DeviceTemplateName
        {
            get
            {
                return Device.DeviceTag;
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public override Int64 DeviceTemplateId
        {
            get
            {
                return Device.Id;
            }
        }

        /// <summary>Inidicates if FDM Device is available for Update Read Job by Reference</summary>
        [System.Xml.Serialization.XmlIgnore]
        public override Boolean IsUpdateByRefAllowed
        {
            get
            {
                if (Device != null && Device.HasDataBlockKey)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>Compare actual Fdm Database Automatic Device Job Base with other Fdm Database Automatic Device Job Base.</summary>
        /// <param name="other">FdmDbAutomaticJobBase</param>
        /// <returns>0 if no (-1)</returns>
        public override int CompareTo(FdmDbAutomaticJobBase other)
        {
            //Check for obj==null, obj is no FdmDbAutomaticDeviceJobBase
            if (other == null ||
                !(other is FdmDbAutomaticDeviceJobBase))
            {
                return -1;
            }

            //Check if FdmDbAutomaticJobBase comparing not successfully or other object with other device
            if (base.CompareTo(other) != 0 ||
                !((((FdmDbAutomaticDeviceJobBase) other).Device != null)
                      ? (((FdmDbAutomaticDeviceJobBase) other).Device.CompareTo(Device) == 0)
                      : (Device == null)))
            {
                return -1;
            }
            return 0;
        }

        ///<summary>Returns a String that represents the current Object.</summary>
        public override string ToString()
        {
            return
                String.Format(
                    "{0}, Device: {1}",
                    base.ToString(), Device);
        }

        #endregion
    }

    ///<summary>Fdm Database Automatic class for read jobs.</summary>
    public sealed class FdmDbAutomaticReadJob : FdmDbAutomaticDeviceJobBase
    {
        #region constructor

        ///<summary>constructor</summary>
        public FdmDbAutomaticReadJob()
        {
        }

        ///<summary>constructor with initialization</summary>
        ///<param name="job">Interface of the AutomaticReadJob</param>
        public FdmDbAutomaticReadJob(AutomaticReadJob job)
            : base(job, job.Device, Prior)
        {
            IsAdditionalExtern = job.IsAdditionalExtern;
        }

        #endregion

        ///<summary>Prior of the job</summary>
        public const int Prior = 1000;

        #region properties

        /// <summary>Compare actual Fdm Database Automatic Read Job with other Fdm Database Automatic Read Job.</summary>
        /// <param name="other">FdmDbAutomaticJobBase</param>
        /// <returns>0 if no (-1)</returns>
        public override int CompareTo(FdmDbAutomaticJobBase other)
        {
            //Check for obj==null, obj is no FdmDbAutomaticReadJob
            if (other == null ||
                !(other is FdmDbAutomaticReadJob))
            {
                return -1;
            }

            //Check CompareTo FdmDbAutomaticDeviceJobBase and IsAdditionalExtern
            if (base.CompareTo(other) != 0 ||
                IsAdditionalExtern != ((FdmDbAutomaticReadJob) other).IsAdditionalExtern)
            {
                return -1;
            }
            return 0;
        }
        

        ///<summary>IsAdditionalExtern</summary>
        public Boolean IsAdditionalExtern
        {
            get;
            set;
        }

        ///<summary>Typ of the Job</summary>
        [System.Xml.Serialization.XmlIgnore]
        public override JobTypeKeys Typ
        {
            get
            {
                return JobTypeKeys.ReadValues;
            }
        }

        #endregion

        #region methods

        /// <summary> 
        /// Returns a String that represents the current Object.
        /// </summary> 
        public override string ToString()
        {
            return
                String.Format(
                    "{0}, IsAdditionalExtern: {1}",
                    base.ToString(), IsAdditionalExtern);
        }

        #endregion
    }

    ///<summary>Fdm Database Automatic class for time synchronize jobs.</summary>
    public sealed class FdmDbAutomaticTimeSynchronizeJob : FdmDbAutomaticDeviceJobBase
    {
        #region constructor

        ///<summary>constructor</summary>
        public FdmDbAutomaticTimeSynchronizeJob()
        {
        }

        ///<summary>constructor with initialization based on interface</summary>
        ///<param name="job">Interface of the AutomaticTimeSynchronizeJob</param>
        public FdmDbAutomaticTimeSynchronizeJob(AutomaticTimeSynchronizeJob job)
            : base(job, job.Device, Prior)
        {
            Tolerance = job.Tolerance;
        }

        #endregion

        #region properties

        ///<summary>Prior of the job</summary>
        public const int Prior = 900;

        ///<summary>Tolerance</summary>
        [System.Xml.Serialization.XmlElement("Tolerance")]
        public Int64 Tolerance
        {
            get;
            set;
        }

        /// <summary>Compare actual Fdm Database Automatic Time Synchronize Job with other Fdm Database Automatic Time Synchronize Job.</summary>
        /// <param name="other">FdmDbAutomaticJobBase</param>
        /// <returns>0 if no (-1)</returns>
        public override int CompareTo(FdmDbAutomaticJobBase other)
        {
            //Check for obj==null, obj is no FdmDbAutomaticTimeSynchronizeJob
            if (other == null ||
                !(other is FdmDbAutomaticTimeSynchronizeJob))
            {
                return -1;
            }

            //Check CompareTo FdmDbAutomaticDeviceJobBase and Tolerance
            if (base.CompareTo(other) != 0 ||
                Tolerance != ((FdmDbAutomaticTimeSynchronizeJob) other).Tolerance)
            {
                return -1;
            }
            return 0;
        }

        ///<summary>Typ of the Job</summary>
        [System.Xml.Serialization.XmlIgnore]
        public override JobTypeKeys Typ
        {
            get
            {
                return JobTypeKeys.TimeSync;
            }
        }

        #endregion

        #region methods

        /// <summary>Returns a String that represents the current Object.</summary>
        public override string ToString()
        {
            return
                String.Format(
                    "{0}, Tolerance: {1}",
                    base.ToString(), Tolerance);
        }

        #endregion
    }

    ///<summary>Fdm Database Automatic class for delete values jobs.</summary>
    public sealed class FdmDbAutomaticDeleteValuesJob : FdmDbAutomaticDeviceJobBase
    {
        #region constructor

        ///<summary>constructor</summary>
        public FdmDbAutomaticDeleteValuesJob()
        { }

        ///<summary>constructor with initialization based on interface</summary>
        ///<param name="job">Interface of the AutomaticDeleteValuesJob</param>
        public FdmDbAutomaticDeleteValuesJob(AutomaticDeleteValuesJob job)
            : base(job, job.Device, Prior)
        {
            if (job == null)
            {
                throw new ArgumentException("FdmDbAutomaticDeleteValuesJob Invalid Argument.");
            }

            TimeSlot = job.TimeSlot;
            TimeSpanType = job.TimeSpanType;
        }

        #endregion

        ///<summary>Prior of the job</summary>
        public const int Prior = 800;

        #region properties

        ///<summary>TimeSlot (time slot for delete)</summary>
        [System.Xml.Serialization.XmlElement("TimeSlot")]
        public String TimeSlot
        {
            get;
            set;
        }

        ///<summary>TimeSpanType</summary>
        [System.Xml.Serialization.XmlElement("TimeSpanType")]
        public TimeSpanType TimeSpanType
        {
            get;
            set;
        }

        /// <summary>Compare actual Fdm Database Automatic Delete Values Job with other Fdm Database Automatic Delete Values Job.</summary>
        /// <param name="other">FdmDbAutomaticJobBase</param>
        /// <returns>0 if no (-1)</returns>
        public override int CompareTo(FdmDbAutomaticJobBase other)
        {
            //Check for obj==null, obj is no FdmDbAutomaticDeleteValuesJob
            if (other == null ||
                !(other is FdmDbAutomaticDeleteValuesJob))
            {
                return -1;
            }

            //Check CompareTo FdmDbAutomaticDeviceJobBase, TimeSpanType and TimeSlot
            if (base.CompareTo(other) != 0 ||
                ((FdmDbAutomaticDeleteValuesJob) other).TimeSpanType != TimeSpanType ||
                !((((FdmDbAutomaticDeleteValuesJob) other).TimeSlot != null)
                      ? (((FdmDbAutomaticDeleteValuesJob) other).TimeSlot.CompareTo(TimeSlot) == 0)
                      : (TimeSlot == null)))
            {
                return -1;
            }
            return 0;
        }

        ///<summary>Typ of the Job</summary>
        [System.Xml.Serialization.XmlIgnore]
        public override JobTypeKeys Typ
        {
            get
            {
                return JobTypeKeys.DeleteValues;
            }
        }

        #endregion

        #region methods

        /// <summary>Returns a String that represents the current Object.</summary>
        public override string ToString()
        {
            return
                String.Format(
                    "{0}, TimeSlot: {1}, TimeSpanType: {2}",
                    base.ToString(), TimeSlot, TimeSpanType);
        }

        #endregion
    }

    ///<summary>Fdm Database Automatic base class for automatic jobs with a reference to a template.</summary>
    public abstract class FdmDbAutomaticTemplateJobBase : FdmDbAutomaticJobBase
    {
        #region constructor

        ///<summary>constructor</summary>
        protected FdmDbAutomaticTemplateJobBase()
        {
        }

        ///<summary>Constructor - initializes the job based on an IAutomaticJob instance and a template.</summary>
        ///<param name="job">Interface of the AutomaticJob</param>
        ///<param name="template">Interface of the Template</param>
        ///<param name="prior">Priority of the job</param>
        protected FdmDbAutomaticTemplateJobBase(IAutomaticJob job, IVisualizationTemplate template, int prior)
            : base(job, prior)
        {
            if (template == null)
            {
                throw new ArgumentNullException("template");
            }

            Template = new FdmDbAutomaticVisualizationTemplate(template);
        }

        #endregion

        #region properties

        ///<summary>Template</summary>
        [System.Xml.Serialization.XmlElement("Template", IsNullable = false)]
        public FdmDbAutomaticVisualizationTemplate Template
        {
            set;
            get;
        }

        [System.Xml.Serialization.XmlIgnore]
        public override String DeviceTemplateName
        {
            get
            {
                return Template.Name;
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public override Int64 DeviceTemplateId
        {
            get
            {
                return Template.Id;
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public override Boolean IsUpdateByRefAllowed
        {
            get
            {
                return false;
            }
        }

        /// <summary>Compare actual Fdm Database Automatic Template Job Base with other Fdm Database Automatic Template Job Base.</summary>
        /// <param name="other">FdmDbAutomaticJobBase</param>
        /// <returns>0 if no (-1)</returns>
        public override int CompareTo(FdmDbAutomaticJobBase other)
        {
            //Check for obj==null, obj is no FdmDbAutomaticTemplateJobBase
            if (other == null ||
                !(other is FdmDbAutomaticTemplateJobBase))
            {
                return -1;
            }

            //Check if FdmDbAutomaticJobBase comparing not successfully or other object with other template
            if (base.CompareTo(other) != 0 ||
                !((((FdmDbAutomaticTemplateJobBase)other).Template != null)
                      ? (((FdmDbAutomaticTemplateJobBase)other).Template.CompareTo(Template) == 0)
                      : (Template == null)))
            {
                return -1;
            }
            return 0;
        }

        ///<summary>Returns a String that represents the current Object.</summary> 
        public override string ToString()
        {
            return
                String.Format(
                    "{0}, Template: {1}",
                    base.ToString(), Template);
        }

        #endregion
    }

    ///<summary>Fdm Database Automatic class for excel export jobs.</summary>
    public sealed class FdmDbAutomaticExcelExportJob : FdmDbAutomaticTemplateJobBase
    {
        #region constructor

        ///<summary>constructor</summary>
        public FdmDbAutomaticExcelExportJob()
        {
        }

        ///<summary>constructor with initialization based on interface</summary>
        ///<param name="eJob">AutomaticExcelExportJob</param>
        public FdmDbAutomaticExcelExportJob(AutomaticExcelExportJob eJob)
            : base(eJob, eJob.Template, Prior)
        {
            if (eJob == null)
            {
                throw new ArgumentException("FdmDbAutomaticExcelExportJob Invalid Arguments.");
            }

            TimeSpan = eJob.TimeSpan;
            TimeSpanType = eJob.TimeSpanType;
            FileName = eJob.FileName;
            FilePath = eJob.FilePath;
            UNCPath = eJob.UNCFilePath;
            LayoutSettings = eJob.LayoutSettings;
            FileExportMode = (ExportFileHandling)Enum.Parse(typeof(ExportFileHandling), eJob.FileHandling.ToString());
            MaxFileSize = (FileSizeTypes)Enum.Parse(typeof(FileSizeTypes),eJob.MaxFileSize.ToString());
            FileFormat = (ExcelFormats)Enum.Parse(typeof(ExcelFormats), eJob.FileFormat.ToString());
            ExportValues = (ExportTypes)Enum.Parse(typeof(ExportTypes), eJob.ExportValues.ToString());
        }

        #endregion

        ///<summary>Prior of the job</summary>
        public const int Prior = 1;

        #region properties

        ///<summary>ExportValues</summary>
        [System.Xml.Serialization.XmlElement("ExportValues")]
        public ExportTypes ExportValues
        {
            get;
            set;
        }

        ///<summary>Timespan from event</summary>
        [System.Xml.Serialization.XmlElement("StopDay")]
        public String TimeSpan
        {
            get;
            set;
        }

        ///<summary>TimeSpanType</summary>
        [System.Xml.Serialization.XmlElement("TimeSpanType")]
        public TimeSpanType TimeSpanType
        {
            get;
            set;
        }

        ///<summary>Filename for the export file</summary>
        [System.Xml.Serialization.XmlElement("FileName")]
        public String FileName
        {
            get;  
            set;
        }

        ///<summary>UNC path (e.g. File://203.0.113.10)</summary>
        [System.Xml.Serialization.XmlElement("UNCPath")]
        public String UNCPath
        {
            get;
            set;
        }

        ///<summary>Filepath</summary>
        [System.Xml.Serialization.XmlElement("FilePath")]
        public String FilePath
        {
            get;
            set;
        }

        ///<summary>FileFormat e.g. Xls97</summary>
        [System.Xml.Serialization.XmlElement("FileFormat")]
        public ExcelFormats FileFormat
        {
            get;
            set;
        }

        ///<summary>Maximum file size in MB</summary>
        [System.Xml.Serialization.XmlElement("MaxFileSize")]
        public FileSizeTypes MaxFileSize
        {
            get;
            set;
        }

        ///<summary>Mode for file export handling</summary>
        [System.Xml.Serialization.XmlElement("FileExportMode")]
        public ExportFileHandling FileExportMode
        {
            get;
            set;
        }

        ///<summary>Raw data string</summary>
        [System.Xml.Serialization.XmlElement("LayoutSettings")]
        public String LayoutSettings
        {
            get;
            set;
        }

        /// <summary>Compare actual Fdm Database Automatic Excel Export Job with other Fdm Database Automatic Excel Export Job.</summary>
        /// <param name="other">FdmDbAutomaticJobBase</param>
        /// <returns>0 if no (-1)</returns>
        public override int CompareTo(FdmDbAutomaticJobBase other)
        {
            //Check for obj==null, obj is no FdmDbAutomaticExcelExportJob
            if (other == null ||
                !(other is FdmDbAutomaticExcelExportJob))
            {
                return -1;
            }

            //Check CompareTo FdmDbAutomaticTemplateJobBase, MaxFileSize, FileExportMode, ExportValues, FileFormat, TimeSpanType, TimeSpan, FilePath,UNCPath,LayoutSettings and FileName
            if (base.CompareTo(other) != 0 ||
                ((FdmDbAutomaticExcelExportJob) other).MaxFileSize != MaxFileSize ||
                ((FdmDbAutomaticExcelExportJob) other).FileExportMode != FileExportMode ||
                ((FdmDbAutomaticExcelExportJob) other).ExportValues != ExportValues ||
                ((FdmDbAutomaticExcelExportJob) other).FileFormat != FileFormat ||
                ((FdmDbAutomaticExcelExportJob) other).TimeSpanType != TimeSpanType ||
                !(((FdmDbAutomaticExcelExportJob) other).TimeSpan != null
                      ? (((FdmDbAutomaticExcelExportJob) other).TimeSpan.CompareTo(TimeSpan) == 0)
                      : (TimeSpan == null)) ||
                !(((FdmDbAutomaticExcelExportJob) other).FilePath != null
                      ? (((FdmDbAutomaticExcelExportJob) other).FilePath.CompareTo(FilePath) == 0)
                      : (FilePath == null)) ||
                !(((FdmDbAutomaticExcelExportJob) other).UNCPath != null
                      ? (((FdmDbAutomaticExcelExportJob)other).UNCPath.CompareTo(UNCPath) == 0)
                      : (UNCPath == null)) ||
                !(((FdmDbAutomaticExcelExportJob) other).LayoutSettings != null
                      ? (((FdmDbAutomaticExcelExportJob) other).LayoutSettings.CompareTo(LayoutSettings) == 0)
                      : (LayoutSettings == null)) ||
                !(((FdmDbAutomaticExcelExportJob) other).FileName != null
                      ? (((FdmDbAutomaticExcelExportJob) other).FileName.CompareTo(FileName) == 0)
                      : (FileName == null)))
            {
                return -1;
            }

            return 0;
        }

        ///<summary>Typ of the Job</summary>
        [System.Xml.Serialization.XmlIgnore]
        public override JobTypeKeys Typ
        {
            get
            {
                return JobTypeKeys.ExcelExport;
            }
        }

        #endregion

        #region methods

        /// <summary> 
        /// Returns a String that represents the current Object.
        /// </summary> 
        public override string ToString()
        {
            return
                String.Format(
                    "{0}, ExportValues: {1}, TimeSpan: {2}, TimeSpanType: {3}, FileName: {4}, FilePath: {5}, FileFormat: {6}, MaxFileSize: {7}, FileExportMode: {8}, LayoutSettings: {9}",
                    base.ToString(), ExportValues, TimeSpan, TimeSpanType, FileName, FilePath, FileFormat, MaxFileSize, FileExportMode, LayoutSettings);
        }

        #endregion
    }

    ///<summary>Fdm Database Automatic class for Pdf export jobs.</summary>
    public sealed class FdmDbAutomaticPdfExportJob : FdmDbAutomaticTemplateJobBase
    {
        #region constructor

        ///<summary>constructor</summary>
        public FdmDbAutomaticPdfExportJob()
        {
        }

        ///<summary>constructor with initialization based on interface</summary>
        ///<param name="eJob">AutomaticPdfExportJob</param>
        public FdmDbAutomaticPdfExportJob(AutomaticPdfExportJob eJob)
            : base(eJob, eJob.Template, Prior)
        {
            if (eJob == null)
            {
                throw new ArgumentException("FdmDbAutomaticPdfExportJob Invalid Arguments.");
            }
            
            FileName = eJob.FileName;
            FilePath = eJob.FilePath;
            LayoutSettings = eJob.LayoutSettings;
            FileExportMode = (ExportFileHandling)Enum.Parse(typeof(ExportFileHandling), eJob.FileHandling.ToString());
            Timespan = eJob.TimeSpan;
            TimeSpanType = eJob.TimeSpanType;
            Batchnaming = eJob.BatchNaming;
            UNCPath = eJob.UNCFilePath;
        }

        #endregion

        ///<summary>Prior of the job</summary>
        public const int Prior = 2;

        #region properties

        ///<summary>Timespan from event</summary>
        [System.Xml.Serialization.XmlElement("Timespan")]
        public String Timespan
        {
            get;
            set;
        }

        ///<summary>TimeSpanType</summary>
        [System.Xml.Serialization.XmlElement("TimeSpanType")]
        public TimeSpanType TimeSpanType
        {
            get;
            set;
        }

        ///<summary>Raw data string</summary>
        [System.Xml.Serialization.XmlElement("LayoutSettings")]
        public String LayoutSettings
        {
            get;
            set;
        }

        ///<summary>Filename for the export file</summary>
        [System.Xml.Serialization.XmlElement("FileName")]
        public String FileName
        {
            get;
            set;
        }

        ///<summary>Filepath</summary>
        [System.Xml.Serialization.XmlElement("FilePath")]
        public String FilePath
        {
            get;
            set;
        }

        ///<summary>UNC path (e.g. File://203.0.113.10)</summary>
        [System.Xml.Serialization.XmlElement("UNCPath")]
        public String UNCPath
        {
            get;
            set;
        }

        ///<summary>Mode for file export handling</summary>
        [System.Xml.Serialization.XmlElement("FileExportMode")]
        public ExportFileHandling FileExportMode
        {
            get;
            set;
        }

        ///<summary>Batchnaming</summary>
        [System.Xml.Serialization.XmlElement("Batchnaming")]
        public int Batchnaming
        {
            get;
            set;
        }

        /// <summary>Compare actual Fdm Database Automatic Pdf Export Job with other Fdm Database Automatic Pdf Export Job.</summary>
        /// <param name="other">FdmDbAutomaticJobBase</param>
        /// <returns>0 if no (-1)</returns>
        public override int CompareTo(FdmDbAutomaticJobBase other)
        {
            //Check for obj==null, obj is no FdmDbAutomaticPdfExportJob
            if (other == null ||
                !(other is FdmDbAutomaticPdfExportJob))
            {
                return -1;
            }

            //Check CompareTo FdmDbAutomaticTemplateJobBase, Batchnaming, FileExportMode, LayoutSettings, Timespan, TimeSpanType, FilePath, UNCPath and FileName
            if (base.CompareTo(other) != 0 ||
                ((FdmDbAutomaticPdfExportJob) other).Batchnaming != Batchnaming ||
                ((FdmDbAutomaticPdfExportJob) other).FileExportMode != FileExportMode ||
                !(((FdmDbAutomaticPdfExportJob) other).LayoutSettings != null
                      ? (((FdmDbAutomaticPdfExportJob) other).LayoutSettings.CompareTo(LayoutSettings) == 0)
                      : (LayoutSettings == null)) ||
                !(((FdmDbAutomaticPdfExportJob) other).Timespan != null
                      ? (((FdmDbAutomaticPdfExportJob) other).Timespan.CompareTo(Timespan) == 0)
                      : (Timespan == null)) ||
                ((FdmDbAutomaticPdfExportJob) other).TimeSpanType != TimeSpanType ||
                !(((FdmDbAutomaticPdfExportJob) other).FilePath != null
                      ? (((FdmDbAutomaticPdfExportJob) other).FilePath.CompareTo(FilePath) == 0)
                      : (FilePath == null)) ||
                !(((FdmDbAutomaticPdfExportJob)other).UNCPath != null
                      ? (((FdmDbAutomaticPdfExportJob)other).UNCPath.CompareTo(UNCPath) == 0)
                      : (UNCPath == null)) ||
                !(((FdmDbAutomaticPdfExportJob) other).FileName != null
                      ? (((FdmDbAutomaticPdfExportJob) other).FileName.CompareTo(FileName) == 0)
                      : (FileName == null)))
            {
                return -1;
            }
            return 0;
        }

        ///<summary>Typ of the Job</summary>
        [System.Xml.Serialization.XmlIgnore]
        public override JobTypeKeys Typ
        {
            get
            {
                return JobTypeKeys.PdfExport;
            }
        }

        #endregion

        #region methods

        /// <summary> 
        /// Returns a String that represents the current Object.
        /// </summary> 
        public override string ToString()
        {
            return
                string.Format(
                    "{0}, Timespan: {1}, TimeSpanType: {2}, LayoutSettings: {3}, FileName: {4}, FilePath: {5}, FileExportMode: {6}, Batchnaming: {7}", 
                    base.ToString(), Timespan, TimeSpanType, LayoutSettings, FileName, FilePath, FileExportMode, Batchnaming);
        }

        #endregion
    }
}
