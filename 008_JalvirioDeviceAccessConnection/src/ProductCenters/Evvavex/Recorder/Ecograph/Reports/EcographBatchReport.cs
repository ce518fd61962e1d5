namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph.Reports {
    using System;
    using System.Runtime.Serialization;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Channels;
    using Jalvirio.DeviceAccess.Connection.Shared.Channels;
    using Jalvirio.DeviceAccess.Connection.Shared.Reports;
    using Jalvirio.Shared.Serialization;

    /// <summary>
    /// <para>Ecograph batch report class.</para>
    /// </summary>
    public sealed class EcographBatchReport : DeviceBatchReportBase {
        #region Constructors

        /// <summary>
        /// <para>Initializes a new instance of the <see cref="EcographBatchReport"/> class.</para>
        /// </summary>
        public EcographBatchReport() {
            /* Empty */
        }

        /// <summary>
        /// <para>Initializes a new instance of the <see cref="EcographBatchReport"/> class with a existing report
        /// object to copy.</para>
        /// </summary>
        /// <param name="orig">Original report object to copy.</param>
        private EcographBatchReport(EcographBatchReport orig)
            : base(orig) {
            this.Dummy = orig.Dummy;
            this.StartUserName = orig.StartUserName;
            this.StopUserName = orig.StopUserName;
            this.Code = orig.Code;
            this.ReserveText = orig.ReserveText;
            this.ReserveValue = orig.ReserveValue;
            this.IsDeviceError = orig.IsDeviceError;
            this.IsLimitFailure = orig.IsLimitFailure;
            this.IsPowerFailure = orig.IsPowerFailure;
            this.IsMaintenance = orig.IsMaintenance;
            this.IsUnitNotReleased = orig.IsUnitNotReleased;
        }

        #endregion

        #region Auto-Props

        /// <summary>
        /// <para>Gets or sets the dummy text.</para>
        /// </summary>
        public string Dummy { get; internal set; }

        /// <summary>
        /// <para>Gets or sets the name of the user who starts the measurement.</para>
        /// </summary>
        public string StartUserName { get; internal set; }

        /// <summary>
        /// <para>Gets or sets the name of the user who stops the measurement.</para>
        /// </summary>
        public string StopUserName { get; internal set; }

        /// <summary>
        /// <para>Gets or sets a code number of start and stop source.</para>
        /// </summary>
        public string Code { get; internal set; }

        /// <summary>
        /// <para>Gets or sets the reserve value (function unknown).</para>
        /// </summary>
        public double ReserveValue { get; internal set; }

        /// <summary>
        /// <para>Gets or sets a reserve text (function unknown).</para>
        /// </summary>
        public string ReserveText { get; internal set; }

        /// <summary>
        /// <para>Gets or sets a value indicating whether view limit failure icon in Memographview.</para>
        /// </summary>
        public bool IsLimitFailure { get; internal set; }

        /// <summary>
        /// <para>Gets or sets a value indicating whether view power failure icon in Memographview.</para>
        /// </summary>
        public bool IsPowerFailure { get; internal set; }

        /// <summary>
        /// <para>Gets or sets a value indicating whether view device error icon in Memographview.</para>
        /// </summary>
        public bool IsDeviceError { get; internal set; }

        /// <summary>
        /// <para>Gets or sets a value indicating whether view maintenance icon in Memographview.</para>
        /// </summary>
        public bool IsMaintenance { get; internal set; }

        /// <summary>
        /// <para>Gets or sets a value indicating whether view unit not released icon in Memographview.</para>
        /// </summary>
        public bool IsUnitNotReleased { get; internal set; }

        /// <summary>
        /// <para>Gets or sets a sum status.</para>
        /// </summary>
        internal byte Status { get; set; }

        #endregion

        #region ICloneable Implementation

        /// <summary>
        /// <para>Creates a new object that is a copy of the current instance.</para>
        /// </summary>
        /// <returns>
        /// <para>A new object that is a copy of this instance.</para>
        /// </returns>
        public override object Clone() {
            return new EcographBatchReport(this);
        }

        #endregion

        #region ISerializable Implementation

        /// <summary>
        /// <para>Writes the analog event value components to a serialization writer.</para>
        /// </summary>
        /// <param name="sw">Serialization writer.</param>
        public override void Serialize(SerializationWriter sw) {
            try {
                base.Serialize(sw);
                sw.Write(this.Dummy);
                sw.Write(this.StartUserName);
                sw.Write(this.StopUserName);
                sw.Write(this.Code);
                sw.Write(this.ReserveValue);
                sw.Write(this.ReserveText);
                sw.Write(this.IsLimitFailure);
                sw.Write(this.IsPowerFailure);
                sw.Write(this.IsDeviceError);
                sw.Write(this.IsMaintenance);
                sw.Write(this.IsUnitNotReleased);
            } catch (SerializationException) {
                /* Ignore exception */
            }
        }

        /// <summary>
        /// <para>Reads the analog event value components from a serialization reader.</para>
        /// </summary>
        /// <param name="sr">Serialization reader.</param>
        public override void Deserialize(SerializationReader sr) {
            try {
                base.Deserialize(sr);
                this.Dummy = sr.ReadString();
                this.StartUserName = sr.ReadString();
                this.StopUserName = sr.ReadString();
                this.Code = sr.ReadString();
                this.ReserveValue = sr.ReadDouble();
                this.ReserveText = sr.ReadString();
                this.IsLimitFailure = sr.ReadBoolean();
                this.IsPowerFailure = sr.ReadBoolean();
                this.IsDeviceError = sr.ReadBoolean();
                this.IsMaintenance = sr.ReadBoolean();
                this.IsUnitNotReleased = sr.ReadBoolean();
            } catch (SerializationException) {
                /* Ignore exception */
            }
        }

        #endregion
    }
}
