/*
 * Builds and takes apart PCW frames. Wrap puts SOH, the two address bytes and STX in front of the
 * payload, escapes control-range payload bytes, and appends ETX and an XOR block check. Parse
 * reads a frame back with a state machine driven by PCWFlags. UnWrap, IsAddressValid and
 * IsCheckSumValid each call Parse with their own options for escaping and for truncated frames.
 * The Address setter fills LowAddress and HighAddress, which Wrap writes and IsAddressValid
 * compares, so it has to run before either is used; until then both bytes are zero. The Split
 * overloads cut answer text or bytes at a separator, or into fixed-width fields taken from the
 * Description attributes of the command key enums.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.Ports;
using System.Linq;
using System.Text;
using Jalvirio.DeviceAccess.Common;
using Jalvirio.DeviceAccess.Transport;
using Jalvirio.Shared.Enumeration;
using Jalvirio.Shared.Logging;

namespace Jalvirio.DeviceAccess.Communication.PCW.Shared
{
    /// <summary>
    /// Callers reach this class only through Instance, so all of them share one LowAddress and
    /// HighAddress pair. Setting Address for one device changes the frames built and checked for
    /// every other caller.
    /// </summary>
    public sealed class PCWProtocolAdapter
    {
        #region Enum

        #region AckDaCmdDataKey

        /// <summary>
        /// DA command
        /// </summary>
        #endregion
        public enum AckDaCmdDataKey
        {
            /// <summary>
            /// In each key enum, the Description text is the width of that field, read by the Split
            /// overloads that take a Type. "1" takes one character or byte, and "-1" takes
            /// everything still left. Fields are cut in enum value order, which here is the
            /// declaration order, so reordering members changes the parse.
            /// </summary>
            [Description("1")]
            ReturnCode,
            [Description("1")]
            Number,
            [Description("-1")]
            Data
        }

        #region ApsizeCmdDataKey

        /// <summary>
        /// ApSize command
        /// </summary>
        #endregion
        public enum ApsizeCmdDataKey
        {
            [Description("1")]
            ReturnCode,
            [Description("-1")]
            Size
        }

        #region AtrCmdDataKey

        /// <summary>
        /// ATR command
        /// </summary>
        #endregion
        public enum AtrCmdDataKey
        {
            [Description("1")]
            ReturnCode,
            [Description("-1")]
            DateTime
        }

        #region AtwCmdDataKey

        /// <summary>
        /// ATW command
        /// </summary>
        #endregion
        public enum AtwCmdDataKey
        {
            [Description("1")]
            ReturnCode

            // No answer data in response.
        }

        #region BatchConfigCmdDataKeys

        /// <summary>
        /// BatchConfig command
        /// </summary>
        #endregion
        public enum BatchConfigCmdDataKeys
        {
            [Description("1")]
            ReturnCode,
            [Description("1")]
            Controlled,
            [Description("1")]
            AutoNo,
            [Description("1")]
            Required,
            [Description("-1")]
            Name
        }

        #region DaCmdDataKey

        /// <summary>
        /// DA Command
        /// </summary>
        #endregion
        public enum DaCmdDataKey
        {
            [Description("1")]
            ReturnCode,
            [Description("1")]
            Number,
            [Description("-1")]
            Data
        }

        #region DbCmdDataKey

        /// <summary>
        /// DB command
        /// </summary>
        #endregion
        public enum DbCmdDataKey
        {
            [Description("1")]
            ReturnCode,
            [Description("-1")]
            ConfigId
        }

        #region DcCmdDataKey

        /// <summary>
        /// DC command
        /// </summary>
        #endregion
        public enum DcCmdDataKey
        {
            [Description("1")]
            ReturnCode,

            // No answer data in response.
        }

        #region DdCmdDataKey

        /// <summary>
        /// DD command
        /// </summary>
        #endregion
        public enum DdCmdDataKey
        {
            [Description("1")]
            ReturnCode,

            // No answer data in response.
        }

        #region DiCmdDataKey

        /// <summary>
        /// DI command
        /// </summary>
        #endregion
        public enum DiCmdDataKey
        {
            [Description("1")]
            ReturnCode,

            // Only this one. User should know
            // the size befor(number of blocks in 'Answer.Length/Size' of being used.
        }

        #region DkCmdDataKey

        /// <summary>
        /// DK command
        /// </summary>
        #endregion
        public enum DkCmdDataKey
        {
            [Description("1")]
            ReturnCode,
            [Description("1")]
            BlockNr,
            [Description("-1")]
            BlockValue
        }

        #region DmCmdDataKey

        /// <summary>
        /// DM command
        /// </summary>
        #endregion
        public enum DmCmdDataKey
        {
            [Description("1")]
            ReturnCode,
            [Description("1")]
            SerialBlockNr,
            [Description("-1")]
            BlockValue
        }

        #region DnCmdDataKey

        /// <summary>
        /// DN command
        /// </summary>
        #endregion
        public enum DnCmdDataKey
        {
            [Description("1")]
            ReturnCode,
            [Description("1")]
            Number,
            [Description("-1")]
            Data
        }

        #region DrCmdDataKey

        /// <summary>
        /// DR command
        /// </summary>
        #endregion
        public enum DrCmdDataKey
        {
            [Description("1")]
            ReturnCode,
            [Description("1")]
            Number,
            [Description("-1")]
            Data
        }

        #region EchoCmdDataKeys

        /// <summary>
        /// ECOT command
        /// </summary>
        #endregion
        public enum EcoTEchoCmdDataKeys
        {
            [Description("1")]
            ReturnCode,
            [Description("-1")]
            Echo
        }

        #region EchoCmdDataKeys

        /// <summary>
        /// ECO command
        /// </summary>
        #endregion
        public enum EcoTTagCmdDataKeys
        {
            [Description("1")]
            ReturnCode,
            [Description("-1")]
            Tag
        }

        #region EchoCmdDataKeys

        /// <summary>
        /// ENP command
        /// </summary>
        #endregion
        public enum ENPVersionCmdDataKeys
        {
            [Description("1")]
            ReturnCode,
            [Description("-1")]
            ENPVersion
        }

        #region FileCloseDataKeys

        /// <summary>
        /// FileClose command
        /// </summary>
        #endregion
        public enum FileCloseDataKeys
        {
            [Description("1")]
            ReturnCode
        }

        #region FileLockDataKeys

        /// <summary>
        /// FileLock command
        /// </summary>
        #endregion
        public enum FileLockDataKeys
        {
            [Description("1")]
            ReturnCode
        }

        #region FileNameDataKeys

        /// <summary>
        /// FileName command
        /// </summary>
        #endregion
        public enum FileNameDataKeys
        {
            [Description("1")]
            ReturnCode,
            [Description("-1")]
            FileNameAndSize
        }

        #region FileOpenDataKeys

        /// <summary>
        /// FileOpen command
        /// </summary>
        #endregion
        public enum FileOpenDataKeys
        {
            [Description("1")]
            ReturnCode,
        }

        #region FileReadDataKeys

        /// <summary>
        /// FileRead command
        /// </summary>
        #endregion
        public enum FileReadDataKeys
        {
            [Description("1")]
            ReturnCode = 0,
            [Description("1")]
            BlockNr = 1,
            [Description("-1")]
            Data = 2
        }

        #region FileVersionDataKeys

        /// <summary>
        /// FileVersion command
        /// </summary>
        #endregion
        public enum FileVersionDataKeys
        {
            [Description("1")]
            ReturnCode,
            [Description("-1")]
            FileVersion
        }

        #region KeepAliveCmdDataKeys

        /// <summary>
        /// KeepAlive command
        /// </summary>
        #endregion
        public enum KeepAliveCmdDataKeys
        {
            [Description("1")]
            ReturnCode
        }

        #region ManzCmdDataKeys

        /// <summary>
        /// MANZ command
        /// </summary>
        #endregion
        public enum ManzCmdDataKeys
        {
            [Description("1")]
            ReturnCode,
            [Description("-1")]
            ActivMeasurements
        }

        #region MchCmdDataKey

        /// <summary>
        /// MCH command
        /// </summary>
        #endregion
        public enum MchCmdDataKey
        {
            [Description("1")]
            ReturnCode,
            [Description("-1")]
            Data
        }

        #region OrderCodeCmdDataKeys

        /// <summary>
        /// OrderCode command
        /// </summary>
        #endregion
        public enum OrderCodeCmdDataKeys
        {
            [Description("1")]
            ReturnCode,
            [Description("-1")]
            OrderCode
        }

        #region PCWFlags enum

        /// <summary>
        /// sets the flags for request/answer parsing.
        /// </summary>
        #endregion
        public enum PCWFlags : byte
        {
            /// <summary>
            /// SOH, STX and ETX are real bytes on the wire. Wrap escapes every payload byte from
            /// 0x01 to 0x15, so these never appear raw inside the payload.
            /// </summary>
            SOH = 0x1,
            STX = 0x2,
            ETX = 0x3,
            /// <summary>
            /// ADR1, ADR2, DATA and BCC are never written to a frame. Parse uses them only as state
            /// markers for the part of the frame it expects next.
            /// </summary>
            ADR1 = 0xA0,
            ADR2 = 0xA1,
            DATA = 0xD0,
            BCC = 0xB0,
            NAK = 0x15
        }

        #region SpeedCmdDataKeys

        /// <summary>
        /// Speed command
        /// </summary>
        #endregion
        public enum SpeedCmdDataKeys
        {
            [Description("1")]
            ReturnCode,
            [Description("1")]
            Mode
        }

        #region TagCmdDataKeys

        /// <summary>
        /// TAG command keys
        /// </summary>
        #endregion
        public enum TagCmdDataKeys
        {
            [Description("1")]
            ReturnCode,
            [Description("-1")]
            Program

            // user should known, how many informations are returned.
            // Because there are more than one taginfos available
        }

        #region VCmdDataKeys

        /// <summary>
        /// V command keys
        /// </summary>
        #endregion
        public enum VCmdDataKeys
        {
            [Description("1")]
            ReturnCode,
            /// <summary>
            /// V answer widths add up to 1 + 8 + 2 + 15 + 13 + 16 = 55, so a 55-character answer
            /// splits into exactly six pieces.
            /// </summary>
            [Description("8")]
            Program,
            [Description("2")]
            Typ,
            [Description("15")]
            SwVersion,
            [Description("13")]
            CpuNr,
            [Description("16")]
            Option
        }

        #region VCmdDataKeys

        /// <summary>
        /// V command keys for Ecograph C
        /// </summary>
        #endregion
        public enum VCmdEcographCDataKeys
        {
            [Description("1")]
            ReturnCode,
            [Description("8")]
            Program,
            [Description("9")]
            Version,
            [Description("8")]
            CpuNr,
            [Description("16")]
            Option
        }

        #region VCmdDataKeys

        /// <summary>
        /// V command keys for Memograph M
        /// </summary>
        #endregion
        public enum VCmdMemographDataKeys
        {
            [Description("1")]
            ReturnCode,
            [Description("8")]
            Program,
            [Description("7")]
            Version,
            [Description("8")]
            CpuNr,
            [Description("16")]
            Option
        }

        #region VCmdDataKeys

        /// <summary>
        /// V command keys for Memograph MS
        /// </summary>
        #endregion
        public enum VCmdMemographSDataKeys
        {
            [Description("1")]
            ReturnCode,
            [Description("8")]
            Program,
            [Description("9")]
            Version,
            [Description("8")]
            CpuNr,
            [Description("16")]
            Option
        }
        #endregion Enum

        #region Fields/Properties/Indexers/Events/Delegates
        /// <summary>
        /// to hold instance
        /// </summary>
        private static PCWProtocolAdapter protocolAdapter;

         /// <summary>
        /// to hold event logger
        /// </summary>
        private readonly EventLogger logger = EventLogger.Instance;

        /// <summary>
        /// address low
        /// </summary>
        public byte LowAddress { get; private set; }

        /// <summary>
        /// Address high
        /// </summary>
        public byte HighAddress { get; private set; }

        /// <summary>
        /// protocol adapter instance
        /// </summary>
        public static PCWProtocolAdapter Instance
        {
            get
            {
                // The instance is created on first access. The private constructor makes this the
                // only way to obtain one.
                if (protocolAdapter == null)
                {
                    protocolAdapter = new PCWProtocolAdapter();
                }
                return protocolAdapter;
            }
        }
        #endregion Fields/Properties/Indexers/Events/Delegates

        #region Constructors
        /// <summary>
        /// Used for singleton purpose
        /// </summary>
        private PCWProtocolAdapter()
        {
        }
        #endregion Constructors

        #region Methods

        /// <summary>
        /// Sets the device address used for low and high address of the protocol.
        /// </summary>
        public byte Address
        {
            set
            {
                // Reset high address and low address to 10
                if (value == 0xAA)
                {
                    // For device address 0xAA, both address bytes become the raw value 10 instead
                    // of an ASCII digit.
                    LowAddress = 10;
                    HighAddress = 10;
                    return;
                }
                // Each half of the decimal address becomes the ASCII code of one hex digit. For
                // example, 25 gives 25 / 10 = 2, so '2' (0x32), and 25 % 10 = 5, so '5' (0x35).
                // For 123, 12 formats as "C" (0x43). From 160 upward the quotient has two hex
                // digits, e.g. 16 gives "10", and only the first character is kept.
                LowAddress = (byte)((value / 10).ToString("X01")[0]);
                HighAddress = (byte)((value % 10).ToString("X01")[0]);
            }
        }

        #region PCWProtocolData

        /// <summary>
        /// PCW Protocol
        /// </summary>
        #endregion
        private class ProtocolData
        {
            /// <summary>
            /// constructor
            /// </summary>
            public ProtocolData()
            {
                // Data starts as an empty list so Parse can add payload bytes straight away. A
                // parsed result therefore never has a null Data.
                Data = new List<byte>();
            }

            /// <summary>
            /// Getter and setter for data
            /// </summary>
            public List<byte> Data { get; set; }

            /// <summary>
            /// Getter and setter for ADR1
            /// </summary>
            public byte ADR1 { get; set; }

            /// <summary>
            /// Getter and setter for ADR2
            /// </summary>
            public byte ADR2 { get; set; }

            /// <summary>
            /// Getter and setter for BCC
            /// </summary>
            public byte BCC { get; set; }
        }

        #region Parse

        /// <summary>
        /// parse the protocol
        /// </summary>
        /// <param name="pcwProtocol">
        /// protocol data to be pared
        /// </param>
        /// <param name="removeOffset">
        /// to remove offset
        /// </param>
        /// <param name="rtnDefectData">
        /// to check whethere return default data
        /// </param>
        /// <returns>
        /// data after parsed
        /// </returns>
        #endregion
        private ProtocolData Parse(byte[] pcwProtocol, bool removeOffset, bool rtnDefectData)
        {
            // Input that the IsNullOrEmpty check rejects returns null without logging anything.
            if (pcwProtocol.IsNullOrEmpty())
            {
                return null;
            }

            try
            {
                // flag names the part of the frame expected at the current byte. Each case
                // consumes one byte and moves on to the next part.
                PCWFlags flag = PCWFlags.SOH;
                ProtocolData protocol = new ProtocolData();
                for (int i = 0; i < pcwProtocol.Length; i++)
                {
                    switch (flag)
                    {
                        case PCWFlags.SOH:
                            // A frame has to start with SOH exactly. Any other first byte rejects
                            // the whole buffer; there is no search forward for a later SOH.
                            if (pcwProtocol[i] != (byte)PCWFlags.SOH)
                            {
                                logger.Error("PCWDeviceProtocol.Parse Error: Wrong SOH Flag.", DeviceAccessCodes.CommunicationException);
                                return null;
                            }
                            flag = PCWFlags.ADR1;
                            break;
                        case PCWFlags.ADR1:
                            // The address bytes are stored without any check. Comparing them is
                            // left to IsAddressValid.
                            protocol.ADR1 = pcwProtocol[i];
                            flag = PCWFlags.ADR2;
                            break;
                        case PCWFlags.ADR2:
                            protocol.ADR2 = pcwProtocol[i];
                            flag = PCWFlags.STX;
                            break;
                        case PCWFlags.STX:
                            if (pcwProtocol[i] != (byte)PCWFlags.STX)
                            {
                                logger.Error("PCWDeviceProtocol.Parse Error: Wrong STX Flag.", DeviceAccessCodes.CommunicationException);
                                return null;
                            }
                            flag = PCWFlags.DATA;
                            break;
                        case PCWFlags.DATA:
                            // The first raw ETX ends the payload. This is safe only because Wrap
                            // escapes 0x03 inside the payload as FF 83.
                            if (pcwProtocol[i] == (byte)PCWFlags.ETX)
                            {
                                flag = PCWFlags.BCC;
                            }
                            else if (removeOffset && pcwProtocol[i] == 0xFF)
                            {
                                // When unescaping, FF FF decodes to FF, and FF followed by any
                                // other byte decodes to that byte with bit 7 flipped, e.g. FF 85
                                // gives 0x05. If FF is the last byte, reading i + 1 throws, and
                                // the catch below returns null.
                                if (pcwProtocol[i + 1] == 0xFF)
                                {
                                    protocol.Data.Add(pcwProtocol[i]);
                                }
                                else
                                {
                                    protocol.Data.Add((byte)(pcwProtocol[i + 1] ^ 0x80));
                                }
                                // Skips the second byte of the escape pair, which is already
                                // consumed.
                                ++i;
                            }
                            else
                            {
                                protocol.Data.Add(pcwProtocol[i]);
                            }
                            break;
                        case PCWFlags.BCC:
                            // Parsing ends at the byte after ETX. Any trailing bytes in the buffer
                            // are ignored.
                            protocol.BCC = pcwProtocol[i];
                            return protocol;
                        default:
                            break;
                    }
                }
                // The buffer ran out before a block check byte was seen. rtnDefectData decides
                // whether the partial result is still returned.
                return rtnDefectData ? protocol : null;
            }
            catch (IndexOutOfRangeException ioore)
            {
                logger.Error("PCWDeviceProtocol.Parse Error: Index out of bounds exception.", DeviceAccessCodes.UnexpectedError, ioore);
            }
            return null;
        }

        #region isAddressValid

        /// <summary>
        /// check whether address is valid
        /// </summary>
        /// <param name="protocol">
        /// protocol to check
        /// </param>
        /// <returns>
        /// whether address is valid
        /// </returns>
        #endregion
        public bool IsAddressValid(byte[] protocol)
        {
            // The payload is not unescaped and a truncated frame is still accepted, because only
            // the two address bytes matter here.
            ProtocolData protocolTemp = Parse(protocol, false, true);
            return protocolTemp != null && protocolTemp.ADR1 == LowAddress && protocolTemp.ADR2 == HighAddress;
        }

        #region isCheckSumValid

        /// <summary>
        /// check wehter checksum is valid or not
        /// </summary>
        /// <param name="pcwProtocol">
        /// protocol data
        /// </param>
        /// <returns>
        /// whether checksum valid
        /// </returns>
        #endregion
        public bool IsCheckSumValid(byte[] pcwProtocol)
        {
            // The payload is kept escaped because Wrap computes the check over the escaped bytes
            // as they are sent. A frame without a block check byte gives null, so it fails.
            ProtocolData protocol = Parse(pcwProtocol, false, false);
            if (protocol == null || protocol.Data == null)
            {
                return false;
            }
            // Parse leaves ETX out of Data, but Wrap folds ETX into the check, so it is added back
            // here. SOH, the address bytes and STX are not part of the check.
            protocol.Data.Add((byte)PCWFlags.ETX);
            byte checkSum = 0;
            for (int i = 0; i < protocol.Data.Count; i++)
            {
                // For example, a payload of 'A' (0x41) gives 0x41 ^ 0x03 = 0x42. The full frame is
                // then 01 L H 02 41 03 42.
                checkSum ^= protocol.Data[i];
            }
            return checkSum == protocol.BCC;
        }

        #region UnWrap

        /// <summary>
        /// unwrap protocol
        /// </summary>
        /// <param name="protocol">
        /// the protocol to be unwraped
        /// </param>
        /// <returns>
        /// the unwraped protocol
        /// </returns>
        #endregion
        public byte[] UnWrap(byte[] protocol)
        {
            // The payload is unescaped and the frame must be complete up to its block check byte.
            // The checksum itself is not verified here; that is IsCheckSumValid's job.
            ProtocolData protocolTemp = Parse(protocol, true, false);
            if (protocolTemp == null || protocolTemp.Data == null)
            {
                logger.Error("PCWProtocolAdapter.UnWrap Invalid Data", DeviceAccessCodes.UnexpectedError);
                throw new DeviceCommunicationException(DeviceAccessCodes.UnexpectedError, DeviceAccessCatgories.PCW, "PCWProtocolAdapter.UnWrap Invalid Data.");
            }
            return protocolTemp.Data.ToArray();
        }

        #region Wrap

        /// <summary>
        /// wrap protocol
        /// </summary>
        /// <param name="message">
        /// protocol data to be wrapped
        /// </param>
        /// <returns>
        /// wrapped data
        /// </returns>
        #endregion
        public byte[] Wrap(byte[] message)
        {
            if (message == null)
            {
                logger.Error("PCWProtocolAdapter.Wrap Invalid Data", DeviceAccessCodes.UnexpectedError);
                throw new DeviceCommunicationException(DeviceAccessCodes.UnexpectedError, DeviceAccessCatgories.PCW, "PCWProtocolAdapter.UnWrap Invalid Data.");
            }
            // An empty array also throws: offset 0 is not less than a length of 0 in the overload
            // below.
            return Wrap(message, 0, message.Length);
        }

        #region Wrap

        /// <summary>
        /// wrap protocol
        /// </summary>
        /// <param name="message">
        /// protocol data to be wrapped
        /// </param>
        /// <param name="offset">
        /// begin index
        /// </param>
        /// <param name="count">
        /// the count to be wrapped
        /// </param>
        /// <returns>
        /// wrapped protocol data
        /// </returns>
        #endregion
        public byte[] Wrap(byte[] message, int offset, int count)
        {
            if (message == null)
            {
                logger.Error("PCWProtocolAdapter.Wrap Invalid Data", DeviceAccessCodes.WrongArgument);
                throw new ArgumentException("PCWProtocolAdapter.Wrap Invalid Data.");
            }
            // A negative offset is clamped to 0. An offset at or past the end throws.
            offset = offset < 0 ? 0 : offset;
            if (offset >= message.Length)
            {
                logger.Error("PCWProtocolAdapter.Wrap offset >= message.Length", DeviceAccessCodes.UnexpectedError);
                throw new DeviceCommunicationException(DeviceAccessCodes.UnexpectedError, DeviceAccessCatgories.PCW, "PCWProtocolAdapter.Wrap offset >= message.Length.");
            }
            // A negative or oversized count means the whole array length. So offset 4, count -1 on
            // a 10-byte array gives count 10, then 4 + 10 > 10 throws below.
            count = count < 0 || count > message.Length ? message.Length : count;
            if (offset + count > message.Length)
            {
                logger.Error("PCWProtocolAdapter.Wrap (offset + count) > message.Length", DeviceAccessCodes.UnexpectedError);
                throw new DeviceCommunicationException(DeviceAccessCodes.UnexpectedError, DeviceAccessCatgories.PCW, "PCWProtocolAdapter.Wrap (offset + count) > message.Length.");
            }
            List<byte> retVal = new List<byte>
            {
                (byte) PCWFlags.SOH,
                LowAddress,
                HighAddress,
                (byte) PCWFlags.STX,
            };

            byte bcc = 0;
            
            for (int i = offset; i < offset + count; i++)
            {
                // && binds tighter than ||, so bytes 0x01 to 0x15 and 0xFF are escaped, and 0x00
                // is not. For example, 0x05 becomes FF 85 and 0xFF becomes FF FF. Parse's
                // unescaping reverses this.
                if (message[i] > 0 && message[i] <= 0x15 || message[i] == 0xFF)
                {
                    retVal.Add(0xFF);
                    // Both escape bytes go into the block check, which matches IsCheckSumValid's
                    // XOR over the still-escaped payload.
                    bcc ^= 0xFF;
                    retVal.Add((byte)(message[i] | 0x80));
                    bcc ^= (byte)(message[i] | 0x80);
                }
                else
                {
                    retVal.Add(message[i]);
                    bcc ^= message[i];
                }
            }
            // ETX is folded into the check before being appended. The block check byte itself is
            // never escaped.
            bcc ^= (byte)PCWFlags.ETX;
            retVal.Add((byte)PCWFlags.ETX);
            retVal.Add(bcc);
            return retVal.ToArray();
        }

        #region Split

        /// <summary>
        /// Split protocol
        /// </summary>
        /// <param name="message">
        /// protocol to be splited
        /// </param>
        /// <param name="splitter">
        /// splitter
        /// </param>
        /// <returns>
        /// splited protocol list
        /// </returns>
        #endregion
        public List<string> Split(string message, char splitter)
        {
            try
            {
                // A null message gives an empty list.
                if (message == null)
                {
                    return new List<string>();
                }
                StringBuilder curString = new StringBuilder();
                List<string> retVal = new List<string>();
                for (int i = 0; i < message.Length; i++)
                {
                    // Every separator closes the current piece, so adjacent separators produce
                    // empty entries. For example, "a;;b;" with ';' gives "a", "", "b".
                    if (message[i] == splitter)
                    {
                        retVal.Add(curString.ToString());
                        curString = new StringBuilder();
                        continue;
                    }
                    // A NUL character ends the scan. Anything after it is ignored, and the piece
                    // gathered so far is still added below.
                    if (message[i] == 0)
                    {
                        break;
                    }
                    curString.Append(message[i]);
                }
                // Only a non-empty last piece is added, so a trailing separator does not produce
                // an extra empty entry.
                if (!curString.ToString().Equals(string.Empty))
                {
                    retVal.Add(curString.ToString());
                }
                return retVal;
            }
            
            catch (Exception)
            {
                // Any exception is turned into an empty list instead of being passed on.
                return new List<string>();
            }
        }

        #region Split

        /// <summary>
        /// Split data by given list of message lengths
        /// </summary>
        /// <param name="message">
        /// the message to be splited
        /// </param>
        /// <param name="cmdEntries">
        /// list of message lengths
        /// </param>
        /// <returns>
        /// the splitted message
        /// </returns>
        #endregion
        public List<string> Split(string message, Type cmdEntries)
        {
            try
            {
                if (string.IsNullOrEmpty(message) || cmdEntries == null)
                {
                    return new List<string>();
                }
                int begPos = 0;
                List<string> retVal = new List<string>();
                // The widths come from each member's Description text, taken through EnumHelper
                // and parsed as an int. A Type that is not an enum, or a description that is not a
                // number, throws and yields an empty list.
                Array cmdEntriesArray = Enum.GetValues(cmdEntries);
                for(int i=0; i < cmdEntriesArray.Length; i++)
                {
                    // Fields past the end of the message are dropped, so short answers return
                    // fewer entries than the enum has members.
                    if (begPos >= message.Length)
                    {
                        break;
                    }
                    int curDataCount = int.Parse(EnumHelper.GetDescriptionByKey((Enum)cmdEntriesArray.GetValue(i)));
                    // -1 means the rest of the message from begPos.
                    curDataCount = curDataCount < 0 ? message.Length - begPos : curDataCount;
                    if (curDataCount < 0)
                    {
                        break;
                    }
                    // The last field that overruns is truncated, not dropped. For VCmdDataKeys and
                    // the 11-character "0ABCDEFGH12", this gives "0", "ABCDEFGH" and "12", then
                    // stops.
                    if (begPos + curDataCount >= message.Length)
                    {
                        curDataCount = message.Length - begPos;
                    }
                    // Trailing spaces are trimmed from each field, so space-padded fixed-width
                    // text comes back without its padding.
                    retVal.Add(message.Substring(begPos,curDataCount).TrimEnd(' '));
                    begPos += curDataCount;
                }
                return retVal;
            }
            catch (Exception)
            {
                return new List<string>();
            }
        }

        #region Split

        /// <summary>
        /// Split method extension
        /// </summary>
        /// <param name="buffer">
        /// the buffer to be splited
        /// </param>
        /// <param name="splitter">
        /// the splitter
        /// </param>
        /// <returns>
        /// splitted buffer
        /// </returns>
        #endregion
        public List<byte[]> Split(byte[] buffer, byte splitter)
        {
            try
            {
                if (buffer == null)
                {
                    return new List<byte[]>();
                }
                List<byte> curString = new List<byte>();
                List<byte[]> retVal = new List<byte[]>();
                for (int i = 0; i < buffer.Length; i++)
                {
                    // Works like the string version: adjacent separators give empty arrays, and a
                    // trailing separator adds nothing.
                    if (buffer[i] == splitter)
                    {
                        retVal.Add(curString.ToArray());
                        curString = new List<byte>();
                        continue;
                    }
                    // A zero byte ends the scan, so this overload cannot split binary data that
                    // contains 0x00.
                    if (buffer[i] == 0)
                    {
                        break;
                    }
                    curString.Add(buffer[i]);
                }
                if (curString.Count > 0)
                {
                    retVal.Add(curString.ToArray());
                }
                return retVal;
            }

            catch (Exception)
            {
                return new List<byte[]>();
            }
        }

        #region Split

        /// <summary>
        /// Split data by given list of message lengths
        /// </summary>
        /// <param name="buffer">
        /// buffer to be splitted
        /// </param>
        /// <param name="cmdEntries">
        /// splitted message
        /// </param>
        /// <returns>
        /// list of message lengths
        /// </returns>
        #endregion
        public List<byte[]> Split(byte[] buffer, Type cmdEntries)
        {
            try
            {
                if (buffer.IsNullOrEmpty() || cmdEntries == null)
                {
                    return new List<byte[]>();
                }
                int begPos = 0;
                List<byte[]> retVal = new List<byte[]>();
                Array cmdEntriesArray = Enum.GetValues(cmdEntries);
                for (int i = 0; i < cmdEntriesArray.Length; i++)
                {
                    // Widths are read the same way as in the string overload: -1 means whatever
                    // remains from begPos.
                    int curDataCount = int.Parse(EnumHelper.GetDescriptionByKey((Enum)cmdEntriesArray.GetValue(i)));
                    curDataCount = curDataCount < 0 ? buffer.Length - begPos : curDataCount;
                    // This is reached when a -1 field comes after begPos has already passed the
                    // buffer end, which makes the remaining length negative.
                    if (curDataCount < 0)
                    {
                        break;
                    }
                    // Unlike the string overload, a field that does not fit is skipped, not
                    // truncated, and begPos still moves on. For VCmdDataKeys on 11 bytes, the
                    // first three fields are returned; SwVersion would end at 26, so it and the
                    // fields after it are skipped.
                    if (buffer.Length >= begPos + curDataCount)
                    {
                        byte[] curData = new byte[curDataCount];
                        Array.Copy(buffer, begPos, curData, 0, curDataCount);
                        retVal.Add(curData);
                    }
                    begPos += curDataCount;
                }
                return retVal;
            }
            catch (Exception)
            {
                // Exceptions from an invalid key Type or description give an empty list.
                return new List<byte[]>();
            }
        }

        #endregion Methods
    }
}
