/*
 * Batch report for this recorder model that adds user names, a code, a reserve value and text, and
 * five status flags to DeviceBatchReportBase. The public properties have internal setters, so only
 * code in this assembly can fill them. Clone uses the private copy constructor, which copies the
 * base state and then every public property. Serialize and Deserialize append the same eleven
 * values after the base layout in one fixed order.
 */
using System.Runtime.Serialization;
using Jalvirio.DeviceAccess.Connection.Shared.Reports;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA.Reports
{
    public sealed class EcographABatchReport : DeviceBatchReportBase
    {
        #region Construction
        public EcographABatchReport()
        {
        }

        /// <summary>
        /// base(orig) runs first, so the inherited fields are set before these. The properties are
        /// strings or value types, so plain assignment leaves the clone independent of the
        /// original.
        /// </summary>
        private EcographABatchReport(EcographABatchReport orig)
            : base(orig)
        {
            Dummy = orig.Dummy;
            StartUserName = orig.StartUserName;
            StopUserName = orig.StopUserName;
            Code = orig.Code;
            ReserveText = orig.ReserveText;
            ReserveValue = orig.ReserveValue;

            IsDeviceError = orig.IsDeviceError;
            IsLimitFailure = orig.IsLimitFailure;
            IsPowerFailure = orig.IsPowerFailure;
            IsMaintenance = orig.IsMaintenance;
            IsUnitNotReleased = orig.IsUnitNotReleased;
        }
        #endregion

        #region IDM Methods
        /// <summary>
        /// Default is <see langword="null" />!
        /// </summary>
        public string Dummy { get; internal set; }
        /// <summary>
        /// Default is <see langword="null" />!
        /// </summary>
        public string StartUserName { get; internal set; }
        /// <summary>
        /// Default is <see langword="null" />!
        /// </summary>
        public string StopUserName { get; internal set; }
        /// <summary>
        /// Default is <see langword="null" />!
        /// </summary>
        public string Code { get; internal set; }

        /// <summary>
        /// Default is 0!
        /// </summary>
        public double ReserveValue { get; internal set; }
        /// <summary>
        /// Default is <see langword="null" />!
        /// </summary>
        public string ReserveText { get; internal set; }
        
        /// <summary>
        /// Default is <see langword="false" />!
        /// </summary>
        public bool IsLimitFailure { get; internal set; }
        /// <summary>
        /// Default is <see langword="false" />!
        /// </summary>
        public bool IsPowerFailure { get; internal set; }
        /// <summary>
        /// Default is <see langword="false" />!
        /// </summary>
        public bool IsDeviceError { get; internal set; }
        /// <summary>
        /// Default is <see langword="false" />!
        /// </summary>
        public bool IsMaintenance { get; internal set; }
        /// <summary>
        /// Default is <see langword="false" />!
        /// </summary>
        public bool IsUnitNotReleased { get; internal set; }
        #endregion

        #region IOM Methods
        internal byte Status { get; set; }
        #endregion

        #region ICloneable Methods
        public override object Clone()
        {
            return new EcographABatchReport(this);
        }
        #endregion

        #region ISerializable Methods
        public override void Serialize(SerializationWriter sw)
        {
            try
            {
                // The base writes its fields first, and the eleven values below follow, so the
                // stream is the base layout plus this block.
                base.Serialize(sw);
                sw.Write(Dummy);
                sw.Write(StartUserName);
                sw.Write(StopUserName);
                sw.Write(Code);
                // ReserveValue is written before ReserveText, which is the reverse of the copy
                // constructor's order. It is this serialized order, not the declaration order,
                // that Deserialize has to match.
                sw.Write(ReserveValue);
                sw.Write(ReserveText);
                // The flags are written in the order LimitFailure, PowerFailure, DeviceError,
                // Maintenance, UnitNotReleased. The copy constructor lists them differently, which
                // does not matter there, but here the readers depend on this exact sequence.
                sw.Write(IsLimitFailure);
                sw.Write(IsPowerFailure);
                sw.Write(IsDeviceError);
                sw.Write(IsMaintenance);
                sw.Write(IsUnitNotReleased);
            }
            catch (SerializationException ex)
            {
            }
        }

        public override void Deserialize(SerializationReader sr)
        {
            try
            {
                // The reads mirror Serialize one for one. After the base data, four strings come
                // first, then a double, a string and five booleans. To add a field, insert it at
                // the same spot in both methods, or every later value is read from the wrong
                // place.
                base.Deserialize(sr);
                Dummy = sr.ReadString();
                StartUserName = sr.ReadString();
                StopUserName = sr.ReadString();
                Code = sr.ReadString();
                ReserveValue = sr.ReadDouble();
                ReserveText = sr.ReadString();
                IsLimitFailure = sr.ReadBoolean();
                IsPowerFailure = sr.ReadBoolean();
                IsDeviceError = sr.ReadBoolean();
                IsMaintenance = sr.ReadBoolean();
                IsUnitNotReleased = sr.ReadBoolean();
            }
            catch (SerializationException ex)
            {
            }
        }
        #endregion
    }
}
