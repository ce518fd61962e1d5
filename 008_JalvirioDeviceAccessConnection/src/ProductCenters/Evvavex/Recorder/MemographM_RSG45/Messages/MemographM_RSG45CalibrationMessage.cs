/*
 * Carries one calibration result from a recorder as a text message: device identity, reference and
 * measured temperatures, deviation, limits, assessment, status and order data. The public
 * constructor starts the message in a known empty state. The private copy constructor, reached
 * only through Clone, chains to the base copy and then copies the calibration fields. Serialize
 * writes the base message first and then each field in a fixed order, with enums narrowed to a
 * byte. Deserialize reads in exactly that order, so a new field must go in at the same position in
 * both methods.
 */
using System;
using Jalvirio.DeviceAccess.Connection.Shared.Messages;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Messages;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM_RSG45.Messages
{
    #region MemographM_RSG45CalibrationMessageClass

    public sealed class MemographM_RSG45CalibrationMessage : RecorderTextMessage
    {
        #region Constructor

        /// <summary>
        /// Most strings start empty and the numbers and enums start at zero or None, so ToString
        /// can run on a message that has not been filled yet.
        /// </summary>
        public MemographM_RSG45CalibrationMessage()
        {
            OrderCode = string.Empty;
            TemperatureUnit = CalibrationUnitKeys.None;
            DeviceName = string.Empty;
            Decimal = 0;
            OperationHour = 0;
            ReferenceTemperatur = 0f;
            MeasuredTemperatur = 0f;
            Deviation = 0f;
            Uncertainty = 0f;
            Adjustment = 0f;
            LowerAllowedDeviationLimit = 0f;
            UpperAllowedDeviationLimit = 0f;
            LowerWarningValue = 0f;
            UpperWarningValue = 0f;
            Assessment = CalibrationAssessmentKeys.None;
            CalibrationId = 0;
            Status = CalibrationValueStatus.None;
            ExtendedOrderCode = string.Empty;
            EHOrderNumber = string.Empty;
            CustomerOrderNumber = string.Empty;
            BuildInCeramicReference = string.Empty;
        }

        /// <summary>
        /// Private, so copies are made only through Clone. base(orig) copies the inherited message
        /// fields first; this constructor then copies the calibration fields. Strings are
        /// immutable, so sharing the reference is enough.
        /// </summary>
        private MemographM_RSG45CalibrationMessage(MemographM_RSG45CalibrationMessage orig)
            : base(orig)
        {
            OrderCode = orig.OrderCode;
            TemperatureUnit = orig.TemperatureUnit;
            DeviceName = orig.DeviceName;
            Decimal = orig.Decimal;
            OperationHour = orig.OperationHour;
            ReferenceTemperatur = orig.ReferenceTemperatur;
            MeasuredTemperatur = orig.MeasuredTemperatur;
            Deviation = orig.Deviation;
            Uncertainty = orig.Uncertainty;
            Adjustment = orig.Adjustment;
            LowerAllowedDeviationLimit = orig.LowerAllowedDeviationLimit;
            UpperAllowedDeviationLimit = orig.UpperAllowedDeviationLimit;
            LowerWarningValue = orig.LowerWarningValue;
            UpperWarningValue = orig.UpperWarningValue;
            Assessment = orig.Assessment;
            CalibrationId = orig.CalibrationId;
            Status = orig.Status;
            ExtendedOrderCode = orig.ExtendedOrderCode;
            EHOrderNumber = orig.EHOrderNumber;
            CustomerOrderNumber = orig.CustomerOrderNumber;
            BuildInCeramicReference = orig.BuildInCeramicReference;
        }

        #endregion

        #region Properties

        public string DeviceTag { get; set; }
        public string SerialNumber { get; set; }
        public string DeviceName { get; set; }
        public string OrderCode { get; set; }
        public CalibrationUnitKeys TemperatureUnit { get; set; }
        public byte Decimal { get; set; }
        public uint OperationHour { get; set; }
        public float ReferenceTemperatur { get; set; }
        public float MeasuredTemperatur { get; set; }
        public float Deviation { get; set; }
        public float Uncertainty { get; set; }
        public float Adjustment { get; set; }
        public float LowerAllowedDeviationLimit { get; set; }
        public float UpperAllowedDeviationLimit { get; set; }
        public float LowerWarningValue { get; set; }
        public float UpperWarningValue { get; set; }
        public CalibrationAssessmentKeys Assessment { get; set; }
        public uint CalibrationId { get; set; }
        public CalibrationValueStatus Status { get; set; }
        /// <summary>
        /// Computed on every read; it is not stored, copied or serialized, so it always follows the
        /// current SerialNumber, Status and CalibrationId.
        /// </summary>
        public string CertificateNumber
        {
            get
            {
                // A null or empty serial number gives an empty certificate number, whatever the
                // Status and CalibrationId are.
                if (string.IsNullOrEmpty(SerialNumber))
                {
                    return string.Empty;
                }
                // Status is cast to uint, so its numeric value appears, not its name. Example:
                // SerialNumber "SN1", a Status with value 3 and CalibrationId 42 give "SN1-3-42".
                return string.Format("{0}-{1}-{2}", SerialNumber, (uint)Status, CalibrationId);
            }
        }
        public string ExtendedOrderCode { get; set; }
        public string EHOrderNumber { get; set; }
        public string CustomerOrderNumber { get; set; }
        public string BuildInCeramicReference { get; set; }

        #endregion

        #region DataTransfer

        /// <summary>
        /// The 25 placeholders follow the argument order exactly, with the base text at {0}. A new
        /// property needs both a placeholder and an argument at the matching index.
        /// CertificateNumber is evaluated at the moment of the call.
        /// </summary>
        public override string ToString()
        {
            return string.Format(
                "{0}, DeviceTag: {1}, SerialNumber: {2}, DeviceName: {3}, OrderCode: {4}, TemperatureUnit: {5}, Decimal: {6}" +
                ", OperationHour: {7}, ReferenceTemperatur: {8}, MeasuredTemperatur: {9}, Deviation: {10}, Uncertainty: {11}" +
                ", Adjustment: {12}, LowerAllowedDeviationLimit: {13}, UpperAllowedDeviationLimit: {14}, LowerWarningValue: {15}" +
                ", UpperWarningValue: {16}, Assessment: {17}, CalibrationId: {18}, Status: {19}, CertificateNumber: {20}, ExtendedOrderCode: {21}" +
                ", EHOrderNumber: {22}, CustomerOrderNumber: {23}, BuildInCeramicReference: {24}",
                base.ToString(),
                DeviceTag, SerialNumber, DeviceName, OrderCode, TemperatureUnit, Decimal,
                OperationHour, ReferenceTemperatur, MeasuredTemperatur, Deviation, Uncertainty,
                Adjustment, LowerAllowedDeviationLimit, UpperAllowedDeviationLimit, LowerWarningValue,
                UpperWarningValue, Assessment, CalibrationId, Status, CertificateNumber, ExtendedOrderCode,
                EHOrderNumber, CustomerOrderNumber, BuildInCeramicReference);
        }

        /// <summary>
        /// Returns object, so callers must cast the result back to
        /// MemographM_RSG45CalibrationMessage.
        /// </summary>
        public override object Clone()
        {
            return new MemographM_RSG45CalibrationMessage(this);
        }

        /// <summary>
        /// The base part is written first so that Deserialize can consume the inherited fields
        /// before these ones. Each enum is written as a single byte, so its underlying value must
        /// fit in 0–255.
        /// </summary>
        public override void Serialize(SerializationWriter sw)
        {
            // A SerializationException from the base or from any write is caught here and not
            // rethrown, so the caller gets no signal and the writer holds only the fields written
            // before the failure.
            try
            {
                base.Serialize(sw);

                sw.Write(OrderCode);
                sw.Write((byte)TemperatureUnit);
                sw.Write(DeviceName);
                sw.Write(Decimal);
                sw.Write(OperationHour);
                sw.Write(ReferenceTemperatur);
                sw.Write(MeasuredTemperatur);
                sw.Write(Deviation);
                sw.Write(Uncertainty);
                sw.Write(Adjustment);
                sw.Write(LowerAllowedDeviationLimit);
                sw.Write(UpperAllowedDeviationLimit);
                sw.Write(LowerWarningValue);
                sw.Write(UpperWarningValue);
                sw.Write((byte)Assessment);
                sw.Write(CalibrationId);
                sw.Write((byte)Status);
                sw.Write(ExtendedOrderCode);
                sw.Write(EHOrderNumber);
                sw.Write(CustomerOrderNumber);
                sw.Write(BuildInCeramicReference);
                // DeviceTag and SerialNumber are written after all the other fields, and
                // Deserialize reads them last to match.
                sw.Write(DeviceTag);
                sw.Write(SerialNumber);
            }
            catch (System.Runtime.Serialization.SerializationException)
            {
            }
        }

        /// <summary>
        /// Must mirror Serialize field for field. A mismatch in order or width shifts every later
        /// field.
        /// </summary>
        public override void Deserialize(SerializationReader sr)
        {
            try
            {
                base.Deserialize(sr);

                OrderCode = sr.ReadString();
                // The byte is cast straight to the enum with no range check, so an unknown byte
                // gives an enum value that has no named member.
                TemperatureUnit = (CalibrationUnitKeys)sr.ReadByte();
                DeviceName = sr.ReadString();
                Decimal = sr.ReadByte();
                OperationHour = sr.ReadUInt32();
                ReferenceTemperatur = sr.ReadSingle();
                MeasuredTemperatur = sr.ReadSingle();
                Deviation = sr.ReadSingle();
                Uncertainty = sr.ReadSingle();
                Adjustment = sr.ReadSingle();
                LowerAllowedDeviationLimit = sr.ReadSingle();
                UpperAllowedDeviationLimit = sr.ReadSingle();
                LowerWarningValue = sr.ReadSingle();
                UpperWarningValue = sr.ReadSingle();
                Assessment = (CalibrationAssessmentKeys)sr.ReadByte();
                CalibrationId = sr.ReadUInt32();
                Status = (CalibrationValueStatus)sr.ReadByte();
                ExtendedOrderCode = sr.ReadString();
                EHOrderNumber = sr.ReadString();
                CustomerOrderNumber = sr.ReadString();
                BuildInCeramicReference = sr.ReadString();
                DeviceTag = sr.ReadString();
                // If a SerializationException cuts reading short, this and the other unread
                // properties keep the values they had before the call.
                SerialNumber = sr.ReadString();
            }
            catch (System.Runtime.Serialization.SerializationException)
            {
            }
        }

        #endregion
    }

    #endregion
}
