using System;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization;

namespace Jalvirio.Fdm.Plugin.Visualization.Wizard
{
    /// <summary>
    /// Carries the self-calibration event whose certificate the user wants to save.
    /// </summary>
    public class SelfCalibrationEventArgs : EventArgs
    {
        public SelfCalibrationEventArgs(EventBinding2 calibrationEvent)
        {
            CalibrationEvent = calibrationEvent;
        }

        public EventBinding2 CalibrationEvent { get; private set; }
    }
}
