/*
 * Defines the PCW recorder read-out commands and the value classes that parse their replies. Each
 * command class builds its text from its properties in Cmd and names its reply class in
 * ResultType. Each value class reads its frames through Value<T> with a data-key type and sets its
 * flags by frame position: frame 0 is the return code and the later frames carry the payload.
 * Unknown return codes and extra frames are logged and clear IsValid instead of throwing. The
 * binary values (DA, DM, DK) get byte-array frames of return code, block number and data. DC, DB
 * and DI replies come as strings. Clone always goes through a private copy constructor.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Jalvirio.DeviceAccess.Communication.PCW;
using static Jalvirio.DeviceAccess.Communication.PCW.Shared.PCWProtocolAdapter;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
using Jalvirio.DeviceAccess.Connection.Shared;
using Jalvirio.DeviceAccess.Connection.Shared.Commands;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands
{
    /// <summary>
    /// Gets blocks of data, should only be used by WC+.
    /// </summary>
    internal class DaCmdValue : RecorderBinaryCmdValue, IReadOutCmdValue
    {
        public DaCmdValue(byte[] result)
            : base(result)
        {
            Initialize();
        }

        private DaCmdValue(DaCmdValue orig)
            : base(orig)
        {
            Number = orig.Number;
            Data = orig.Data;
            ExistMore = orig.ExistMore;
            PCIdAlreadyInUse = orig.PCIdAlreadyInUse;
        }

        /// <summary>
        /// Frame 0 sets the flags, frame 1 the block number and frame 2 the payload; a fourth frame
        /// marks the value invalid.
        /// </summary>
        private void Initialize()
        {
            try
            {
                // Any exception while reading the frames is caught below; the value is then marked
                // invalid and the constructor does not throw.
                var data = Value<List<byte[]>>(typeof(DaCmdDataKey));

                for (int i = 0; i < data.Count; i++)
                {
                    switch (i)
                    {
                        case 0: // Return-Code
                            // Both flags are cleared before the code is read, so a code that does
                            // not parse leaves them false and the value still valid.
                            ExistMore = false;
                            PCIdAlreadyInUse = false;
                            int rc;
                            // The whole frame is decoded with the system default encoding and
                            // parsed as an integer. Code 1 sets ExistMore, code 7 sets
                            // PCIdAlreadyInUse and any other non-zero code marks the value
                            // invalid.
                            if (int.TryParse(Encoding.Default.GetString(data[i]), out rc))
                            {
                                if (rc == 0)
                                {
                                    break;
                                }

                                switch (rc)
                                {
                                    case 0: // Header/no Event
                                        break;
                                    case 1: // No error
                                        ExistMore = true;
                                        break;
                                    case 7:
                                        PCIdAlreadyInUse = true;
                                        break;
                                    default:
                                        Logger.Error("DaCmdValue.Initialize Unknown DaCmdDataKey.ReturnCode.");
                                        IsValid = false;
                                        break;
                                }
                            }
                            break;
                        case 1: // Number
                            ushort number;
                            // A block number that does not parse leaves Number at 0 without
                            // marking the value invalid.
                            if (ushort.TryParse(Encoding.Default.GetString(data[i]), out number))
                            {
                                Number = number;
                            }
                            break;
                        case 2: // Data
                            // The frame array is stored as is, so Data and the frame list share
                            // one array.
                            Data = data[i];
                            break;

                        default:
                            Logger.Error("DaCmdValue.Initialize Unknown Value.");
                            IsValid = false;
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error("DaCmdValue.Initialize General Error. " + e);
                IsValid = false;
            }
        }

        #region Properties
        public ushort Number { get; set; }
        public byte[] Data { get; set; }
        public bool ExistMore { get; set; }
        public bool PCIdAlreadyInUse { get; set; }
        #endregion

        /// <summary>
        /// The copy constructor assigns Data by reference, so clones share the payload array.
        /// </summary>
        public override object Clone()
        {
            return new DaCmdValue(this);
        }
    }

    /// <summary>
    /// User clients disconnect.
    /// </summary>
    internal sealed class DcCmd : RecorderCmdBase
    {
        public DcCmd(PCWCommunicationBase communication)
            : base(communication)
        {
            
        }

        #region Properties
        protected override Type ResultType { get { return typeof(DcCmdValue); } }
        
        /// <summary>
        /// The numeric value of ClientId is appended directly: a client id whose value is 2 gives
        /// "DC2".
        /// </summary>
        protected override string Cmd { get { return "DC" + ((int)ClientId); } }

        public DeviceClientIds ClientId { get; set; }
        #endregion
    }

    /// <summary>
    /// DC Command value.
    /// </summary>
    internal class DcCmdValue : RecorderCmdValue
    {
        public DcCmdValue(string result)
            : base(result)
        {
            Initialize();
        }

        private DcCmdValue(DcCmdValue orig)
            : base(orig)
        {

        }

        private void Initialize()
        {
            var data = Value<List<string>>(typeof(DcCmdDataKey));
            for (int i = 0; i < data.Count; i++)
            {
                switch (i)
                {
                    case 0: // Return Code
                        int l;
                        
                        // Only the first character of the frame is parsed, so "12" reads as 1. A
                        // non-digit first character is ignored, and any non-zero digit marks the
                        // value invalid.
                        if (int.TryParse(data[i][0].ToString(), out l))
                        {
                            if (l != 0)
                            {
                                Logger.Error("DcCmdValue.Initialize Unknown DcCmdDataKey.ReturnCode.");
                                IsValid = false;
                            }
                        }
                        break;
                    default:
                        Logger.Error("DcCmdValue.Initialize Unknown Value.");
                        IsValid = false;
                        break;
                }
            }
        }

        public override object Clone()
        {
            return new DcCmdValue(this);
        }
    }

    /// <summary>
    /// Read out command version 2.
    /// Gets blocks of data, should only be used by WC+.
    /// </summary>
    internal sealed class DmCmd : RecorderBinaryCmdBase, IReadOutCmd
    {
        public DmCmd(PCWCommunicationBase communication)
            : base(communication)
        {
            ClientId = DeviceClientIds.None;
        }

        #region Overrides
        /// <summary>
        /// Offset is advanced before every send and wraps after 9: starting from 0, the commands
        /// carry 1, 2, …, 9, 0, 1 and so on. Any value set from outside is advanced once before it
        /// is sent.
        /// </summary>
        public override DeviceCmdValue Execute()
        {
            Offset = (byte)(Offset + 1);
            if (Offset > 9)
            {
                Offset = 0;
            }
            return base.Execute();
        }
        #endregion

        #region Properties
        protected override Type ResultType { get { return typeof(DmCmdValue); } }

        protected override string Cmd
        {
            get
            {
                // BufferSize is appended only when it is above 0. For example, a client id of
                // value 2 with Offset 1 gives "DM2;1", and with BufferSize 512 it gives
                // "DM2;1;512".
                return "DM" + (int)ClientId
                    + ";" + Offset
                    + (BufferSize > 0 ? ";" + BufferSize : "");
            }
        }

        public ReadOutData Typ { get; set; }
        public DeviceClientIds ClientId { get; set; }
        public ushort BufferSize { get; set; }
        public byte Offset { get; set; }

        #endregion

        #region Override

        public override string ToString()
        {
            return string.Format("{0}, ClientId: {1}, BufferSize: {2}, Offset: {3}",
                base.ToString(),
                ClientId,
                BufferSize,
                Offset);
        }
        #endregion Override

    }

    /// <summary>
    /// DM Command value.
    /// </summary>
    internal class DmCmdValue : RecorderBinaryCmdValue, IReadOutCmdValue
    {
        public DmCmdValue(byte[] result)
            : base(result)
        {
            Initialize();
        }

        private DmCmdValue(DmCmdValue orig)
            : base(orig)
        {
            Number = orig.Number;
            Data = orig.Data;
            InvalidBlockSize = orig.InvalidBlockSize;
            ExistMore = orig.ExistMore;
            PCIdAlreadyInUse = orig.PCIdAlreadyInUse;
        }

        private void Initialize()
        {
            var data = Value<List<byte[]>>(typeof(DmCmdDataKey));
            // Get the values using the command data key enum
            for (int i = 0; i < data.Count; i++)
            {
                switch (i)
                {
                    // The flags are cleared first, so only the code from this reply decides them.
                    case 0: // Return-Code
                        ExistMore = false;
                        InvalidBlockSize = false;
                        PCIdAlreadyInUse = false;
                        int rc;
                        // Same codes as the DA reply, plus code 6, which sets InvalidBlockSize.
                        // Unlike DaCmdValue, nothing catches an exception here, so a failure in
                        // Value or in the parsing escapes the constructor.
                        if (int.TryParse(Encoding.Default.GetString(data[i]), out rc))
                        {
                            if (rc == 0)
                            {
                                break;
                            }

                            switch (rc)
                            {
                                case 0: // Header/no Event
                                    break;
                                case 1: // No error
                                    ExistMore = true;
                                    break;
                                case 6:
                                    InvalidBlockSize = true;
                                    break;
                                case 7:
                                    PCIdAlreadyInUse = true;
                                    break;
                                default:
                                    Logger.Error("DmCmdValue.Initialize Unknown DmCmdDataKey.ReturnCode.");
                                    IsValid = false;
                                    break;
                            }
                        }
                        break;
                    case 1: // Number
                        ushort number;
                        // A block number that does not parse leaves Number at 0.
                        if (ushort.TryParse(Encoding.Default.GetString(data[i]), out number))
                        {
                            Number = number;
                        }
                        break;
                    case 2: // Data
                        Data = data[i];
                        break;

                    default:
                        Logger.Error("DmCmdValue.Initialize Unknown Value.");
                        IsValid = false;
                        break;
                }
            }
        }

        #region Properties
        public ushort Number { get; set; }
        public byte[] Data { get; set; }
        public bool ExistMore { get; set; }
        public bool InvalidBlockSize { get; set; }
        public bool PCIdAlreadyInUse { get; set; }
        #endregion

        /// <summary>
        /// The copy constructor assigns Data by reference, so clones share the payload array.
        /// </summary>
        public override object Clone()
        {
            return new DmCmdValue(this);
        }
    }

    internal sealed class DbCmd : RecorderCmdBase
    {
        public DbCmd(PCWCommunicationBase communication)
            : base(communication)
        {
        }

        #region Properties
        protected override Type ResultType { get { return typeof(DbCmdValue); } }

        protected override string Cmd { get { return "DB"; } }
        #endregion
    }

    /// <summary>
    /// DB Command value.
    /// </summary>
    internal class DbCmdValue : RecorderCmdValue
    {
        public DbCmdValue(string result)
            : base(result)
        {
            Initialize();
        }

        private DbCmdValue(DbCmdValue orig)
            : base(orig)
        {
            ConfigId = orig.ConfigId;
        }

        private void Initialize()
        {
            var data = Value<List<string>>(typeof(DbCmdDataKey));
            for (int i = 0; i < data.Count; i++)
            {
                switch (i)
                {
                    case 0: // Return Code
                        int rc;
                        // Only the first character counts as the return code; any non-zero digit
                        // marks the value invalid.
                        if (int.TryParse(data[i][0].ToString(), out rc))
                        {
                            if (rc != 0)
                            {
                                Logger.Error("DbCmdValue.Initialize Unknown DbCmdDataKey.ReturnCode.");
                                IsValid = false;
                            }
                        }
                        break;
                    case 1: // C-Info
                        ushort id;
                        // A configuration id that does not parse leaves ConfigId at 0 without
                        // marking the value invalid.
                        if (ushort.TryParse(data[i], out id))
                        {
                            ConfigId = id;
                        }
                        break;
                    default:
                        Logger.Error("DbCmdValue.Initialize Unknown DbCmdDataKey.");
                        IsValid = false;
                        break;
                }
            }
        }

        #region Properties

        public ushort ConfigId { get; set; }
        #endregion

        public override object Clone()
        {
            return new DbCmdValue(this);
        }
    }

    internal sealed class DiCmd : RecorderCmdBase
    {
        public DiCmd(PCWCommunicationBase communication)
            : base(communication)
        {
            // Both defaults are sent unless the caller sets them; TypIdKeys.None appears as ";-1"
            // in the command.
            ClientId = DeviceClientIds.None;
            TypId = TypIdKeys.None;
        }

        #region Properties
        protected override Type ResultType { get { return typeof(DiCmdValue); } }
        
        /// <summary>
        /// For example, a client id of value 2 with TypId EventData gives "DI2;1".
        /// </summary>
        protected override string Cmd { get { return "DI" + (int)ClientId + ";" + (int)TypId; } }

        public DeviceClientIds ClientId { get; set; }
        public TypIdKeys TypId { get; set; }


        #endregion

        #region Override
        public override string ToString()
        {
            return String.Format("{0}, TypId: {1}, PCKey: {2}", base.ToString(), TypId, ClientId);
        }
        #endregion Override

        public enum TypIdKeys
        {
            None = -1,
            MixedData = 0,
            EventData = 1,
            AnalysisData1 = 2,
            AnalysisData2 = 3,
            AnalysisData3 = 4,
            AnalysisData4 = 5
        };
    }

    /// <summary>
    /// DI Command value.
    /// </summary>
    internal class DiCmdValue : RecorderCmdValue
    {
        public DiCmdValue(string result)
            : base(result)
        {
            Initialize();
        }

        private DiCmdValue(DiCmdValue orig)
            : base(orig)
        {
            ExistValues = orig.ExistValues;
        }

        private void Initialize()
        {
            var data = Value<List<string>>(typeof(DiCmdDataKey));
            for (int i = 0; i < data.Count; i++)
            {
                switch (i)
                {
                    case 0: // Return Code
                        int l;
                        // Only the first character is parsed. Zero leaves ExistValues false, and
                        // the two DiReturnCodeKey values set it true or false. Any other non-zero
                        // digit marks the value invalid. Frames after the first are ignored.
                        if (int.TryParse(data[i][0].ToString(), out l))
                        {
                            if (l != 0)
                            {
                                switch (l)
                                {
                                    case (int)DiReturnCodeKey.ValuesExist: ExistValues = true; break;
                                    case (int)DiReturnCodeKey.NoValuesExist: ExistValues = false; break;
                                    default:
                                        Logger.Error("DiCmdValue Unknown DiCmdDataKey Cmd.");
                                        IsValid = false;
                                        break;
                                }
                            }
                        }
                        break;
                }
            }
        }

        #region Properties

        public bool ExistValues { get; private set; }
        #endregion

        public override object Clone()
        {
            return new DiCmdValue(this);
        }
    }

    /// <summary>
    /// Read out command version 2.
    /// Gets blocks of data, should only be used by WC+.
    /// </summary>
    internal sealed class DkCmd : RecorderBinaryCmdBase
    {
        public DkCmd(PCWCommunicationBase communication)
            : base(communication)
        {
            // With the defaults, the command text ends in ";0;0": configuration id 0 and time-out
            // 0.
            TimeOut = 0x0000;
            ConfigId = 0;
            ClientId = DeviceClientIds.None;
        }

        #region Properties
        protected override Type ResultType { get { return typeof(DkCmdValue); } }

        /// <summary>
        /// For example, a client id of value 2, ConfigId 5 and TimeOut 0 give "DK2;5;0".
        /// </summary>
        protected override string Cmd { get { return "DK" + (int)ClientId + ";" + ConfigId + ";" + TimeOut; } }

        public DeviceClientIds ClientId { get; set; }
        public ushort ConfigId { get; set; }
        public int TimeOut { get; set; }

        #endregion

        #region Override
        public override string ToString()
        {
            return String.Format("{0}, ConfigId: {1}, PCKey: {2}, ReadTimeout: {3}", base.ToString(), ConfigId, ClientId, TimeOut);
        }
        #endregion Override

    }

    /// <summary>
    /// DK Command value.
    /// </summary>
    internal class DkCmdValue : RecorderBinaryCmdValue, IReadOutCmdValue
    {
        public DkCmdValue(byte[] result)
            : base(result)
        {
            Initialize();
        }

        private DkCmdValue(DkCmdValue orig)
            : base(orig)
        {
            Number = orig.Number;
            Data = orig.Data;
            BlockNotExists = orig.BlockNotExists;
            ExistMore = orig.ExistMore;
            PCIdAlreadyInUse = orig.PCIdAlreadyInUse;
        }

        private void Initialize()
        {
            var data = Value<List<byte[]>>(typeof(DkCmdDataKey));
            
            // Get the values using the command data key enum
            //    Return-Code; Block-No; Data
            for (int i = 0; i < data.Count; i++)
            {
                switch (i)
                {
                    case 0: // Return-Code
                        // All three flags are cleared first, so a code that does not parse leaves
                        // them false and the value still valid.
                        ExistMore = false;
                        PCIdAlreadyInUse = false;
                        BlockNotExists = false;
                        int rc;
                        // The MoreValuesExist code sets ExistMore, 7 sets PCIdAlreadyInUse and 8
                        // sets BlockNotExists; any other non-zero code marks the value invalid. No
                        // exception is caught here.
                        if (int.TryParse(Encoding.Default.GetString(data[i]), out rc))
                        {
                            if (rc == 0)
                            {
                                break;
                            }

                            switch (rc)
                            {
                                case (int)DkReturnCodeKeys.MoreValuesExist: // kein Fehler / es existieren noch weitere Daten
                                    ExistMore = true;
                                    break;
                                case 7:
                                    PCIdAlreadyInUse = true;
                                    break;
                                case 8:
                                    BlockNotExists = true;
                                    break;
                                default:
                                    Logger.Error("DkCmdValue.Initialize Unknown Value.");
                                    IsValid = false;
                                    break;
                            }
                        }
                        break;
                    case 1: // Number
                        ushort number;
                        // A block number that does not parse leaves Number at 0.
                        if (ushort.TryParse(Encoding.Default.GetString(data[i]), out number))
                        {
                            Number = number;
                        }
                        break;
                    case 2: // Data
                        Data = data[i];
                        break;

                    default:
                        Logger.Error("DkCmdValue.Initialize Unknown Value.");
                        IsValid = false;
                        break;
                }
            }
        }
        

        #region Properties
        public ushort Number { get; set; }
        public byte[] Data { get; set; }
        public bool ExistMore { get; set; }
        public bool BlockNotExists { get; set; }
        public bool PCIdAlreadyInUse { get; set; }
        #endregion

        /// <summary>
        /// The copy constructor copies all five properties; Data is shared with the clone by
        /// reference.
        /// </summary>
        public override object Clone()
        {
            return new DkCmdValue(this);
        }
    }
}
