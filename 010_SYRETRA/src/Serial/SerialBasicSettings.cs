/*
 * Holds a copy of a serial port's line settings, either set by hand through the properties or
 * copied from a System.IO.Ports.SerialPort by the second constructor, and prints them as one
 * readable line. Baud rate and data bits are stored as the nested enums, whose values equal the
 * raw numbers.
 */
using System;
using System.IO.Ports;

namespace Jalvirio.DeviceAccess.Transport.Serial
{
    public class SerialBasicSettings
    {
        /// <summary>
        /// Leaves every property at its type default, so PortName is null and the rest are zero.
        /// </summary>
        public SerialBasicSettings() 
        { 
        }

        public SerialBasicSettings(SerialPort port)
        {
            if (port == null)
            {
                throw new ArgumentException("Cannot initialize the SerialBasicSettings with null!");
            }

            // The casts do not check membership, so a rate such as 250000 is kept as an unnamed
            // enum value.
            BaudRate = (BaudRateKeys)port.BaudRate;
            DataBits = (DataBitKeys)port.DataBits;
            Parity = port.Parity;
            PortName = port.PortName;
            StopBits = port.StopBits;
            ReadTimeout = port.ReadTimeout;
            WriteTimeout = port.WriteTimeout;
        }
        public string PortName { get; set; }
        public BaudRateKeys BaudRate { get; set; }
        public DataBitKeys DataBits { get; set; }
        public Parity Parity { get; set; }
        public StopBits StopBits { get; set; }
        public int ReadTimeout { get; set; }
        public int WriteTimeout { get; set; }

        public override string ToString()
        {
            // Enums print by name, for example BR9600, or as a bare number when unnamed.
            return string.Format("PortName: {0}, BaudRate: {1}, DataBits: {2}, Parity: {3}, StopBits: {4}, ReadTimeout: {5}, WriteTimeout: {6}",
                                 PortName, BaudRate, DataBits, Parity, StopBits, ReadTimeout, WriteTimeout);
        }

        public enum BaudRateKeys : int
        {
            BR110 = 110,
            BR300 = 300,
            BR600 = 600,
            BR1200 = 1200,
            BR2400 = 2400,
            BR4800 = 4800,
            BR9600 = 9600,
            BR14400 = 14400,
            BR19200 = 19200,
            BR28800 = 28800,
            BR38400 = 38400,
            BR56000 = 56000,
            BR57600 = 57600,
            BR115200 = 115200,
            BR128000 = 128000,
            BR256000 = 256000
        }

        public enum DataBitKeys : byte
        {
            DB5 = 5,
            DB6 = 6,
            DB7 = 7,
            DB8 = 8
        }
    }
}
