/*
 * Immutable record of one self-calibration event: its timestamp, extra calibration details and the
 * database id of its configuration.
 */
using System;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;

namespace Jalvirio.Fdm.Common.Interfaces.PrintService
{
    public class SelfCalibrationEvent
    {
        public SelfCalibrationEvent(DateTime timestamp, IAdditionalCalibrationInfo calibrationInfo,
            long configurationDatabaseId)
        {
            // A null calibrationInfo throws ArgumentNullException before any property is set, so
            // CalibrationInfo is never null on a constructed event.
            if (calibrationInfo == null)
            {
                throw new ArgumentNullException("calibrationInfo");
            }
            Timestamp = timestamp;
            CalibrationInfo = calibrationInfo;
            ConfigurationDatabaseId = configurationDatabaseId;
        }

        public DateTime Timestamp { get; private set; }
        public IAdditionalCalibrationInfo CalibrationInfo { get; private set; }
        public long ConfigurationDatabaseId { get; private set; }
    }
}
