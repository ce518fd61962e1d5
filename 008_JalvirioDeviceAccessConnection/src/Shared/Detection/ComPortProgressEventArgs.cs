using System;
using System.IO.Ports;

namespace Jalvirio.DeviceAccess.Connection.Shared.Detection
{
    /// <summary>
    /// Triggered by the <see cref="CommunicationPortDetector"/> if a serial port is already in use.
    /// </summary>
    public class ComPortProgressEventArgs : EventArgs
    {
        /// <summary>
        /// Creates a new instance of <see cref="ComPortProgressEventArgs"/> triggered by the <see cref="CommunicationPortDetector"/> if a serial port is already in use.
        /// </summary>
        /// <param name="port">The serial port being used currently used.</param>
        /// <param name="comPortInUse">Boolean indicating whether this serial port is in use or not.</param>
        public ComPortProgressEventArgs(SerialPort port, bool comPortInUse)
        {
            this.IsComPortInUse = comPortInUse;
            this.CurrentPort = port.PortName;
            this.CurrentBaudRate = port.BaudRate.ToString();
            this.CurrentParity = port.Parity.ToString();
            this.CurrentStopbits = port.StopBits.ToString();
            this.CurrentDataBits = port.DataBits.ToString();
        }

        /// <summary>
        /// Returns a boolean indicating whether this serial port is currently in use or not.
        /// </summary>
        public bool IsComPortInUse { get; private set; }
        /// <summary>
        /// Returns the serial port's name currently detecting (e.g. "COM1" etc).
        /// </summary>
        public string CurrentPort { get; private set; }
        /// <summary>
        /// Returns the serial port's baud rate currently detecting (e.g. "9600" etc).
        /// </summary>
        public string CurrentBaudRate { get; private set; }
        /// <summary>
        /// Returns the serial port's parity currently detecting (e.g. "None" etc).
        /// </summary>
        public string CurrentParity { get; private set; }
        /// <summary>
        /// Returns the serial port's stop bit currently detecting (e.g. "1" etc).
        /// </summary>
        public string CurrentStopbits { get; private set; }
        /// <summary>
        /// Returns the serial port's data bits currently detecting (e.g. "8" etc).
        /// </summary>
        public string CurrentDataBits { get; private set; }

        public override string ToString()
        {
            return string.Format("IsComPortInUse: {0}, CurrentPort: {1}, CurrentBaudRate: {2}, CurrentParity: {3}, CurrentStopbits: {4}, CurrentDataBits: {5}",
						IsComPortInUse, CurrentPort, CurrentBaudRate, CurrentParity, CurrentStopbits, CurrentDataBits);
        }
    }
}
