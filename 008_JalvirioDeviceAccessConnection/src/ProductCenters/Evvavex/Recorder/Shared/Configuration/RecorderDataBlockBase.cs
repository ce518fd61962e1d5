/*
 * Shared base for recorder data blocks. It adds configuration, time, user and group fields to the
 * device data block, plus the enums used to tag and classify recorded values. The copy constructor
 * copies each property declared here after the base copy and gives the clone its own Groups list.
 * Serialize writes the base fields first and then this class's fields, and Deserialize reads them
 * back in exactly that order, so the two methods must change together. LengthData is copied by
 * clones but is never written or read, and ToString does not show it.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;

using Jalvirio.Shared.Serialization;
using Jalvirio.DeviceAccess.Communication;
using Jalvirio.DeviceAccess.Connection.Shared.Configuration;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration
{
    public abstract class RecorderDataBlockBase : DeviceDataBlockBase
    {
        /// <summary>
        /// Start tags of the blocks in a recorder's mass storage file.
        /// </summary>
        public enum MagicKeys : ushort
        {
            DataBlockRecordHeader = 0xFE01,
            DataBlockRecordBody = 0xFE02,
            MicroConfiguration = 0xFE04,
            Eof = 0xFE09
        }

        #region Constructor and clone constructor
        protected RecorderDataBlockBase()
        {
            // Groups starts as an empty list; the copy constructor likewise always makes a new
            // list, even when the source's Groups is null.
            Groups = new List<ushort>();
        }

        protected RecorderDataBlockBase(RecorderDataBlockBase orig)
            : base(orig)
        {
            ConfigurationId = orig.ConfigurationId;
            IsStandardTime = orig.IsStandardTime;
            IsUserLogged = orig.IsUserLogged;
            UserId = orig.UserId;
            UserName = orig.UserName;
            Groups = new List<ushort>();
            if (orig.Groups != null)
            {
                Groups.AddRange(orig.Groups);
            }
            Length = orig.Length;
            TimeSpan = orig.TimeSpan;
            StartPosition = orig.StartPosition;
            LengthData = orig.LengthData;
        }
        #endregion

        #region Properties
        public uint ConfigurationId { get; internal set; }
        public List<ushort> Groups { get; internal set; }
        public bool IsStandardTime { get; internal set; }
        public bool IsUserLogged { get; internal set; }
        public string UserId { get; internal set; }
        public string UserName { get; internal set; }

        #region Internal properties 
        internal ushort Length { get; set; }
        internal long TimeSpan { get; set; }
        internal long StartPosition { get; set; }
        internal int LengthData { get; set; }
        #endregion
        #endregion

        #region Methods: ToString, Serialize, Deserialize
        /// <summary>
        /// This function outputs this object as string.
        /// </summary>
        public override string ToString()
        {
            return
                String.Format("{0}, ConfigurationId: {1}, Groups: {2}, IsStandardTime: {3}, IsUserLogged: {4}, UserId: {5}, UserName: {6}, Length: {7}, TimeSpan: {8}, StartPosition: {9}",
                base.ToString(), ConfigurationId, Groups, IsStandardTime, IsUserLogged, UserId, UserName, Length, TimeSpan, StartPosition);
        }

        public override void Serialize( SerializationWriter sw )
        {
            try
            {
                base.Serialize( sw );

                // Fixed-size values come before the list and the strings, and Deserialize reads
                // each one with the reader method matching its property type: UInt32, Boolean,
                // UInt16 and Int64.
                sw.Write( ConfigurationId );
                sw.Write( IsStandardTime );
                sw.Write( IsUserLogged );

                sw.Write( Length );
                sw.Write( TimeSpan );
                sw.Write( StartPosition );

                sw.Write( Groups );
                sw.Write( UserId );
                sw.Write( UserName );
            }
            catch ( System.Runtime.Serialization.SerializationException )
            {
            }
        }

        public override void Deserialize( SerializationReader sr )
        {
            try
            {
                // If the base or any read throws a SerializationException, the catch swallows it;
                // fields read before the failure keep their new values and the later ones keep
                // their old values.
                base.Deserialize( sr );

                ConfigurationId = sr.ReadUInt32();
                IsStandardTime = sr.ReadBoolean();
                IsUserLogged = sr.ReadBoolean();

                Length = sr.ReadUInt16();
                TimeSpan = sr.ReadInt64();
                StartPosition = sr.ReadInt64();

                // The as cast gives null instead of an exception when ReadList does not return a
                // List<ushort>, so Groups can be null after a read even though the constructors
                // never leave it null.
                Groups = sr.ReadList<ushort>() as List<ushort>;
                UserId = sr.ReadString();
                UserName = sr.ReadString();
            }
            catch ( System.Runtime.Serialization.SerializationException )
            {
            }
        }
        #endregion

        #region Internal flags
        /// <summary>
        /// Although the enum is marked as flags, several values share bits. HighSpeed 0x60 contains
        /// the DigitalAnalog bit 0x40, and TextMessage1 0x09 and ConstTextMessage 0x0C both contain
        /// TextMessage 0x08. NoMore 255 has every bit set. As a result HasFlag(DigitalAnalog) is
        /// true for HighSpeed, and NoMore.HasFlag is true for every key; equality comparisons tell
        /// these values apart.
        /// </summary>
        [Flags]
        internal enum RecordDataControlKeys : byte
        {
            DigitalAnalog = 0x40,
            HighSpeed = 0x60,
            Analysis = 0x10,
            TextMessage = 0x08,
            TextMessage1 = 0x09,
            ConstTextMessage = 0x0C,
            NoMore = 255,
        }

        /// <summary>
        /// Day 1 and Month 2 combine to 3, the value of Year. Intermediate is 0, which HasFlag
        /// reports as present in any value, and None 0xff has all bits set.
        /// </summary>
        [Flags]
        internal enum RecordDataReportKeys : byte
        {
            None = 0xff, Intermediate = 0x00, Day = 0x01, Month = 0x02, Year = 0x03,
        }
        #endregion

        #region Public flags
        /// <summary>
        /// The signal bits are distinct, so the sum in AllSignals equals their bitwise OR:
        /// 0x10+0x20+0x40+0x80+0x100+0x200 = 0x3F0. None is -1, which has every bit set, so
        /// None.HasFlag is true for any signal.
        /// </summary>
        [Flags]
        public enum ValueTypeKeys : int
        {
            None = -1,
            Alarm = 0x10, AverageValue = 0x20, InstantValue = 0x40, MinValue = 0x80,
            MaxValue = 0x100, Counter = 0x200,
            AllSignals = Alarm + AverageValue + MinValue + MaxValue + InstantValue + Counter,
        }

        /// <summary>
        /// EnergyCounter and RunningCounter take the next values after OperationTime, 2 and 3.
        /// </summary>
        public enum ValueModeKeys : int
        {
            None = -1, Integration = 0, OperationTime = 1,
            EnergyCounter,
            RunningCounter
        }

        /// <summary>
        /// Members without an explicit value continue from the one before: MaskValid 15 makes
        /// IsAlarm 16 through IsFurnace 22. IsNormal aliases Ok at 0, IsValidExternalAnalog is set
        /// to 24 explicitly, and IsWarning becomes 25. Because two names share 0, converting 0 to a
        /// string may give either name. No member has the value 5, 10 to 14, or 23.
        /// </summary>
        public enum ValueStateKeys : int
        {
            [Description("Ok")]
            Ok = 0,
            [Description("Broken wire")]
            BrokenWire = 1,
            [Description("Upper Range")]
            UpperRange = 2,
            [Description("Lower Range")]
            LowerRange = 3,
            [Description("Invalid measurement value")]
            InvalidValue = 4,
            [Description("Failure value. Not the computed value (with math when an input value is invalid).")]
            FailureValue = 6,
            SensorError = 7,
            NoData = 8,
            Uncertain = 9,
            MaskValid = 15,
            IsAlarm,
            IsAuto,
            IsDigiInputOff,
            IsDigiInputOn,
            IsExternalDigital,
            IsFaultyExternalAnalog,
            IsFurnace,
            IsNormal = Ok,
            IsValidExternalAnalog = 24,
            IsWarning
        }

        /// <summary>
        /// The low four bits combine LowerLimit 1, UpperLimit 2, GradientLimitAsc 4 and
        /// GradientLimitDes 8; for example, 13 = 8 | 4 | 1, and All 15 holds all four. MaskLimit
        /// covers only bits 0xf0, above those four. EqualsOverLoadMax is 0x10000 and each later
        /// member adds one, ending with IsWithinLimitsMin at 0x1000F, so they overlap the low bits.
        /// For instance, IsOutsideLimitsMin 0x10002 equals EqualsOverLoadMax | UpperLimit, and flag
        /// tests cannot tell the two apart.
        /// </summary>
        [Flags]
        public enum ValueLimitKeys : int
        {
            [Description("Ok")]
            Ok = 0,
            [Description("Lower ValueLimit")]
            LowerLimit = 1,
            [Description("Upper ValueLimit")]
            UpperLimit = 2,
            [Description("Upper and Lower limit")]
            UpperLowerLimit = 3,
            [Description("Gradient limit ascending")]
            GradientLimitAsc = 4,
            [Description("Gradient limit ascending with lower limit")]
            GradientLimitAscWithLowerLimit = 5,
            [Description("Gradient limit ascending with upper limit")]
            GradientLimitAscWithUpperLimit = 6,
            [Description("Gradient limit ascending with upper and lower limit")]
            GradientLimitAscWithUpperAndLowerLimit = 7,
            [Description("Gradient limit descending")]
            GradientLimitDes = 8,
            [Description("Gradient limit descending with lower limit")]
            GradientLimitDesWithLowerLimit = 9,
            [Description("Gradient limit descending with upper limit")]
            GradientLimitDesWithUpperLimit = 10,
            [Description("Gradient limit descending with lower and upper limit")]
            GradientLimitDesWithLowerAndUpperLimit = 11,
            [Description("Gradient limit descending with gradient limit ascending")]
            GradientLimitDesWithGradientLimitAsc = 12,
            [Description("Gradient limit descending with gradient limit ascending and lower limit")]
            GradientLimitDesWithGradientLimitAscAndLowerLimit = 13,
            [Description("Gradient limit descending with gradient limit ascending and upper limit")]
            GradientLimitDesWithGradientLimitAscAndUpperLimit = 14,
            [Description("All togehter")]
            All = 15,

            MaskLimit = 0xf0,
            Alarmcycle = 0x100,
            Limit_reserve1 = 0x200,
            Limit_reserve2 = 0x400,
            UseErrorValue = 0x4000,
            CounterOverflow = 0x8000,
            EqualsOverLoadMax = 0x10000,
            EqualsOverLoadMin,
            IsOutsideLimitsMin,
            IsOverLoadMaxAbove,
            IsOverLoadMaxBelow,
            IsOverLoadMaxMinAbove,
            IsOverLoadMaxMinBetween,
            IsOverLoadMaxMinOutside,
            IsOverLoadMinAbove,
            IsOverLoadMinBelow,
            IsOverLoadMinBetween,
            IsOverLoadMinMaxAbove,
            IsOverLoadMinMaxBelow,
            IsOverLoadMinMaxWithin,
            IsWithinLimitsMax,
            IsWithinLimitsMin
        }

        /// <summary>
        /// AlarmCycle 1 and ExternCycle 2 together make 3, the value of IdenticalValue. Standard 0
        /// counts as present in any value under HasFlag.
        /// </summary>
        [Flags]
        public enum ValueMemoryModeKeys : int
        {
            [Description("Standard")]
            Standard = 0,
            [Description("Alarm cycle")]
            AlarmCycle = 1,
            [Description("Extern cycle")]
            ExternCycle = 2,
            [Description("Measurement is identically to last measurement value.")]
            IdenticalValue = 3,
        }
        #endregion
    }
}
