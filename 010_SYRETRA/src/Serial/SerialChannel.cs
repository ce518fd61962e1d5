/*
 * Carries request/response exchanges over a serial port on top of TransportChannelBase. Connect
 * opens the port, hooks its data and error events, and probes whether the line echoes what is
 * sent. SendReceive keeps a copy of the request when echo is on, writes it through Send, then
 * blocks on receiveDoneEvent. The data handler sets that event once the gathered bytes, with the
 * echo stripped, pass IsReceiveBufferValid. portBuffer is shared between the port's event thread
 * and the caller and guarded by locking on it; Disconnect and Dispose unhook the handlers and
 * close the port.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using Jalvirio.DeviceAccess.Common;
using Jalvirio.Shared.Logging;

namespace Jalvirio.DeviceAccess.Transport.Serial
{
	public class SerialChannel : TransportChannelBase
	{
		/// <summary>
		/// Probe text sent by IsEchoAvailable; the line counts as echoing only if exactly these
		/// bytes come back.
		/// </summary>
		private const string EchoRS485 = "RS485";
		/// <summary>
		/// Copy of the outgoing request kept while echo is on, so RemoveReceivedEcho can strip it
		/// from the front of the reply; set to null once stripped and at the end of each
		/// SendReceive.
		/// </summary>
		private byte[] sendDataBuffer;
		/// <summary>
		/// Bytes gathered by the DataReceived handler over several events until a full reply is
		/// seen; also the lock object shared by that handler and the finally block of SendReceive.
		/// </summary>
		private readonly List<byte> portBuffer = new List<byte>();
		/// <summary>
		/// Built anew on each Connect from the current property values.
		/// </summary>
		private SerialPort serialPort;
		private bool isDisposed;

		[System.Runtime.InteropServices.DllImport("kernel32.dll", SetLastError = true)]
		private static extern int GetLastError();

		/// <summary>
		/// Only copies settings and opens nothing. Because the port is built in Connect, later
		/// changes to these properties take effect on the next Connect after a Disconnect.
		/// </summary>
		public SerialChannel(SerialBasicSettings serialBasicSettings)
		{
			if (serialBasicSettings == null)
			{
				throw new ArgumentException("SerialChannel initialize argument is null!");
			}

			PortName = serialBasicSettings.PortName;
			BaudRate = serialBasicSettings.BaudRate;
			DataBits = serialBasicSettings.DataBits;
			Parity = serialBasicSettings.Parity;
			StopBits = serialBasicSettings.StopBits;

			ReceiveTimeOut = serialBasicSettings.ReadTimeout;
			SendTimeOut = serialBasicSettings.WriteTimeout;

			IsEcho = false;
		}

		/// <summary>
		/// Passes false so Dispose drops transport errors instead of throwing on the finalizer
		/// thread.
		/// </summary>
		~SerialChannel()
		{
			Dispose(false);
		}

		public string PortName { get; set; }
		public SerialBasicSettings.BaudRateKeys BaudRate { get; set; }
		public SerialBasicSettings.DataBitKeys DataBits { get; set; }
		public Parity Parity { get; set; }
		public StopBits StopBits { get; set; }

		public bool IsEcho { get; private set; }

		private void RemoveReceivedEcho(List<byte> buffer)
		{		
			if (!IsEcho || this.sendDataBuffer == null || buffer == null) return;
			// If fewer bytes than were sent have arrived, nothing is removed yet; the next
			// DataReceived event calls again with the grown buffer.
			if (buffer.Count < this.sendDataBuffer.Length) return;

			try
			{
				var startPos = -1;
				var endPos = -1;
				// Compares position by position from index 0, and any mismatch resets startPos so
				// nothing is removed: the echo must be an exact prefix. Example: sent 01 02 03,
				// buffer 01 02 03 AA BB gives startPos 0 and endPos 2, removes three bytes and
				// leaves AA BB.
				for (var i = 0; i < sendDataBuffer.Length; i++)
				{
					if (buffer[i] == sendDataBuffer[i])
					{
						if (startPos < 0)
						{
							startPos = i;
						}
						endPos = i;
					}
					else
					{
						startPos = -1;
						break;
					}
				}

				if (startPos >= 0 && endPos > 0)
				{
					buffer.RemoveRange(startPos, endPos - startPos + 1);
					// Clearing the copy makes later events in the same exchange leave reply bytes
					// alone, even if they match the request.
					this.sendDataBuffer = null;
				}
			}
			catch (Exception)
			{
				// Ignore
			}
			
		}

		private void serialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
		{
			try
			{
				lock (portBuffer)
				{
					var port = (SerialPort)sender;
					var len1 = port.BytesToRead;

					if(len1 <= 0) return;

					// Reset so a waiting SendReceive is not released by a partial reply; the event
					// is set again only when the buffer passes IsReceiveBufferValid.
					receiveDoneEvent.Reset();

					var len = port.BytesToRead;
					while (port.BytesToRead > 0)
					{
						portBuffer.Add((byte)port.ReadByte());
					}

					RemoveReceivedEcho(portBuffer);

					// An incomplete reply stays in portBuffer with the event reset, so the next
					// chunk is appended and the whole buffer is checked again.
					if (!IsReceiveBufferValid(portBuffer)) return;

					receiveDoneEvent.Set();
				}
			}
			catch (Exception ex)
			{
				// Setting the event on failure wakes the waiting SendReceive at once instead of
				// leaving it to time out; it then returns whatever bytes were gathered.
				receiveDoneEvent.Set();
				LastError = ex.Message;
				Logger.Error("SerialChannel.SerialPort_DataReceived", DeviceAccessCodes.SerialChannelSerialDataReceived, ex);
			}
		}

		private void serialPort_ErrorReceived(object sender, SerialErrorReceivedEventArgs e)
		{
			// Each line error is recorded in LastErrorId and LastError and logged, mapping Frame
			// to 4, Overrun 5, RXOver 6, RXParity 7, TXFull 8 and anything else 9; a pending
			// exchange is not interrupted.
			switch (e.EventType)
			{
				case SerialError.Frame:
					LastErrorId = 4;
					Logger.Error(LastError = "Serial 'Framing error' Error Received");
					break;
				case SerialError.Overrun:
					LastErrorId = 5;
					Logger.Error(LastError = "Serial 'Character buffer overrun' Error Received");
					break;
				case SerialError.RXOver:
					LastErrorId = 6;
					Logger.Error(LastError = "Serial 'Input buffer overflow' Error Received");
					break;
				case SerialError.RXParity:
					LastErrorId = 7;
					Logger.Error(LastError = "Serial 'Parity error' Error Received");
					break;
				case SerialError.TXFull:
					LastErrorId = 8;
					Logger.Error(LastError = "Serial 'Output buffer full' Error Received");
					break;
				default:
					LastErrorId = 9;
					Logger.Error(LastError = "Unknown SerialPort Error Received");
					break;
			}
		}

		private bool IsEchoAvailable()
		{
			// Cuts the wait to 200 ms for the probe. IsEcho is still false during this call, so no
			// stripping runs and the raw reply is compared with the probe text; the finally block
			// restores the caller's timeout even if SendReceive throws.
			var originalReceiveTimeout = this.ReceiveTimeOut;
			this.ReceiveTimeOut = 200;

			try
			{
				var sendBytes = System.Text.Encoding.ASCII.GetBytes(EchoRS485);
				var recBytes = new byte[0];
				this.SendReceive(sendBytes, ref recBytes);

				var strReceived = System.Text.Encoding.ASCII.GetString(recBytes);

				return strReceived.Equals(EchoRS485);
			}
			finally
			{
				this.ReceiveTimeOut = originalReceiveTimeout;
			}			
		}

		/// <summary>
		/// 连接
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public override bool Connect()
		{
			try
			{
				// An open port is reused as is, with no rebuild and no new echo probe.
				if (IsConnected) return true;

				// Create the serial port
				serialPort = new SerialPort(PortName, (int)BaudRate, Parity, (int)DataBits, StopBits)
					{ ReadTimeout = ReceiveTimeOut, WriteTimeout = SendTimeOut};

				// Add handler handles
				serialPort.DataReceived += serialPort_DataReceived;
				serialPort.ErrorReceived += serialPort_ErrorReceived;
				serialPort.Open();

				// The probe needs the port open and the data handler attached, so it runs after
				// Open; its exceptions go through the catch chain below.
				IsEcho = IsEchoAvailable();

				return base.Connect() && serialPort.IsOpen;
			}
			catch (UnauthorizedAccessException ex)
			{
				Logger.Error("SerialChannel.Connect UnauthorizedAccessException. Port already in use. ",
				             DeviceAccessCodes.SerialChannelUnauthorizedAccessException, ex);
				throw new TransportException(DeviceAccessCodes.SerialChannelUnauthorizedAccessException,
				                                          DeviceAccessCatgories.Transport, ex.Message);
			}
			catch (System.IO.IOException ex)
			{
				// The Win32 error read after the IOException picks the transport code: 5 maps to
				// the unauthorized code, 2 and all others to the IO code.
				var nIndex = System.Runtime.InteropServices.Marshal.GetLastWin32Error();
				switch (nIndex)
				{
					case 2: // file not exist
						Logger.Error("SerialChannel.Connect IOException. ", DeviceAccessCodes.SerialChannelIoTransportException,
						             ex);
						throw new TransportException(DeviceAccessCodes.SerialChannelIoTransportException,
						                             DeviceAccessCatgories.Transport, ex.Message);
					case 5: // Access Denited

						Logger.Error("SerialChannel.Connect IOException. ", DeviceAccessCodes.SerialChannelUnauthorizedAccessException, ex);
						throw new TransportException(DeviceAccessCodes.SerialChannelUnauthorizedAccessException, DeviceAccessCatgories.Transport, ex.Message);
					default:
						Logger.Error("SerialChannel.Connect IOException. ", DeviceAccessCodes.SerialChannelIoTransportException, ex);
						throw new TransportException(DeviceAccessCodes.SerialChannelIoTransportException, DeviceAccessCatgories.Transport, ex.Message);
				}
			}
			catch (TransportException)
			{
				// Rethrown unchanged so the general catch below does not wrap it a second time.
				throw;
			}
			catch (Exception ex)
			{
				Logger.Error("SerialChannel.Connect Exception. ", DeviceAccessCodes.SerialChannelFailed, ex);
				throw new TransportException(DeviceAccessCodes.SerialChannelFailed, DeviceAccessCatgories.Transport, ex.Message);
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public override bool Disconnect()
		{
			try
			{
				// Disconnect on a closed channel is a successful no-op; Dispose relies on this.
				if (!IsConnected) return true;

				// Remove handler handles
				serialPort.DataReceived -= serialPort_DataReceived;
				serialPort.ErrorReceived -= serialPort_ErrorReceived;

				// Flush buffer
				serialPort.DiscardOutBuffer();
				serialPort.DiscardInBuffer();

				// Handlers were detached first, so no DataReceived event can add bytes between
				// this clear and Close.
				if (portBuffer != null) portBuffer.Clear();

				serialPort.Close();
				return base.Disconnect();
			}
			catch (System.IO.IOException)
			{
				// 当发生异常(如端口没打开)直接关闭连接
				return true;
			}
			catch (Exception ex)
			{
				Logger.Error("ModemChannel Dispose Error!", DeviceAccessCodes.ModemChannelDisconnectFailed, ex);
				throw new TransportException(DeviceAccessCodes.SerialChannelCloseFailed, DeviceAccessCatgories.Transport, ex.Message);
			}
		}

		/// <summary>
		/// 发送，接收
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public override bool SendReceive(byte[] sendData, int offset, int count, ref byte[] receivedData)
		{
			try
			{
				// Reset before writing so a signal left from an earlier exchange cannot end this
				// wait early.
				receiveDoneEvent.Reset();

				if (IsEcho && sendDataBuffer == null)
				{
					sendDataBuffer = new byte[sendData.Length];
					sendData.CopyTo(sendDataBuffer, 0);
				}

				if (!Send(sendData, offset, count)) return false;

				// On timeout this returns false, but the finally block still hands back any
				// partial bytes through receivedData.
				if (!receiveDoneEvent.WaitOne(ReceiveTimeOut)) return false;
			}
			catch (InvalidOperationException ex)
			{
				Logger.Error("SerialChannel.SendReceive InvalidOperationException. ", DeviceAccessCodes.SerialChannelInvalidOperationException, ex);
				throw new TransportException(DeviceAccessCodes.SerialChannelInvalidOperationException, DeviceAccessCatgories.Transport, ex.Message);
			}
			catch (TransportException)
			{
				throw;
			}
			catch (Exception ex)
			{
				Logger.Error("SerialChannel.SendReceive SendReceive Error!", DeviceAccessCodes.SerialChannelSendReceiveFailed, ex);
				throw new TransportException(DeviceAccessCodes.SerialChannelSendReceiveFailed, DeviceAccessCatgories.Transport, ex.Message);
			}
			finally
			{
				// Runs on every exit path, so receivedData holds the bytes gathered so far and the
				// next exchange starts with an empty buffer and no echo copy; the lock stops the
				// handler appending between copy and clear.
				lock (portBuffer)
				{
					receivedData = portBuffer.ToArray();
					portBuffer.Clear();
					sendDataBuffer = null;
				}
			}

			return true;
		}

		/// <summary>
		/// 发送
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public override bool Send(byte[] sendData, int offset, int count)
		{
			try
			{
				if (sendData.IsNullOrEmpty())
				{
					Logger.Fatal("SerialChannel.Send Error. sendData == null || sendData.Length <= 0", DeviceAccessCodes.SerialChannelInvalidOperationException);
					throw new TransportException(DeviceAccessCodes.SerialChannelInvalidOperationException, DeviceAccessCatgories.Transport, "SerialChannel.Send SendData Null Or Empty!");
				}

				if (!IsConnected)
				{
					Logger.Error("SerialChannel.Send Error. Device not connected!", DeviceAccessCodes.SerialChannelInvalidOperationException);
					throw new TransportException(DeviceAccessCodes.SerialChannelInvalidOperationException, DeviceAccessCatgories.Transport, "SerialChannel.Send Device Not Connected!");
				}

				// Negative offset becomes 0; count below zero or above the array length becomes
				// the full length, so count -1 on an 8-byte array writes 8 bytes.
				offset = offset < 0 ? 0 : offset;
				count = (count < 0 || count > sendData.Length) ? sendData.Length : count;

				// Dropping pending input and portBuffer before writing keeps leftovers from an
				// earlier exchange out of this reply.
				serialPort.DiscardInBuffer();
				serialPort.DiscardOutBuffer();

				portBuffer.Clear();

				serialPort.Write(sendData, offset, count);
			}
			catch (System.IO.IOException ex)
			{
				Logger.Error("SerialChannel.Send IOException. ", DeviceAccessCodes.SerialChannelSendReceiveFailed, ex);
				throw new TransportException(DeviceAccessCodes.SerialChannelSendReceiveFailed, DeviceAccessCatgories.Transport, ex.Message);
			}
			catch (TimeoutException ex)
			{
				Logger.Error("SerialChannel.Send SendReceive TimeoutException!", DeviceAccessCodes.SerialChannelSendReceiveFailed, ex);
				throw new TransportException(DeviceAccessCodes.SerialChannelSendReceiveFailed, DeviceAccessCatgories.Transport, ex.Message);
			}
			catch (TransportException)
			{
				throw;
			}
			catch (Exception ex)
			{
				Logger.Error("SerialChannel.Send SendReceive Exception!", DeviceAccessCodes.SerialChannelSendReceiveFailed, ex);
				throw new TransportException(DeviceAccessCodes.SerialChannelSendReceiveFailed, DeviceAccessCatgories.Transport, ex.Message);
			}

			return true;
		}

		public override bool IsConnected
		{
			get
			{
				// Locks the same instance the Synchronized methods use, so the port is not read
				// midway through Connect or Disconnect.
				lock (this)
				{
					// <指定端口> <已经打开>
					return serialPort != null && serialPort.IsOpen;
				}
			}
		}

		/// <summary>
		/// 释放通道
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		protected override void Dispose(bool disposing)
		{
			if (isDisposed) return;

			// Set before cleanup so a second call returns at once even if the first one threw.
			isDisposed = true;

			try
			{
				Disconnect();

				if (serialPort != null)
				{
					serialPort.Dispose();
					serialPort = null;
				}
			}
			catch (TransportException)
			{
				// From the finalizer errors are dropped; from an explicit Dispose they reach the
				// caller, and base.Dispose is then skipped.
				if (disposing) throw;
			}
			catch (Exception ex)
			{
				Logger.Error("SerialChannel Dispose Error!", DeviceAccessCodes.SerialChannelCloseFailed, ex);
				if (disposing) throw new TransportException(DeviceAccessCodes.SerialChannelCloseFailed, DeviceAccessCatgories.Transport, ex.Message);
			}

			base.Dispose(disposing);
		}
	}
}
