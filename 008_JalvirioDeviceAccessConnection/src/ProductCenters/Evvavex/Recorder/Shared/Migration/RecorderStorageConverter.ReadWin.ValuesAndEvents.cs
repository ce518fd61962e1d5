/*
 * Decodes packed flag words of stored values and events into value type, state, memory mode and
 * limit keys, and builds a device configuration object from a TImpExpInit import structure.
 * GetDeviceConfiguration picks one device family by testing the Is*Device predicates in a fixed
 * order and hands the structure to the matching builder. Each builder fills identity fields from
 * the main settings, appends analog, digital and math channels to the configuration's channel list
 * in that order, and then derives groups from those channels. The MemographM builder also fills
 * external water, limit, analysis and batch settings, and copies the batch settings into groups,
 * so groups must exist before that step. The flag decoders keep no state; each reads a fixed bit
 * field by shifting and then masking.
 */
using System;
using Jalvirio.DeviceAccess.Connection.Shared.Channels;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;

using TMemoryStructureIndex = System.Int64;
using TMemoryValue = System.Int16;
using TMemoryEventValue = System.Int32;
using TMemoryReportValue = System.Int16;
using TMemoryEventDateTime = System.Int64;
using TMemoryReportDateTime = System.Int64;
using TMemoryAlarmIndexValue = System.Int16;
using TMemoryChannelValue = System.Int16;
using TMemoryFlag = System.Int64;


namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration
{
    public partial class RecorderStorageConverter : IDisposable
    {
        private partial class ReadWinValuesAndEvents
        {
            /// <summary>
            /// Decodes the report type from an analog report flag word. Bit 4 (value 16) wins
            /// outright and yields Alarm; otherwise bits 6, 7 and 8 of the original word are read
            /// after the shift below. Example: flags 448 (bits 6, 7 and 8 set) has bit 4 clear,
            /// shifts to 14, and returns InstantValue with MinValue and MaxValue OR'ed on.
            /// </summary>
            private RecorderDataBlockBase.ValueTypeKeys GetAnalogReportType(long flags)
            {
                if ((flags & 16L) == 16L)
                {
                    return RecorderDataBlockBase.ValueTypeKeys.Alarm;
                }

                // The cast to ulong makes the shift logical, so a negative word does not carry its
                // sign bit down. The ushort cast keeps only the low 16 bits of the shifted value,
                // which leaves the three bits tested afterwards unchanged.
                flags = (ushort)((ulong)flags >> 5);
                // AverageValue is the base when bit 6 of the original word is clear. InstantValue
                // replaces it when that bit is set, and the min and max bits are added on top of
                // whichever base was chosen.
                RecorderDataBlockBase.ValueTypeKeys ret = RecorderDataBlockBase.ValueTypeKeys.AverageValue;

                if ((flags & 2L) == 2L)
                {
                    ret = RecorderDataBlockBase.ValueTypeKeys.InstantValue;
                }
                if ((flags & 4L) == 4L)
                {
                    ret |= RecorderDataBlockBase.ValueTypeKeys.MinValue;
                }
                if ((flags & 8L) == 8L)
                {
                    ret |= RecorderDataBlockBase.ValueTypeKeys.MaxValue;
                }

                return ret;
            }

            /// <summary>
            /// Ignores its argument and returns Ok for every flag word.
            /// </summary>
            private RecorderDataBlockBase.ValueStateKeys GetSpecialStateValue(long flags)
            {
                return RecorderDataBlockBase.ValueStateKeys.Ok;
            }

            /// <summary>
            /// Analog report state sits in bits 9 to 12 of the flag word. Shifting by 9 moves it
            /// into the low nibble that GetStateValue reads.
            /// </summary>
            private RecorderDataBlockBase.ValueStateKeys GetAnalogReportState(long flags)
            {
                return GetStateValue(flags >> 9);
            }

            /// <summary>
            /// Analog value words keep their state at the same position as report words, bits 9 to
            /// 12, so both methods use the same shift.
            /// </summary>
            private RecorderDataBlockBase.ValueStateKeys GetAnalogValueState(long flags)
            {
                return GetStateValue(flags >> 9);
            }

            /// <summary>
            /// Maps the low four bits to a state. Only the codes 0, 1, 2, 4, 8, 9 and 15 have an
            /// explicit case. Combinations such as 3 (1 and 2 together) or 12 fall into the default
            /// and read as Ok. Example: a value word of 1024 shifted by 9 gives 2, which returns
            /// LowerRange.
            /// </summary>
            private RecorderDataBlockBase.ValueStateKeys GetStateValue(long flags)
            {
                switch (flags & 15L)
                {
                    case 0L: return RecorderDataBlockBase.ValueStateKeys.Ok;
                    case 1L: return RecorderDataBlockBase.ValueStateKeys.BrokenWire;
                    case 2L: return RecorderDataBlockBase.ValueStateKeys.LowerRange;
                    case 4L: return RecorderDataBlockBase.ValueStateKeys.UpperRange;
                    // Codes 8 and 9 both map to FailureValue, so bit 0 does not change the result
                    // when bit 3 is the only other bit set.
                    case 8L:
                    case 9L: return RecorderDataBlockBase.ValueStateKeys.FailureValue;
                    case 15L: return RecorderDataBlockBase.ValueStateKeys.InvalidValue;
                    default: return RecorderDataBlockBase.ValueStateKeys.Ok;
                }
            }

            /// <summary>
            /// Only bit 3 (value 8) is inspected. Every other bit is ignored, and a clear bit 3
            /// gives Standard.
            /// </summary>
            private RecorderDataBlockBase.ValueMemoryModeKeys GetModeValue(long flags)
            {
                if ((flags & 8L) == 8L)
                {
                    return RecorderDataBlockBase.ValueMemoryModeKeys.AlarmCycle;
                }
                return RecorderDataBlockBase.ValueMemoryModeKeys.Standard;
            }

            /// <summary>
            /// Digital report limits sit in bits 7 to 9 of the flag word.
            /// </summary>
            private RecorderDataBlockBase.ValueLimitKeys GetDigitalReportLimit(long flags)
            {
                return GetLimitValue(flags >> 7);
            }

            /// <summary>
            /// Analog report limits start at bit 15, above the state nibble at bits 9 to 12.
            /// </summary>
            private RecorderDataBlockBase.ValueLimitKeys GetAnalogReportLimit(long flags)
            {
                return GetLimitValue(flags >> 15);
            }

            /// <summary>
            /// Analog value limits start at bit 13, directly above the state nibble. Example: 16384
            /// shifted by 13 gives 2, which returns UpperLimit.
            /// </summary>
            private RecorderDataBlockBase.ValueLimitKeys GetAnalogValueLimit(long flags)
            {
                return GetLimitValue(flags >> 13);
            }

            /// <summary>
            /// Reads the low three bits. Values 4 to 7, which have bit 2 set, all fall into the
            /// default and are reported as UpperLowerLimit, the same result as code 3.
            /// </summary>
            private RecorderDataBlockBase.ValueLimitKeys GetLimitValue(long flags)
            {
                switch (flags & 7L)
                {
                    case 0L: return RecorderDataBlockBase.ValueLimitKeys.Ok;
                    case 1L: return RecorderDataBlockBase.ValueLimitKeys.LowerLimit;
                    case 2L: return RecorderDataBlockBase.ValueLimitKeys.UpperLimit;
                    case 3L: return RecorderDataBlockBase.ValueLimitKeys.UpperLowerLimit;
                    default: return RecorderDataBlockBase.ValueLimitKeys.UpperLowerLimit;
                }
            }

            /// <summary>
            /// Scans GroupSettg in order and returns the Data of the first setting whose channel
            /// equals channelNr. Later entries for the same channel are never reached.
            /// </summary>
            private TGroupSettgData GetGroupData(TImpExpInit impExpInit, short channelNr)
            {
                foreach (TGroupSettg settg in impExpInit.GroupSettg)
                {
                    if (settg.Data.Channel == channelNr)
                    {
                        return settg.Data;
                    }
                }
                // No setting matched the channel number; callers must handle the null result.
                return null;
            }

            /// <summary>
            /// Tests the device predicates in a fixed order and returns on the first match, so when
            /// more than one predicate holds, the earlier check decides. MemoM and CVM40 inputs
            /// share one builder.
            /// </summary>
            private Jalvirio.DeviceAccess.Connection.Shared.Configuration.IDeviceConfiguration GetDeviceConfiguration(TImpExpInit impExpInit)
            {
                if (IsMemoMDevice(impExpInit) ||
                    IsCVM40Device(impExpInit))
                {
                    return GetMemoMConfiguratrion(impExpInit);
                }

                if (IsEcoTDevice(impExpInit))
                {
                    return GetEcoTConfiguratrion(impExpInit);
                }

                if (IsEcoDevice(impExpInit))
                {
                    return GetEcoConfiguratrion(impExpInit);
                }

                if (IsEcoADevice(impExpInit))
                {
                    return GetEcoAConfiguratrion(impExpInit);
                }

                if (IsEcoCDevice(impExpInit))
                {
                    return GetEcoCConfiguratrion(impExpInit);
                }

                if (IsMemoDevice(impExpInit))
                {
                    return GetMemographConfiguratrion(impExpInit);
                }

                if (IsMemoSDevice(impExpInit))
                {
                    return GetMemographSConfiguratrion(impExpInit);
                }

                // None of the predicates matched, so no configuration is produced.
                return null;
            }

            /// <summary>
            /// Each family builder repeats its own device check and returns null on a mismatch, so
            /// it can also be called directly without going through GetDeviceConfiguration.
            /// </summary>
            private Recorder.Memograph.Configuration.MemographConfiguration GetMemographConfiguratrion(TImpExpInit impExpInit)
            {
                if (!IsMemoDevice(impExpInit))
                {
                    return null;
                }

                // Identity fields come from the main settings. The header index, cast to uint,
                // becomes Id, and program name, version and CPU number strings are looked up in
                // DeviceInit by string ID.
                Recorder.Memograph.Configuration.MemographConfiguration deviceConfiguration =
                        new Recorder.Memograph.Configuration.MemographConfiguration
                        {
                            Id = (uint)impExpInit.Data.MainSettg.Data.Header.Index,
                            ProgramInfo = GetVStringInfo(impExpInit.Data.MainSettg.Data.DeviceInit, ReadWinConsts.TVStringID.ID_PROGNAME),
                            Version = GetVStringInfo(impExpInit.Data.MainSettg.Data.DeviceInit, ReadWinConsts.TVStringID.ID_VERSION),
                            SerialNumber = GetVStringInfo(impExpInit.Data.MainSettg.Data.DeviceInit, ReadWinConsts.TVStringID.ID_CPUNR),
                            Name = impExpInit.Data.MainSettg.Data.Header.UnitName
                        };
                // Tag is set after the initializer has filled Name, so it equals the unit name.
                deviceConfiguration.Tag = deviceConfiguration.Name;

                // Channels are appended in the order analog, digital, math. Each getter receives
                // the list as filled by the earlier calls, and AddRange runs only after that
                // getter has returned.
                deviceConfiguration.Channels.AddRange(GetAnalogChannels<Recorder.Memograph.Channels.MemographAnalogChannel>(deviceConfiguration.Channels, impExpInit));
                deviceConfiguration.Channels.AddRange(GetDigitalChannels<Recorder.Memograph.Channels.MemographDigitalChannel>(deviceConfiguration.Channels, impExpInit));
                deviceConfiguration.Channels.AddRange(GetMathChannels<Recorder.Memograph.Channels.MemographMathChannel>(deviceConfiguration.Channels, impExpInit));
                // Groups are built after all channels are in place, because GetGroupSettings is
                // given the complete channel list.
                deviceConfiguration.Groups =
                    GetGroupSettings<Recorder.Memograph.Configuration.MemographGroup>(impExpInit, deviceConfiguration.Channels);

                return deviceConfiguration;
            }

            /// <summary>
            /// Follows the same steps as the Memograph builder, using the MemographS channel and
            /// group types.
            /// </summary>
            private Recorder.MemographS.Configuration.MemographSConfiguration GetMemographSConfiguratrion(TImpExpInit impExpInit)
            {
                if (!IsMemoSDevice(impExpInit))
                {
                    return null;
                }

                Recorder.MemographS.Configuration.MemographSConfiguration deviceConfiguration =
                        new Recorder.MemographS.Configuration.MemographSConfiguration
                        {
                            Id = (uint)impExpInit.Data.MainSettg.Data.Header.Index,
                            ProgramInfo = GetVStringInfo(impExpInit.Data.MainSettg.Data.DeviceInit, ReadWinConsts.TVStringID.ID_PROGNAME),
                            Version = GetVStringInfo(impExpInit.Data.MainSettg.Data.DeviceInit, ReadWinConsts.TVStringID.ID_VERSION),
                            SerialNumber = GetVStringInfo(impExpInit.Data.MainSettg.Data.DeviceInit, ReadWinConsts.TVStringID.ID_CPUNR),
                            Name = impExpInit.Data.MainSettg.Data.Header.UnitName
                        };
                deviceConfiguration.Tag = deviceConfiguration.Name;

                deviceConfiguration.Channels.AddRange(GetAnalogChannels<Recorder.MemographS.Channels.MemographSAnalogChannel>(deviceConfiguration.Channels, impExpInit));
                deviceConfiguration.Channels.AddRange(GetDigitalChannels<Recorder.MemographS.Channels.MemographSDigitalChannel>(deviceConfiguration.Channels, impExpInit));
                deviceConfiguration.Channels.AddRange(GetMathChannels<Recorder.MemographS.Channels.MemographSMathChannel>(deviceConfiguration.Channels, impExpInit));
                deviceConfiguration.Groups =
                    GetGroupSettings<Recorder.MemographS.Configuration.MemographSGroup>(impExpInit, deviceConfiguration.Channels);

                return deviceConfiguration;
            }

            /// <summary>
            /// Accepts both MemoM and CVM40 inputs and produces a MemographM configuration for
            /// either. Beyond the shared identity fields, its initializer also fills external
            /// water, limit and analysis settings from the same structure.
            /// </summary>
            private Recorder.MemographM.Configuration.MemographMConfiguration GetMemoMConfiguratrion(TImpExpInit impExpInit)
            {
                if (!IsMemoMDevice(impExpInit) && !IsCVM40Device(impExpInit))
                {
                    return null;
                }

                Recorder.MemographM.Configuration.MemographMConfiguration deviceConfiguration =
                    new Recorder.MemographM.Configuration.MemographMConfiguration
                    {
                        Id = (uint)impExpInit.Data.MainSettg.Data.Header.Index,
                        ProgramInfo = GetVStringInfo(impExpInit.Data.MainSettg.Data.DeviceInit, ReadWinConsts.TVStringID.ID_PROGNAME),
                        Version = GetVStringInfo(impExpInit.Data.MainSettg.Data.DeviceInit, ReadWinConsts.TVStringID.ID_VERSION),
                        SerialNumber = GetVStringInfo(impExpInit.Data.MainSettg.Data.DeviceInit, ReadWinConsts.TVStringID.ID_CPUNR),
                        Name = impExpInit.Data.MainSettg.Data.Header.UnitName,
                        ExternalWater = GetExternalWaterConfiguration(impExpInit),
                        Limits = GetLimitConfiguration(impExpInit),
                        Analysis = GetAnlysisConfiguration(impExpInit.Data.MainSettg.Data, impExpInit),
                    };
                // SubType is derived from ProgramInfo, so this line has to follow the initializer
                // that sets ProgramInfo.
                deviceConfiguration.SubType = Recorder.MemographM.Configuration.MemographMConfiguration.GetSubType(deviceConfiguration.ProgramInfo);
                deviceConfiguration.Tag = deviceConfiguration.Name;

                // The channel getters are instantiated with MemographM types, so the list holds
                // channel classes specific to this device family.
                deviceConfiguration.Channels.AddRange(GetAnalogChannels<Recorder.MemographM.Channels.MemographMAnalogChannel>(deviceConfiguration.Channels, impExpInit));
                deviceConfiguration.Channels.AddRange(GetDigitalChannels<Recorder.MemographM.Channels.MemographMDigitalChannel>(deviceConfiguration.Channels, impExpInit));
                deviceConfiguration.Channels.AddRange(GetMathChannels<Recorder.MemographM.Channels.MemographMMathChannel>(deviceConfiguration.Channels, impExpInit));
                deviceConfiguration.Groups =
                    GetGroupSettings<Recorder.MemographM.Configuration.MemographMGroup>(impExpInit, deviceConfiguration.Channels);
                // Batch settings are read from GroupSettg. The next call hands them to the groups,
                // so Groups must already be assigned at this point.
                deviceConfiguration.Batches = GetBatchConfiguration(impExpInit.GroupSettg, impExpInit);
                //Add batch configuration also all groups
                AddBatchSettgs2Groups(deviceConfiguration.Batches, deviceConfiguration.Groups);
                return deviceConfiguration;
            }

            /// <summary>
            /// Like the other builders, but the configuration also starts with an empty message
            /// list; this method adds no messages to it.
            /// </summary>
            private Recorder.EcographT.Configuration.EcographTConfiguration GetEcoTConfiguratrion(TImpExpInit impExpInit)
            {
                if (!IsEcoTDevice(impExpInit))
                {
                    return null;
                }

                Recorder.EcographT.Configuration.EcographTConfiguration deviceConfiguration =
                        new Recorder.EcographT.Configuration.EcographTConfiguration
                        {
                            Messages = new System.Collections.Generic.List<Recorder.EcographT.Configuration.EcographTMessage>(),
                            Id = (uint)impExpInit.Data.MainSettg.Data.Header.Index,
                            ProgramInfo = GetVStringInfo(impExpInit.Data.MainSettg.Data.DeviceInit, ReadWinConsts.TVStringID.ID_PROGNAME),
                            Version = GetVStringInfo(impExpInit.Data.MainSettg.Data.DeviceInit, ReadWinConsts.TVStringID.ID_VERSION),
                            SerialNumber = GetVStringInfo(impExpInit.Data.MainSettg.Data.DeviceInit, ReadWinConsts.TVStringID.ID_CPUNR),
                            Name = impExpInit.Data.MainSettg.Data.Header.UnitName
                        };
                deviceConfiguration.Tag = deviceConfiguration.Name;

                deviceConfiguration.Channels.AddRange(GetAnalogChannels<Recorder.EcographT.Channels.EcographTAnalogChannel>(deviceConfiguration.Channels, impExpInit));
                deviceConfiguration.Channels.AddRange(GetDigitalChannels<Recorder.EcographT.Channels.EcographTDigitalChannel>(deviceConfiguration.Channels, impExpInit));
                deviceConfiguration.Channels.AddRange(GetMathChannels<Recorder.EcographT.Channels.EcographTMathChannel>(deviceConfiguration.Channels, impExpInit));
                deviceConfiguration.Groups =
                    GetGroupSettings<Recorder.EcographT.Configuration.EcographTGroup>(impExpInit, deviceConfiguration.Channels);
                return deviceConfiguration;
            }

            /// <summary>
            /// Same steps as the EcographT builder, using the Ecograph types, including the empty
            /// message list.
            /// </summary>
            private Recorder.Ecograph.Configuration.EcographConfiguration GetEcoConfiguratrion(TImpExpInit impExpInit)
            {
                if (!IsEcoDevice(impExpInit))
                {
                    return null;
                }

                Recorder.Ecograph.Configuration.EcographConfiguration deviceConfiguration =
                        new Recorder.Ecograph.Configuration.EcographConfiguration
                        {
                            Messages = new System.Collections.Generic.List<Recorder.Ecograph.Configuration.EcographMessage>(),
                            Id = (uint)impExpInit.Data.MainSettg.Data.Header.Index,
                            ProgramInfo = GetVStringInfo(impExpInit.Data.MainSettg.Data.DeviceInit, ReadWinConsts.TVStringID.ID_PROGNAME),
                            Version = GetVStringInfo(impExpInit.Data.MainSettg.Data.DeviceInit, ReadWinConsts.TVStringID.ID_VERSION),
                            SerialNumber = GetVStringInfo(impExpInit.Data.MainSettg.Data.DeviceInit, ReadWinConsts.TVStringID.ID_CPUNR),
                            Name = impExpInit.Data.MainSettg.Data.Header.UnitName
                        };
                deviceConfiguration.Tag = deviceConfiguration.Name;

                deviceConfiguration.Channels.AddRange(GetAnalogChannels<Recorder.Ecograph.Channels.EcographAnalogChannel>(deviceConfiguration.Channels, impExpInit));
                deviceConfiguration.Channels.AddRange(GetDigitalChannels<Recorder.Ecograph.Channels.EcographDigitalChannel>(deviceConfiguration.Channels, impExpInit));
                deviceConfiguration.Channels.AddRange(GetMathChannels<Recorder.Ecograph.Channels.EcographMathChannel>(deviceConfiguration.Channels, impExpInit));
                deviceConfiguration.Groups =
                    GetGroupSettings<Recorder.Ecograph.Configuration.EcographGroup>(impExpInit, deviceConfiguration.Channels);
                return deviceConfiguration;
            }

            /// <summary>
            /// Same steps as the EcographT builder, using the EcographA types, including the empty
            /// message list.
            /// </summary>
            private Recorder.EcographA.Configuration.EcographAConfiguration GetEcoAConfiguratrion(TImpExpInit impExpInit)
            {
                if (!IsEcoADevice(impExpInit))
                {
                    return null;
                }

                Recorder.EcographA.Configuration.EcographAConfiguration deviceConfiguration =
                        new Recorder.EcographA.Configuration.EcographAConfiguration
                        {
                            Messages = new System.Collections.Generic.List<Recorder.EcographA.Configuration.EcographAMessage>(),
                            Id = (uint)impExpInit.Data.MainSettg.Data.Header.Index,
                            ProgramInfo = GetVStringInfo(impExpInit.Data.MainSettg.Data.DeviceInit, ReadWinConsts.TVStringID.ID_PROGNAME),
                            Version = GetVStringInfo(impExpInit.Data.MainSettg.Data.DeviceInit, ReadWinConsts.TVStringID.ID_VERSION),
                            SerialNumber = GetVStringInfo(impExpInit.Data.MainSettg.Data.DeviceInit, ReadWinConsts.TVStringID.ID_CPUNR),
                            Name = impExpInit.Data.MainSettg.Data.Header.UnitName
                        };
                deviceConfiguration.Tag = deviceConfiguration.Name;

                deviceConfiguration.Channels.AddRange(GetAnalogChannels<Recorder.EcographA.Channels.EcographAAnalogChannel>(deviceConfiguration.Channels, impExpInit));
                deviceConfiguration.Channels.AddRange(GetDigitalChannels<Recorder.EcographA.Channels.EcographADigitalChannel>(deviceConfiguration.Channels, impExpInit));
                deviceConfiguration.Channels.AddRange(GetMathChannels<Recorder.EcographA.Channels.EcographAMathChannel>(deviceConfiguration.Channels, impExpInit));
                deviceConfiguration.Groups =
                    GetGroupSettings<Recorder.EcographA.Configuration.EcographAGroup>(impExpInit, deviceConfiguration.Channels);
                return deviceConfiguration;
            }

            /// <summary>
            /// Same steps as the EcographT builder, using the EcographC types, including the empty
            /// message list.
            /// </summary>
            private Recorder.EcographC.Configuration.EcographCConfiguration GetEcoCConfiguratrion(TImpExpInit impExpInit)
            {
                if (!IsEcoCDevice(impExpInit))
                {
                    return null;
                }

                Recorder.EcographC.Configuration.EcographCConfiguration deviceConfiguration =
                        new Recorder.EcographC.Configuration.EcographCConfiguration
                        {
                            Messages = new System.Collections.Generic.List<Recorder.EcographC.Configuration.EcographCMessage>(),
                            Id = (uint)impExpInit.Data.MainSettg.Data.Header.Index,
                            ProgramInfo = GetVStringInfo(impExpInit.Data.MainSettg.Data.DeviceInit, ReadWinConsts.TVStringID.ID_PROGNAME),
                            Version = GetVStringInfo(impExpInit.Data.MainSettg.Data.DeviceInit, ReadWinConsts.TVStringID.ID_VERSION),
                            SerialNumber = GetVStringInfo(impExpInit.Data.MainSettg.Data.DeviceInit, ReadWinConsts.TVStringID.ID_CPUNR),
                            Name = impExpInit.Data.MainSettg.Data.Header.UnitName
                        };
                deviceConfiguration.Tag = deviceConfiguration.Name;

                deviceConfiguration.Channels.AddRange(GetAnalogChannels<Recorder.EcographC.Channels.EcographCAnalogChannel>(deviceConfiguration.Channels, impExpInit));
                deviceConfiguration.Channels.AddRange(GetDigitalChannels<Recorder.EcographC.Channels.EcographCDigitalChannel>(deviceConfiguration.Channels, impExpInit));
                deviceConfiguration.Channels.AddRange(GetMathChannels<Recorder.EcographC.Channels.EcographCMathChannel>(deviceConfiguration.Channels, impExpInit));
                deviceConfiguration.Groups =
                    GetGroupSettings<Recorder.EcographC.Configuration.EcographCGroup>(impExpInit, deviceConfiguration.Channels);
                return deviceConfiguration;
            }

            /// <summary>
            /// Builds math channels of the concrete type T from the unit display settings. T has to
            /// be RecorderMathChannel or a subclass with a public parameterless constructor;
            /// otherwise CreateInstance or the cast throws. The returned list holds only math
            /// channels, and the caller appends it to the configuration.
            /// </summary>
            private System.Collections.Generic.IEnumerable<IDeviceChannel> GetMathChannels<T>(
                System.Collections.Generic.List<IDeviceChannel> channels,
                TImpExpInit impExpInit)
            {
                // Collects the result and is also the list searched for duplicates below, so
                // duplicates are detected only among the math channels built in this call.
                System.Collections.Generic.List<IDeviceChannel> mathChannel = new System.Collections.Generic.List<IDeviceChannel>();
                Recorder.Shared.Channels.RecorderMathChannel ch;

                foreach (TUnitDisplSettg unidis in impExpInit.UnitDisplSettg)
                {
                    // Entries whose header channel is not a math channel are skipped.
                    if (IsMathChannel(unidis.Header.Channel))
                    {
                        // A fresh instance is created for every math entry, even when it later
                        // only carries values into a channel that was already collected.
                        ch = (Recorder.Shared.Channels.RecorderMathChannel)Activator.CreateInstance(typeof(T));
                        // Activity, integration and integration dimension are resolved against the
                        // whole import structure, not just this entry, because those helpers
                        // receive impExpInit.
                        ch.Activ = IsChannelActiv(unidis, impExpInit);
                        ch.Number = GetChannelNumber(unidis.Header.Channel);
                        ch.IsIntegration = IsChannelIntegrated(unidis.Header.Channel, impExpInit);
                        // Zoom bounds are narrowed to float, and the comma digit count is narrowed
                        // to ushort.
                        ch.LowerZoom = (float)unidis.Data1.LowerZoom;
                        ch.UpperZoom = (float)unidis.Data1.UpperZoom;
                        ch.Unit = unidis.Data1.Dim;
                        ch.CommaDigits = (ushort)unidis.Data1.Komma;
                        ch.Name = unidis.Data1.Name;
                        ch.Mode = GetMathChannelMode(unidis, impExpInit);
                        ch.IntegrationDimension = GetIntegrationDimension(unidis.Header.Channel, impExpInit);

                        // Digital math channels get an empty unit and instead take the off and on
                        // texts from the same settings.
                        if (IsDigitalMathChannel(unidis.Header.Channel))
                        {
                            ch.Unit = string.Empty;
                            ch.OffText = unidis.Data1.DigTxtOff;
                            ch.OnText = unidis.Data1.DigTxtOn;
                        }

                        // Inactive entries are dropped entirely, so they neither add a channel nor
                        // overwrite one already collected.
                        if (ch.Activ)
                        {
                            // When an active channel with the same number is already collected and
                            // this entry is not of a special type, the later entry's values
                            // overwrite the earlier channel, so the last such entry wins. Special
                            // and Special2 entries skip the merge and are appended, so they can
                            // produce several channels with one number.
                            if (ExistsChannel(mathChannel, (int)ch.Number) &&
                                unidis.Header.ChType != ReadWinConsts.TUdsChType.uctSpecial &&
                                unidis.Header.ChType != ReadWinConsts.TUdsChType.uctSpecial2)
                            {
                                // The existing object in the list is updated in place, and the new
                                // instance ch is not added.
                                Recorder.Shared.Channels.RecorderMathChannel mch = (Recorder.Shared.Channels.RecorderMathChannel)(object)FindChannel(mathChannel, ch.Number);
                                // Activ is true at this point, because this block runs only for
                                // active entries.
                                mch.Activ = ch.Activ;
                                mch.IsIntegration = ch.IsIntegration;
                                mch.LowerZoom = ch.LowerZoom;
                                mch.UpperZoom = ch.UpperZoom;
                                mch.Unit = ch.Unit;
                                mch.CommaDigits = ch.CommaDigits;
                                mch.Name = ch.Name;
                                mch.Mode = ch.Mode;
                                mch.IntegrationDimension = ch.IntegrationDimension;

                                // For digital math entries, the empty unit and both state texts
                                // are carried over as well.
                                if (IsDigitalMathChannel(unidis.Header.Channel))
                                {
                                    mch.Unit = ch.Unit;
                                    mch.OffText = ch.OffText;
                                    mch.OnText = ch.OnText;
                                }
                            }
                            else
                            {
                                mathChannel.Add(ch);
                            }
                        }
                    }
                }
                return mathChannel;
            }

            /// <summary>
            /// Derives the math mode from the kind of channel. Digital math channels map their
            /// digital input type: pulse counters become DigitalCounter, operating time becomes
            /// DigitalOperationTime, and any other type becomes DigitalState.
            /// </summary>
            private Shared.Channels.RecorderMathChannel.MathChannelMode GetMathChannelMode(TUnitDisplSettg settg, TImpExpInit impExpInit)
            {
                if (IsDigitalMathChannel(settg.Header.Channel))
                {
                    Shared.Channels.RecorderDigitalChannel.DigitalInputTypes inputType = GetDigitalInputType(settg.Data1.DigFormat, settg, impExpInit);
                    switch (inputType)
                    {
                        case Shared.Channels.RecorderDigitalChannel.DigitalInputTypes.PulseCounter:
                            return Shared.Channels.RecorderMathChannel.MathChannelMode.DigitalCounter;

                        case Shared.Channels.RecorderDigitalChannel.DigitalInputTypes.OperationalTime:
                            return Shared.Channels.RecorderMathChannel.MathChannelMode.DigitalOperationTime;

                        default:
                            return Shared.Channels.RecorderMathChannel.MathChannelMode.DigitalState;

                    }
                }
                else
                {
                    // Analog math channels reuse the analog channel mode resolved from the header.
                    // Each listed mode maps to the math mode of the same name, EnvelopeCurve
                    // becomes Envelope, and any mode not listed falls back to Current.
                    Shared.Channels.RecorderAnalogChannel.AnalogChannelMode mode = GetAnalogChannelMode2(settg.Header, impExpInit);
                    switch (mode)
                    {
                        case Shared.Channels.RecorderAnalogChannel.AnalogChannelMode.Average:
                            return Shared.Channels.RecorderMathChannel.MathChannelMode.Average;

                        case Shared.Channels.RecorderAnalogChannel.AnalogChannelMode.Current:
                            return Shared.Channels.RecorderMathChannel.MathChannelMode.Current;

                        case Shared.Channels.RecorderAnalogChannel.AnalogChannelMode.Min:
                            return Shared.Channels.RecorderMathChannel.MathChannelMode.Min;

                        case Shared.Channels.RecorderAnalogChannel.AnalogChannelMode.Max:
                            return Shared.Channels.RecorderMathChannel.MathChannelMode.Max;

                        case Shared.Channels.RecorderAnalogChannel.AnalogChannelMode.EnvelopeCurve:
                            return Shared.Channels.RecorderMathChannel.MathChannelMode.Envelope;

                        default:
                            return Shared.Channels.RecorderMathChannel.MathChannelMode.Current;

                    }
                }
            }

        }

    }
}
