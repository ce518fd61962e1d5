using System.IO.Ports;
using System.Text;
using Jalvirio.DeviceAccess.Transport;
using System.Threading;
using System;
using Jalvirio.Shared.Logging;
namespace Jalvirio.DeviceAccess.Communication.PCW.Shared
{
    /// <summary>
    /// Tester for PCW Devices via serial port
    /// </summary>
    public class PCWSerialPortTester
    {
        #region Constructor
        /// <summary>
        /// Creates a new instance of this class
        /// </summary>
        public PCWSerialPortTester()
        {
        } 
        #endregion Constructor

        #region Methods
        /// <summary>
        /// Returns the state of a serial port. The port is tested.
        /// PCW and BCW communication protocol will be used.
        /// The deviceAddress must be known on analyser side.
        /// The port will be tested by sending and receiving protocol with some DA service.
        /// Different port names possible:
        /// "COM1","\\?\COM1","\\.\COM1","\\?\MODEMCONNECTIONS#MODEM#0"
        /// </summary>
        /// <param name="port">Name of the port like "COMx"</param>
        /// <param name="deviceAddress">Address of the given device</param>
        /// <param name="readTimeout">Timeout to wait between sending of request and receiving of response</param>
        /// <param name="closePortOnFail">true: Port will be closed if device is not available</param>
        /// <param name="closePortOnSuccess">true: Port will be closed if device is available</param>
        /// <returns>True if testing protocol received with expected result. Otherwise, false.</returns>
        public bool IsDeviceAvailable(SerialPort port, byte deviceAddress, int readTimeout, bool closePortOnFail, bool closePortOnSuccess)
        {
            if (port == null)
            {
                return false;
            }

            bool retVal = false;

            try
            {
                // A message to test the device with
                byte[] message = Encoding.Default.GetBytes("V7049");
                
                // Adapter for protocol and wrap the given
                PCWProtocolAdapter.Instance.Address = deviceAddress;
                byte[] deviceRequest = PCWProtocolAdapter.Instance.Wrap(message, 0, message.Length);
                // Open port if currently closed
                if (!port.IsOpen)
                {
                    port.Open();
                }

                if (!port.IsOpen)
                {
                    return retVal = false;
                }


                for (int retryCount = 0; retryCount < 2; retryCount++)
                {
                    // Clear in and out buffer
                    port.DiscardInBuffer();
                    port.DiscardOutBuffer();

                    // Send testing command
                    port.Write(deviceRequest, 0, deviceRequest.Length);

                    // Wait given time...
                    Thread.Sleep(readTimeout);

                    // and check the answer
                    retVal = port.BytesToRead > 0;

                    if (retVal)
                    {
                        return true;
                    }
                }
                return false;
            }
            // Should not be catched
            catch (UnauthorizedAccessException)
            {
                throw;
            }
            catch (Exception)
            {
            }
            finally
            {
                if (retVal && closePortOnSuccess || !retVal && closePortOnFail)
                {
                    port.Close();
                }
            }

            return false;
        }
        #endregion Methodss
    }
}
