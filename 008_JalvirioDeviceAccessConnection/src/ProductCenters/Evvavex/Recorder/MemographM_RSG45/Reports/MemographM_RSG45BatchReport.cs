/*
 * Holds one batch record for this recorder. It adds the start and stop user, four failure flags
 * and a raw status byte to the shared batch fields. Clone goes through the private copy
 * constructor, which chains up through the base copy constructors so each level copies its own
 * fields. Serialize and Deserialize both call the base first and then handle this class's fields.
 * The stream therefore carries the inherited fields before the flags and user strings, and both
 * methods must keep the same order.
 */
using Jalvirio.DeviceAccess.Connection.Shared.Reports;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM_RSG45.Reports
{
    #region MemographM_RSG45BatchReportClass

    public sealed class MemographM_RSG45BatchReport : DeviceBatchReportBase
    {
        #region Constructor

        public MemographM_RSG45BatchReport()
        {
        }

        /// <summary>
        /// Copy constructor called only by Clone. The base call copies description, name, number
        /// and id before this level assigns its own properties.
        /// </summary>
        private MemographM_RSG45BatchReport(MemographM_RSG45BatchReport orig)
            : base(orig)
        {
            StartUserId = orig.StartUserId;
            StartUserName = orig.StartUserName;
            StopUserId = orig.StopUserId;
            StopUserName = orig.StopUserName;
            IsLimitFailure = orig.IsLimitFailure;
            IsPowerFailure = orig.IsPowerFailure;
            IsDeviceError = orig.IsDeviceError;
            IsInputSignalInvalid = orig.IsInputSignalInvalid;
            Status = orig.Status;
        }

        #endregion

        #region Properties

        public string StartUserId { get; internal set; }
        public string StartUserName { get; internal set; }
        public string StopUserId { get; internal set; }
        public string StopUserName { get; internal set; }
        public bool IsLimitFailure { get; internal set; }
        public bool IsPowerFailure { get; internal set; }
        public bool IsDeviceError { get; internal set; }
        public bool IsInputSignalInvalid { get; internal set; }
        /// <summary>
        /// Raw status byte that can be set and read only inside the assembly. It is copied by Clone
        /// and printed by ToString.
        /// </summary>
        internal byte Status { get; set; }

        #endregion



        #region DataTransfer

        public override object Clone()
        {
            return new MemographM_RSG45BatchReport(this);
        }


        /// <summary>
        /// Appends this class's values to the base text, so the shared batch fields appear first in
        /// the result.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}, StartUserId: {1}, StartUserName: {2}, StopUserId: {3}, StopUserName: {4}" +
                ", IsLimitFailure: {5}, IsPowerFailure: {6}, IsDeviceError: {7}, IsInputSignalInvalid: {8}, Status: {9}",
                base.ToString(), StartUserId, StartUserName, StopUserId, StopUserName,
                IsLimitFailure, IsPowerFailure, IsDeviceError, IsInputSignalInvalid, Status);
        }

        public override void Serialize(SerializationWriter sw)
        {
            // A SerializationException thrown by the base or by any write is caught and dropped.
            // The caller sees no error, and the fields after the failing write are not written.
            try
            {
                base.Serialize(sw);

                // The four flags are written before the four strings. Deserialize reads them in
                // exactly this order, so reordering either side shifts every later value.
                sw.Write(IsLimitFailure);
                sw.Write(IsPowerFailure);
                sw.Write(IsDeviceError);
                sw.Write(IsInputSignalInvalid);
                sw.Write(StartUserId);
                sw.Write(StartUserName);
                sw.Write(StopUserId);
                sw.Write(StopUserName);
            }
            catch (System.Runtime.Serialization.SerializationException)
            {
            }
        }

        public override void Deserialize(SerializationReader sr)
        {
            // Reading mirrors Serialize: base fields, then flags, then user strings. If a read
            // throws, the exception is dropped and the remaining properties keep their previous
            // values.
            try
            {
                base.Deserialize(sr);

                IsLimitFailure = sr.ReadBoolean();
                IsPowerFailure = sr.ReadBoolean();
                IsDeviceError = sr.ReadBoolean();
                IsInputSignalInvalid = sr.ReadBoolean();
                StartUserId = sr.ReadString();
                StartUserName = sr.ReadString();
                StopUserId = sr.ReadString();
                StopUserName = sr.ReadString();
            }
            catch (System.Runtime.Serialization.SerializationException)
            {
            }
        }

        #endregion
    }

    #endregion
}
