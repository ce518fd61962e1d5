using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration;

using System;

using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Configuration;
using Jalvirio.DeviceAccess.Connection.Shared.Configuration;
using Jalvirio.DeviceAccess.Connection.Shared.EventArguments;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration
{
    /// <summary>
    /// Holds the device communication parameter.
    /// </summary>
    public class DeviceCommunication
    {
       /// <summary>
       /// Gets the read out id.
       /// </summary>
       public Int32 ReadOutId { get; internal set; }

       /// <summary>
       /// Gets the connection.
       /// </summary>
       public ConnectionKeys Connection { get; internal set; }

       /// <summary>
       /// Gets the unit address.
       /// </summary>
       public String UnitAddress { get; internal set; }

       /// <summary>
       /// Gets the serial code.
       /// </summary>
       public String SerialCode { get; internal set; }

       /// <summary>
       /// Gets a value indicating whether com auto detect.
       /// </summary>
       public Boolean ComAutoDetect { get; internal set; }

       /// <summary>
       /// Gets the com port.
       /// </summary>
       public ComPortKeys ComPort { get; internal set; }

       /// <summary>
       /// Gets the com baud rate.
       /// </summary>
       public ComBaudRateKeys ComBaudRate { get; internal set; }

       /// <summary>
       /// Gets the com parity.
       /// </summary>
       public ComParityKeys ComParity { get; internal set; }

       /// <summary>
       /// Gets the com data bits.
       /// </summary>
       public ComDataBitKeys ComDataBits { get; internal set; }

       /// <summary>
       /// Gets the com stop bits.
       /// </summary>
       public ComStopBitKeys ComStopBits { get; internal set; }
       
       /// <summary>
       /// Gets the dial tone.
       /// </summary>
       public DialTone DialTone { get; internal set; }

       /// <summary>
       /// Gets a value indicating whether wait.
       /// </summary>
       public Boolean Wait { get; internal set; }

       /// <summary>
       /// Gets a value indicating whether Wait4Line.
       /// </summary>
       public Boolean Wait4Line { get; internal set; }

       /// <summary>
       /// Gets the line strg.
       /// </summary>
       public String LineStrg { get; internal set; }

       /// <summary>
       /// Gets the tel nr.
       /// </summary>
       public String TelNr { get; internal set; }

       /// <summary>
       /// Gets the wait 4 connect.
       /// </summary>
       public Int32 Wait4Connect { get; internal set; }

       /// <summary>
       /// Gets the TCPIPAdr.
       /// </summary>
       public String TCPIPAdr { get; internal set; }

       /// <summary>
       /// Gets the TCPIPMask.
       /// </summary>
       public String TCPIPMask { get; internal set; }

       /// <summary>
       /// Gets the TCPIPPort.
       /// </summary>
       public Int32 TCPIPPort { get; internal set; }
    }
}
