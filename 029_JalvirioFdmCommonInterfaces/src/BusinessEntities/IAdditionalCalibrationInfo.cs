/*
 * Describes calibration details that a device event can carry. The type groups device identity
 * strings, settings, float calibration and limit values, an assessment and history fields such as
 * the calibration id and certificate number. It is equatable, supports binary data access and, as
 * a business entity, has a database id.
 */
using System;

namespace Jalvirio.Fdm.Common.Interfaces.BusinessEntities {
    public interface IAdditionalCalibrationInfo : IEquatable<IAdditionalCalibrationInfo>, IBinaryDataAccess, IBusinessEntity
    {
        string DeviceTag { get; }

        string SerialNumber { get; }

        string DeviceName { get; }

        string OrderCode { get; }

        // Settings
        CalibrationInfoUnitKeys TemperatureUnit { get; set; }
        
        /// <summary>
        /// Decimal and OperationHour are read-only, while TemperatureUnit and all the calibration
        /// and limit floats can be set.
        /// </summary>
        byte Decimal { get; }

        uint OperationHour { get; }

        // calibration data
        float ReferenceTemperatur { get; set; }
        
        float MeasuredTemperatur { get; set; }
        
        float Deviation { get; set; }
        
        float Uncertainty { get; set; }

        float Adjustment { get; set; }

        // limits data
        float LowerAllowedDeviationLimit { get; set; }
        
        /// <summary>
        /// The deviation limits and the warning values are two independent settable pairs; nothing
        /// here requires lower to be below upper.
        /// </summary>
        float UpperAllowedDeviationLimit { get; set; }
        
        float LowerWarningValue { get; set; }
        
        float UpperWarningValue { get; set; }

        // calibration settings
        CalibrationInfoAssessmentKeys Assessment { get; }

        // calibration history
        uint CalibrationId { get; }

        CalibrationInfoValueStatus Status { get; }

        string CertificateNumber { get; }

        string ExtendedOrderCode { get; }

        string EhOrderNumber { get; }

        string CustomerOrderNumber { get; }

        string BuildInCeramicReference { get; }
    }
}
