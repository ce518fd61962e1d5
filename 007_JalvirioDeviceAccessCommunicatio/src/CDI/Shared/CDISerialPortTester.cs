/*
 * Checks whether a CDI device answers on a serial port by sending it the null-parameter frame from
 * CDIProtocolEncoder and looking for reply bytes. It opens the port when needed and afterwards
 * closes it according to the two flags.
 */
using System;
using System.IO.Ports;
using System.Threading;

namespace Jalvirio.DeviceAccess.Communication.CDI.Shared
{
    public class CDISerialPortTester
    {
        public CDISerialPortTester()
        {
        }

        public bool IsDeviceAvailable(SerialPort port, byte deviceAddress, int readTimeout, bool closePortOnFail, bool closePortOnSuccess)
        {
            if (port == null)
            {
                return false;
            }

            bool isAvailable = false;

            try
            {
                Byte[] nullParamData = CDIProtocolEncoder.GetNullParamBytes(deviceAddress);

                if (!port.IsOpen)
                {
                    port.Open();
                }

                if (!port.IsOpen)
                {
                    return isAvailable;
                }

                // Makes at most two attempts, each after clearing both buffers; any received byte
                // counts as an answer, and its content is not checked.
                for (int i = 0; i < 2; i++)
                {
                    port.DiscardInBuffer();
                    port.DiscardOutBuffer();
                    port.Write(nullParamData, 0, nullParamData.Length);
                    Thread.Sleep(readTimeout);

                    isAvailable = (port.BytesToRead > 0);

                    if (isAvailable)
                    {
                        return true;
                    }
                }

                return false;
            }
            catch (System.UnauthorizedAccessException)
            {
                // Access-denied errors reach the caller, while all others end in false.
                throw;
            }
            catch
            {
                //bury the exception
            }
            finally
            {
                // Also runs on the early returns and after buried exceptions, where isAvailable is
                // still false.
                if ((isAvailable && closePortOnSuccess) || (!isAvailable && closePortOnFail))
                {
                    port.Close();
                }
            }

            return false;
        }
    }
}
