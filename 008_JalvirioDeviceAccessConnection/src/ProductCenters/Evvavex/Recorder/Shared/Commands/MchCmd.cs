/*
 * Asks the recorder for one channel's description with the MCH command and parses the reply into
 * typed channel settings. Before the base Execute runs, Execute(ushort) sets the channel number,
 * which rewrites the command text to "MCH" plus a three-digit channel. MchCmdValue parses the
 * reply in its constructor. It maps each field by its position, as listed in MchCmdKeys, to one
 * property. Clone copies every property through a private copy constructor.
 */
using System;
using System.Collections.Generic;
using Jalvirio.DeviceAccess.Communication.PCW;
using static Jalvirio.DeviceAccess.Communication.PCW.Shared.PCWProtocolAdapter;
using Jalvirio.DeviceAccess.Connection.Shared.Commands;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands
{
    /// <summary>
    /// MCH Cmd.
    /// </summary>
    internal sealed class MchCmd : RecorderCmdBase
    {
        /// <summary>
        /// These are positions in the reply's field list, not a wire format. MchCmdValue.Initialize
        /// switches on a field's index and compares it against these values.
        /// </summary>
        public enum MchCmdKeys
        {
            Typ = 0,
            Bez = 1,
            Dim = 2,
            Komma = 3,
            Command = 4,
            Art = 5,
            Help = 6,
            Param1 = 7,
            Param2 = 8,
            ChNr = 9
        }

        public MchCmd(PCWCommunicationBase communication)
            : base(communication)
        {

        }

        /// <summary>
        /// The channel must be set before the base Execute runs, because setting it is what builds
        /// the command text that is sent.
        /// </summary>
        public DeviceCmdValue Execute(ushort chNr)
        {
            ChNumber = chNr;

            return Execute();
        }

        /// <summary>
        /// Pads the channel to three digits: 7 gives "007", 42 gives "042", 123 gives "123".
        /// Channels of 1000 or more are not padded or cut, so they produce longer text.
        /// </summary>
        private string GetChIndexAsStr(ushort channelNr)
        {
            if (channelNr < 10)
            {
                return "00" + channelNr;
            }
            else if (channelNr < 100)
            {
                return "0" + channelNr;
            }
            else
            {
                return channelNr.ToString();
            }
        }

        #region Properties
        protected override Type ResultType
        {
            get { return typeof(MchCmdValue); }
        }

        /// <summary>
        /// This property is write-only. Assigning 5 sets the command to "MCH005".
        /// </summary>
        public ushort ChNumber
        {
            set { Cmd = "MCH" + GetChIndexAsStr(value); }
        }
        #endregion
    }

    /// <summary>
    /// MCH Command value.
    /// </summary>
    internal class MchCmdValue : RecorderCmdValue
    {
        internal enum MchTypKey
        {
            Analog = 0,
            OperationTime = 1,
            Amount = 2,
            Digital = 3
        }

        internal enum MchKindKey
        {
            CurrentValue = 0,
            MinValue = 1,
            MaxValue = 2,
            AverageValue = 3,
            InstantantReport = 4,
            DayReport = 5,
            MonthReport = 6,
            YearReport = 7,
            UnknownReport = 8,
            WeekReport = 9,
            Counter = 10,
            ExternReport1 = 11,
            ExternReport2 = 12,
            ExternReport3 = 13,
            ExternReport4 = 14,
        }

        public MchCmdValue(string result)
            : base(result)
        {
            Initialize();
        }

        /// <summary>
        /// Clone uses this copy constructor, which copies the base state and then all ten parsed
        /// properties.
        /// </summary>
        private MchCmdValue(MchCmdValue orig)
            : base(orig)
        {
            ChannelNr = orig.ChannelNr;
            Command = orig.Command;
            Comma = orig.Comma;
            Description = orig.Description;
            Dimension = orig.Dimension;
            Help = orig.Help;
            Kind = orig.Kind;
            Param1 = orig.Param1;
            Param2 = orig.Param2;
            Typ = orig.Typ;
        }

        private void Initialize()
        {
            var data = Value<List<string>>(typeof(MchCmdDataKey));
            for (int i = 0; i < data.Count; i++)
            {
                switch (i)
                {
                    case (int)MchCmd.MchCmdKeys.Typ:
                        // The type is taken from the field's first letter. 'C' and any unlisted
                        // letter leave Typ unchanged, which is Analog (0) for a newly parsed
                        // value.
                        switch (data[i][0])
                        {
                            case 'C': break;
                            case 'A': Typ = MchTypKey.Analog; break;
                            case 'B': Typ = MchTypKey.OperationTime; break;
                            case 'M': Typ = MchTypKey.Amount; break;
                            case 'D': Typ = MchTypKey.Digital; break;

                            default:
                                break;
                        }
                        break;
                    case (int)MchCmd.MchCmdKeys.Bez:
                        Description = data[i];
                        break;
                    case (int)MchCmd.MchCmdKeys.Dim:
                        Dimension = data[i];
                        break;
                    case (int)MchCmd.MchCmdKeys.Komma:
                        // byte.Parse throws on text that is not a number or is above 255, so a bad
                        // decimal-places field ends construction with an exception instead of
                        // setting IsValid.
                        Comma = byte.Parse(data[i]);
                        break;
                    case (int)MchCmd.MchCmdKeys.Command:
                        Command = data[i];
                        break;
                    case (int)MchCmd.MchCmdKeys.Art:
                        // The number is cast straight to the enum, so "3" gives AverageValue. A
                        // value above 14 gives a Kind with no named member rather than an error.
                        Kind = (MchKindKey)byte.Parse(data[i]);
                        break;
                    case (int)MchCmd.MchCmdKeys.Help:
                        Help = data[i];
                        break;
                    case (int)MchCmd.MchCmdKeys.Param1:
                        Param1 = data[i];
                        break;
                    case (int)MchCmd.MchCmdKeys.Param2:
                        Param2 = data[i];
                        break;
                    case (int)MchCmd.MchCmdKeys.ChNr:
                        // ushort.Parse throws on text that is not a number or is above 65535.
                        ChannelNr = ushort.Parse(data[i]);
                        break;
                    // Any field beyond the tenth logs an error and marks the value invalid, but
                    // the properties already parsed are kept.
                    default:
                        Logger.Error("MchCmdValue.Initialize Unknown Value.");
                        IsValid = false;
                        break;
                }
            }
        }

        #region Properties
        public MchTypKey Typ { get; set; }

        public string Description { get; set; }

        public string Dimension { get; set; }

        public byte Comma { get; set; }

        public string Command { get; set; }

        public MchKindKey Kind { get; set; }

        public string Help { get; set; }

        public string Param1 { get; set; }

        public string Param2 { get; set; }

        public ushort ChannelNr { get; set; }
        #endregion

        public override object Clone()
        {
            return new MchCmdValue(this);
        }


    }
}
