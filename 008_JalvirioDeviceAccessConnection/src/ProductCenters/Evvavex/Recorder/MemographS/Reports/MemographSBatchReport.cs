using System.Runtime.Serialization;
using Jalvirio.DeviceAccess.Connection.Shared.Reports;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographS.Reports
{
    /// <summary>
    /// Memograph S BatchReport.
    /// </summary>
    public sealed class MemographSBatchReport : DeviceBatchReportBase
    {
        #region Construction / Destruction

        /// <summary>
        /// Initializes a new instance of the <see cref="MemographSBatchReport"/> class.
        /// </summary>
        public MemographSBatchReport()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MemographSBatchReport"/> class.
        /// </summary>
        /// <param name="orig">The original.</param>
        private MemographSBatchReport(MemographSBatchReport orig)
            : base(orig)
        {
            Dummy = orig.Dummy;
            StartUserName = orig.StartUserName;
            StopUserName = orig.StopUserName;
            ReserveText = orig.ReserveText;
            ReserveValue = orig.ReserveValue;
            IsDeviceError = orig.IsDeviceError;
            IsLimitFailure = orig.IsLimitFailure;
            IsPowerFailure = orig.IsPowerFailure;
            IsMaintenance = orig.IsMaintenance;
            IsUnitNotReleased = orig.IsUnitNotReleased;
        }

        #endregion
        #region Public Properties

        /// <summary>Dummy.</summary>
        public string Dummy { get; internal set; }

        /// <summary>The start user.</summary>
        public string StartUserName { get; internal set; }

        /// <summary>The stop user.</summary>
        public string StopUserName { get; internal set; }

        /// <summary>The reserve value.</summary>
        public double ReserveValue { get; internal set; }

        /// <summary>The reserve text.</summary>
        public string ReserveText { get; internal set; }

        /// <summary>Gets or sets a value indicating whether this instance is limit failure.</summary>
        public bool IsLimitFailure { get; internal set; }

        /// <summary>Gets or sets a value indicating whether this instance is power failure.</summary>
        public bool IsPowerFailure { get; internal set; }

        /// <summary>Gets or sets a value indicating whether this instance is device error.</summary>
        public bool IsDeviceError { get; internal set; }

        /// <summary>Gets or sets a value indicating whether this instance is maintenance.</summary>
        public bool IsMaintenance { get; internal set; }

        /// <summary>Gets or sets a value indicating whether this instance is unit not released.</summary>
        public bool IsUnitNotReleased { get; internal set; }

        /// <summary>The status.</summary>
        internal byte Status { get; set; }

        #endregion
        #region Public Methods

        /// <summary>Clones this instance.</summary>
        public override object Clone()
        {
            return new MemographSBatchReport(this);
        }

        /// <summary>Serializes the specified SerializationWriter.</summary>
        public override void Serialize(SerializationWriter sw)
        {
            try
            {
                base.Serialize(sw);
                sw.Write(Dummy);
                sw.Write(StartUserName);
                sw.Write(StopUserName);
                sw.Write(ReserveValue);
                sw.Write(ReserveText);
                sw.Write(IsLimitFailure);
                sw.Write(IsPowerFailure);
                sw.Write(IsDeviceError);
                sw.Write(IsMaintenance);
                sw.Write(IsUnitNotReleased);
            }
            catch (SerializationException)
            {
            }
        }

        /// <summary>Deserializes the specified SerializationReader.</summary>
        public override void Deserialize(SerializationReader sr)
        {
            try
            {
                base.Deserialize(sr);
                Dummy = sr.ReadString();
                StartUserName = sr.ReadString();
                StopUserName = sr.ReadString();
                ReserveValue = sr.ReadDouble();
                ReserveText = sr.ReadString();
                IsLimitFailure = sr.ReadBoolean();
                IsPowerFailure = sr.ReadBoolean();
                IsDeviceError = sr.ReadBoolean();
                IsMaintenance = sr.ReadBoolean();
                IsUnitNotReleased = sr.ReadBoolean();
            }
            catch (SerializationException)
            {
            }
        }

        #endregion
    } // of class MemographSBatchReport

} // of namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographS.Reports
