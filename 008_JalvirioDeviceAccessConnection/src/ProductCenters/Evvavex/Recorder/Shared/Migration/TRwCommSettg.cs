/*
 * Reads a 169-byte communication settings block in field order. It reads a connection type, then
 * unit-address and serial-code strings, six single-byte serial-port enums, two four-byte booleans,
 * line and phone strings, a wait time, TCP/IP address and mask strings, a port and two trailing
 * enum bytes. Each string is a length byte followed by a fixed-width character area that is always
 * read in full, so the stream stays aligned whatever the length. Counting one byte per character,
 * the total is 1+9+11+6+8+31+31+4+31+31+4+1+1 = 169.
 */
using System;
using Jalvirio.Shared.IO;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration
{
    /// <summary>
    /// TRwCommSettg = record  // Size 169
    ///  ConnectType : Byte;
    ///  UnitAddress : string[8];
    ///  SerCode : string[10];
    ///  ComPort : Byte;
    ///  Baudrate : Byte;
    ///  Parity : Byte;
    ///  Databits : Byte;
    ///  Stopbits : Byte;
    ///  DialTone : Byte;
    ///  Wait : Boolean;
    ///  Wait4Line : Boolean;
    ///  LineStrg : string[30];
    ///  TelNr : string[30];
    ///  Wait4Connect : Longint;
    ///  TCPIPAdr : string[30];
    ///  TCPIPMask : string[30];
    ///  TCPIPPort : Longint;
    ///  ExtDLLMode : Byte;
    ///  ExtDLLIdx : Byte;
    /// end;
    /// </summary>
    internal class TRwCommSettg
    {
        public const int Size = 169;
	
        public TRwCommSettg(EndianBinaryReader br)
        {
            ConnectType = (ReadWinConsts.TConTypes)br.ReadByte();
            byte len = br.ReadByte();
            // Substring keeps the first len characters: a prefix of 0 gives an empty string, and
            // one above the field width (8 here) throws ArgumentOutOfRangeException.
            UnitAddress = new string(br.ReadChars(8)).Substring(0, len);
            len = br.ReadByte();
            SerCode = new string(br.ReadChars(10)).Substring(0, len);
            // These six bytes are cast directly to enums, and the cast stores any value, including
            // ones ReadWinConsts does not define.
            ComPort = (ReadWinConsts.TComPort)br.ReadByte();
            Baudrate = (ReadWinConsts.TComBaudRate)br.ReadByte();
            Parity = (ReadWinConsts.TComParity)br.ReadByte();
            Databits = (ReadWinConsts.TComDataBits)br.ReadByte();
            Stopbits = (ReadWinConsts.TComStopBits)br.ReadByte();
            DialTone = (ReadWinConsts.TDialTone)br.ReadByte();
            // Wait and Wait4Line take four bytes each, and nonzero means true.
            Wait = Convert.ToBoolean(br.ReadInt32());
            Wait4Line = Convert.ToBoolean(br.ReadInt32());
            len = br.ReadByte();
            LineStrg = new string(br.ReadChars(30)).Substring(0, len);
            len = br.ReadByte();
            TelNr = new string(br.ReadChars(30)).Substring(0, len);
            // Wait4Connect and later TCPIPPort are signed 32-bit values taken as read, with no
            // range check.
            Wait4Connect = br.ReadInt32();
            len = br.ReadByte();
            TCPIPAdr = new string(br.ReadChars(30)).Substring(0, len);
            len = br.ReadByte();
            TCPIPMask = new string(br.ReadChars(30)).Substring(0, len);
            TCPIPPort = br.ReadInt32();
            ExtDLLMode = (ReadWinConsts.TExtDLLMode)br.ReadByte();
            ExtDLLIdx = (ReadWinConsts.TExtDllIdx)br.ReadByte();
        }
	
        public ReadWinConsts.TConTypes ConnectType { get; set; }

        public string UnitAddress { get; set; }
     
        public string SerCode { get; set; }
        
        public ReadWinConsts.TComPort ComPort { get; set; }

        public ReadWinConsts.TComBaudRate Baudrate { get; set; }

        public ReadWinConsts.TComParity Parity { get; set; }

        public ReadWinConsts.TComDataBits Databits { get; set; }

        public ReadWinConsts.TComStopBits Stopbits { get; set; }

        public ReadWinConsts.TDialTone DialTone { get; set; }

        public bool Wait { get; set; }

        public bool Wait4Line { get; set; }

        public string LineStrg { get; set; }

        public string TelNr { get; set; }

        public int Wait4Connect { get; set; }

        public string TCPIPAdr { get; set; }

        public string TCPIPMask { get; set; }

        public int TCPIPPort { get; set; }

        public ReadWinConsts.TExtDLLMode ExtDLLMode { get; set; }

        public ReadWinConsts.TExtDllIdx ExtDLLIdx { get; set; }
    }
}
