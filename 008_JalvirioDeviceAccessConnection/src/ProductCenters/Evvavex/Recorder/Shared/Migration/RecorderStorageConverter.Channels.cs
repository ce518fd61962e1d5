/*
 * Turns the records of a ReadWin import into recorder channels and values. Unit display settings
 * become analog or digital channel objects, stored analog records become value objects, and group
 * settings, integrated reports and the channel data matrix decide modes and activity. Raw ReadWin
 * channel numbers fall into analog, analog math, digital and digital math ranges that differ when
 * IsMemoM is set, and GetChannelNumber folds them into one recorder numbering. Duplicate checks
 * compare these folded numbers, while lookups in group and display settings use the raw numbers,
 * so the two must not be mixed. The concrete channel or value type comes from the caller's type
 * argument and is created by reflection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Channels;
using Jalvirio.DeviceAccess.Connection.Shared;
using Jalvirio.DeviceAccess.Connection.Shared.Channels;
using Jalvirio.DeviceAccess.Connection.Shared.Configuration;
using Jalvirio.DeviceAccess.Resources;
using AutoRanging;
using Microsoft.Deployment.Compression;
using Microsoft.Deployment.Compression.Cab;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration
{
    public partial class RecorderStorageConverter : IDisposable
    {
        #region Nested type: ReadWinValuesAndEvents

        private partial class ReadWinValuesAndEvents
        {
            /// <summary>
            /// Finds the first math channel in the configuration with this number and answers from
            /// its mode. The three digital modes give true; the five analog modes and any other
            /// mode give false. A number with no math channel gives true, so plain channels are not
            /// filtered out here.
            /// </summary>
            private bool ExistsDigitalReport(IDeviceConfiguration config, ushort channelNr)
            {
                foreach (IDeviceChannel channel in config.Channels)
                {
                    if (channel is RecorderMathChannel && ((RecorderMathChannel) channel).Number == channelNr)
                    {
                        switch (((RecorderMathChannel) channel).Mode)
                        {
                            case RecorderMathChannel.MathChannelMode.Average:
                            case RecorderMathChannel.MathChannelMode.Current:
                            case RecorderMathChannel.MathChannelMode.Min:
                            case RecorderMathChannel.MathChannelMode.Max:
                            case RecorderMathChannel.MathChannelMode.Envelope:
                                return false;
                            case RecorderMathChannel.MathChannelMode.DigitalState:
                            case RecorderMathChannel.MathChannelMode.DigitalCounter:
                            case RecorderMathChannel.MathChannelMode.DigitalOperationTime:
                                return true;
                            default:
                                return false;
                        }
                    }
                }
                return true;
            }
            /// <summary>
            /// Uses the same lookup as ExistsDigitalReport. Analog modes and the digital counter
            /// and operation time modes give true, while DigitalState and unknown modes give false;
            /// a number with no matching math channel gives true. GetAnalogValues uses this to drop
            /// values of math channels that hold no analog value.
            /// </summary>
            private bool ExistsAnalogValue(IDeviceConfiguration config, ushort channelNr)
            {
                foreach (IDeviceChannel channel in config.Channels)
                {
                    if (channel is RecorderMathChannel && ((RecorderMathChannel)channel).Number == channelNr)
                    {
                        switch (((RecorderMathChannel)channel).Mode)
                        {
                            case RecorderMathChannel.MathChannelMode.Average:
                            case RecorderMathChannel.MathChannelMode.Current:
                            case RecorderMathChannel.MathChannelMode.Min:
                            case RecorderMathChannel.MathChannelMode.Max:
                            case RecorderMathChannel.MathChannelMode.Envelope:
                                return true;
                            case RecorderMathChannel.MathChannelMode.DigitalState:
                                return false;
                            case RecorderMathChannel.MathChannelMode.DigitalCounter:
                            case RecorderMathChannel.MathChannelMode.DigitalOperationTime:
                                return true;
                            default:
                                return false;
                        }
                    }
                }
                return true;
            }
            /// <summary>
            /// Analog math modes give true, digital and unknown modes give false, and a number with
            /// no math channel gives true.
            /// </summary>
            private bool ExistsAnalogReport(IDeviceConfiguration config, ushort channelNr)
            {
                foreach (IDeviceChannel channel in config.Channels)
                {
                    if (channel is RecorderMathChannel && ((RecorderMathChannel)channel).Number == channelNr)
                    {
                        switch (((RecorderMathChannel)channel).Mode)
                        {
                            case RecorderMathChannel.MathChannelMode.Average:
                            case RecorderMathChannel.MathChannelMode.Current:
                            case RecorderMathChannel.MathChannelMode.Min:
                            case RecorderMathChannel.MathChannelMode.Max:
                            case RecorderMathChannel.MathChannelMode.Envelope:
                                return true;
                            case RecorderMathChannel.MathChannelMode.DigitalState:
                            case RecorderMathChannel.MathChannelMode.DigitalCounter:
                            case RecorderMathChannel.MathChannelMode.DigitalOperationTime:
                                return false;
                            default:
                                return false;
                        }
                    }
                }
                return true;
            }
            /// <summary>
            /// Builds one value object of type T for each stored analog record whose raw channel
            /// has group settings; records without group data are skipped. Fields come straight
            /// from the record. The flag bits then reshape value, minimum and maximum, and the
            /// value is kept only if its folded channel number is a channel of the configuration.
            /// </summary>
            private List<IDeviceValue> GetAnalogValues<T>(TImpExpInit impExpInit, IDeviceConfiguration config) where T : RecorderAnalogValue
            {
                List<IDeviceValue> values = new List<IDeviceValue>();
        
                for(int i = 0; i < this.AnalogValues.Count; i++)
                {
                    TGroupSettgData groupSettg = GetGroupData(impExpInit, AnalogValues[i].Data.Channel);
        
                    if(groupSettg != null)
                    {
                        // T needs a public parameterless constructor, or CreateInstance throws.
                        RecorderAnalogValue channelValue = (RecorderAnalogValue)Activator.CreateInstance(typeof(T));

                        channelValue.Mode = GetModeValue(AnalogValues[i].Data.Flags);
                        channelValue.ChannelNr = GetChannelNumber(AnalogValues[i].Data.Channel);
                        channelValue.GroupId = (ushort) groupSettg.GroupNr;
                        channelValue.MaxValue = (float)AnalogValues[i].Data.MaxValue;
                        channelValue.MinValue = (float)AnalogValues[i].Data.MinValue;
                        channelValue.Value = (float)AnalogValues[i].Data.InstantValue;
                        channelValue.TimeStamp = AnalogValues[i].Data.TDateTime;
                        channelValue.Limit = GetAnalogValueLimit(AnalogValues[i].Data.Flags);
                        channelValue.State = GetAnalogValueState(AnalogValues[i].Data.Flags);
                        channelValue.TimeUTCOffset = new TimeSpan(0);
                        channelValue.IsHour25 = AnalogValues[i].Data.AddHour;

                        // Only the first matching flag test applies, in the order 0x20, 0x40,
                        // 0x180, 0x80, 0x100. For flags 0x1A0 the 0x20 test wins, so the value
                        // becomes AvValue and minimum and maximum become 0. The 0x180 test must
                        // come before the single-bit tests; otherwise a record with both bits
                        // would take the 0x80 branch and its value would be replaced by the
                        // minimum.
                        if((AnalogValues[i].Data.Flags & 0x00000020) == 0x00000020)
                        {
                            channelValue.MinValue = 0;
                            channelValue.MaxValue = 0;
                            channelValue.Value = (float)AnalogValues[i].Data.AvValue;
                        } 
                        else if((AnalogValues[i].Data.Flags & 0x00000040) == 0x00000040)
                        {
                            channelValue.MinValue = 0;
                            channelValue.MaxValue = 0;
                        } 
                        else if((AnalogValues[i].Data.Flags & 0x00000180) == 0x00000180) // 384
                        {
                            // Both bits are set: minimum and maximum keep the record's values, and
                            // only the instant value is cleared.
                            channelValue.Value = 0;
                        }
                        else if((AnalogValues[i].Data.Flags & 0x00000080) == 0x00000080) // 128
                        {
                            // Only 0x80 is set: the minimum becomes the value and the maximum is
                            // cleared.
                            channelValue.MaxValue = 0;
                            channelValue.Value = channelValue.MinValue;
                        }
                        else if((AnalogValues[i].Data.Flags & 0x00000100) == 0x00000100) // 256
                        {
                            // Only 0x100 is set: the maximum becomes the value and the minimum is
                            // cleared.
                            channelValue.MinValue = 0;
                            channelValue.Value = channelValue.MaxValue;
                        }
        
                        // ExistsAnalogValue returns true for numbers without a math channel, so
                        // the second test is what requires the folded number to be a configured
                        // channel at all.
                        if(ExistsAnalogValue(config, channelValue.ChannelNr)
                            && config.Channels.Exists(delegate(IDeviceChannel c) { return c.Number == channelValue.ChannelNr; }))
                            values.Add(channelValue);
                    }
                }
                return values;
            }
            /// <summary>
            /// Builds digital channels of type T from active display settings of type uctDigital
            /// that lie outside the math ranges; inactive settings are dropped entirely. When a
            /// later active setting folds to a number already in the result, its properties
            /// overwrite the earlier channel's, so the last setting for a number wins and no second
            /// channel is added.
            /// </summary>
            private IEnumerable<IDeviceChannel> GetDigitalChannels<T>(List<IDeviceChannel> channels, TImpExpInit impExpInit)
            {
                List<IDeviceChannel> destination = new List<IDeviceChannel>();
        
                foreach(TUnitDisplSettg settg in impExpInit.UnitDisplSettg)
                {
                    if(settg.Header.ChType == ReadWinConsts.TUdsChType.uctDigital &&
                        !IsMathChannel(settg.Header.Channel))
                    {
                        RecorderDigitalChannel rc = (RecorderDigitalChannel)Activator.CreateInstance(typeof(T));
        
                        rc.Activ = IsChannelActiv(settg, impExpInit);
                        rc.Number = GetChannelNumber(settg.Header.Channel);
                        rc.Mode = GetDigitalInputType(settg.Data1.DigFormat, settg, impExpInit);
                        rc.Unit = settg.Data1.Dim;
                        rc.CommaDigits = (ushort)settg.Data1.Komma;
                        rc.Name = settg.Data1.Name;
                        rc.OffText = settg.Data1.DigTxtOff;
                        rc.OnText = settg.Data1.DigTxtOn;
                        // An on/off event carries no unit, so any dimension text from the settings
                        // is cleared.
                        if (rc.Mode == RecorderDigitalChannel.DigitalInputTypes.OnOffEvent)
                            rc.Unit = string.Empty;
        
                        if(rc.Activ)
                        {
                            if(ExistsChannel(destination, (int)rc.Number) &&
                                (settg.Header.ChType != ReadWinConsts.TUdsChType.uctSpecial &&
                                    settg.Header.ChType != ReadWinConsts.TUdsChType.uctSpecial2))
                            {
                                RecorderDigitalChannel dc = (RecorderDigitalChannel)FindChannel(destination, rc.Number);
        
                                dc.Activ = rc.Activ;
                                dc.Mode = rc.Mode;
                                dc.Unit = rc.Unit;
                                dc.CommaDigits = rc.CommaDigits;
                                dc.Name = rc.Name;
                                dc.OffText = rc.OffText;
                                dc.OnText = rc.OnText;
                            }
                            else
                                destination.Add(rc);
                        }
                    }
                }
                return destination;
            }
            /// <summary>
            /// Packs the DataAvail flags into an integer, with the first flag in bit 0, so x[0] ==
            /// 1 means only the first flag is set. Such a channel that also appears in a group is
            /// an on/off event. Otherwise a set first flag with DigFormat 1 means event plus
            /// operation time, and DigFormat alone decides the rest: 0 is a pulse counter, 1 is
            /// operational time, anything else is an on/off event. Example: flags true, false, true
            /// give x[0] = 5, so with DigFormat 1 the result is EventAndOperationTime.
            /// </summary>
            private RecorderDigitalChannel.DigitalInputTypes GetDigitalInputType(int flags, TUnitDisplSettg settg, TImpExpInit impExpInit)
            {
                BitArray bitArray = new BitArray(settg.Data1.DataAvail);
                Int32[] x = new Int32[1];
                bitArray.CopyTo(x, 0);
        
                if(x[0] == 1 && ExistsInGroup(settg.Header.Channel, impExpInit))
                    return RecorderDigitalChannel.DigitalInputTypes.OnOffEvent;
                else if(settg.Data1.DataAvail[0] && flags == 1)
                    return RecorderDigitalChannel.DigitalInputTypes.EventAndOperationTime;
                else
                {
                    switch(flags)
                    {
                        case 0:
                            return RecorderDigitalChannel.DigitalInputTypes.PulseCounter;
                        case 1:
                            return RecorderDigitalChannel.DigitalInputTypes.OperationalTime;
                        default:
                            return RecorderDigitalChannel.DigitalInputTypes.OnOffEvent;
                    }
                }
            }
            /// <summary>
            /// Compares against raw ReadWin channel numbers, not folded ones; an empty group list
            /// gives false.
            /// </summary>
            private bool ExistsInGroup(short channel, TImpExpInit impExpInit)
            {
                foreach(TGroupSettg settg in impExpInit.GroupSettg)
                {
                    if(settg.Data.Channel == channel)
                        return true;
                }
        
                return false;
            }
            /// <summary>
            /// Builds analog channels of type T from non-math display settings of type uctAnalog or
            /// uctAIntegr, counting only active settings whose mode is not None. A folded number
            /// already present in channels or in this result is not added again. Instead, when the
            /// new setting is a counter and either side is integrated, a non-counter channel there
            /// becomes InstantAndCounter. Example: an analog setting for channel 2 gives Current,
            /// then its uctAIntegr setting gives Counter, so channel 2 becomes InstantAndCounter.
            /// Only newly built channels are returned; matches in channels are changed in place.
            /// </summary>
            private IEnumerable<IDeviceChannel> GetAnalogChannels<T>(List<IDeviceChannel> channels, TImpExpInit impExpInit)
            {
                var destination = new List<IDeviceChannel>();
                foreach (TUnitDisplSettg settg in impExpInit.UnitDisplSettg)
                {
                    var header = settg.Header;
                    var data = settg.Data1;
                    if (header.ChType == ReadWinConsts.TUdsChType.uctAnalog || header.ChType == ReadWinConsts.TUdsChType.uctAIntegr)
                    {
                        if (!IsMathChannel(header.Channel))
                        {
                            var ac = (RecorderAnalogChannel) Activator.CreateInstance(typeof (T));

                            ac.Activ = IsChannelActiv(settg, impExpInit);
                            ac.Number = GetChannelNumber(header.Channel);
                            ac.ChannelMode = GetAnalogChannelMode2(header, impExpInit);
                            ac.InputType = GetAnalogInputType(header.Channel);
                            ac.IsIntegration = IsChannelIntegrated(header.Channel, impExpInit);
                            ac.LowerZoom = (float) data.LowerZoom;
                            ac.UpperZoom = (float) data.UpperZoom;
                            ac.Unit = data.Dim;
                            ac.CommaDigits = (ushort) data.Komma;
                            ac.Name = data.Name;
                            ac.IntegrationDimension = GetIntegrationDimension(header.Channel, impExpInit);

                            if (ac.Activ && ac.ChannelMode != RecorderAnalogChannel.AnalogChannelMode.None)
                            {
                                if (ExistsChannel(channels, (int) ac.Number))
                                {
                                    var dc = (RecorderAnalogChannel) FindChannel(channels, ac.Number);

                                    if (dc.ChannelMode != RecorderAnalogChannel.AnalogChannelMode.Counter && 
                                        ac.ChannelMode == RecorderAnalogChannel.AnalogChannelMode.Counter &&
                                        (dc.IsIntegration || ac.IsIntegration))
                                    {
                                        dc.ChannelMode = RecorderAnalogChannel.AnalogChannelMode.InstantAndCounter;
                                    }
                                }
                                else if (ExistsChannel(destination, (int) ac.Number))
                                {
                                    var dc = (RecorderAnalogChannel) FindChannel(destination, ac.Number);

                                    if (dc.ChannelMode != RecorderAnalogChannel.AnalogChannelMode.Counter &&
                                        ac.ChannelMode == RecorderAnalogChannel.AnalogChannelMode.Counter &&
                                        (dc.IsIntegration || ac.IsIntegration))
                                    {
                                        dc.ChannelMode = RecorderAnalogChannel.AnalogChannelMode.InstantAndCounter;
                                    }
                                }
                                else
                                    destination.Add(ac);
                            }
                        }
                    }
                }
                return destination;
            }
            /// <summary>
            /// With the first flag [0,0] set and the raw channel in no group, row 0 is ignored, and
            /// the channel is active only if a flag in a later row is set. Otherwise any set flag
            /// anywhere makes it active. Example: only [0,0] set gives false without a group entry
            /// and true with one.
            /// </summary>
            private Boolean IsChannelActiv (TUnitDisplSettg settg, TImpExpInit impExpInit)
            {
                if (settg.Data1.DataAvailAnlg[0, 0] &&
                    !impExpInit.GroupSettg.Exists(delegate (TGroupSettg g) { return g.Data.Channel == settg.Header.Channel; }))
                {
                    for (int i = 1; i <= settg.Data1.DataAvailAnlg.GetUpperBound(0); i++)
                    {
                        for (int n = 0; n <= settg.Data1.DataAvailAnlg.GetUpperBound(1); n++)
                        {
                            if (settg.Data1.DataAvailAnlg[i, n])
                                return true;
                        }
                    }
                    return false;
                }
                else
                {
                    for (int i = 0; i <= settg.Data1.DataAvailAnlg.GetUpperBound(0); i++)
                    {
                        for (int n = 0; n <= settg.Data1.DataAvailAnlg.GetUpperBound(1); n++)
                        {
                            if (settg.Data1.DataAvailAnlg[i, n])
                                return true;
                        }
                    }
                    return false;
                }
            }
            /// <summary>
            /// Returns the dimension of the first uctAIntegr setting for this raw channel, or an
            /// empty string if there is none.
            /// </summary>
            private string GetIntegrationDimension(short channelNr, TImpExpInit impExpInit)
            {
                foreach (TUnitDisplSettg settg in impExpInit.UnitDisplSettg)
                {
                    if (settg.Header.Channel == channelNr &&
                        settg.Header.ChType == ReadWinConsts.TUdsChType.uctAIntegr)
                        return settg.Data1.Dim;
                }
                return string.Empty;
            }
            /// <summary>
            /// True if a uctAIntegr setting exists for the raw channel; otherwise the answer
            /// depends on whether integrated values were recorded for it.
            /// </summary>
            private bool IsChannelIntegrated(short channelNr, TImpExpInit impExpInit)
            {
                foreach (TUnitDisplSettg settg in impExpInit.UnitDisplSettg)
                {
                    if (settg.Header.Channel == channelNr &&
                        settg.Header.ChType == ReadWinConsts.TUdsChType.uctAIntegr)
                        return true;
                }
                return this.ExistsIntegratedValues(channelNr);
            }
            /// <summary>
            /// A null or empty IntegratedChannels list counts as no integration.
            /// </summary>
            private bool ExistsIntegratedValues(short channel)
            {
                if (this.IntegratedChannels != null && this.IntegratedChannels.Count > 0)
                    return this.IntegratedChannels.Exists(delegate(int c) { return c == channel; });
                return false;
            }
            private bool ExistsChannel(List<IDeviceChannel> channels, List<IDeviceChannel> destination, int channelNumber)
            {
                return ExistsChannel(channels, channelNumber) || ExistsChannel(destination, channelNumber);
            }
            private bool ExistsChannel(List<IDeviceChannel> channels, int channelNumber)
            {
                if (channels != null && channels.Count > 0)
                    return channels.Exists(delegate(IDeviceChannel c) { return c.Number == channelNumber; } );
                return false;
            }
            /// <summary>
            /// Returns the first channel with the number, or null. Callers use it only after
            /// ExistsChannel has found one, because they cast and dereference the result.
            /// </summary>
            private IDeviceChannel FindChannel(List<IDeviceChannel> channels, int channelNumber)
            {
                if (channels != null && channels.Count > 0)
                    return channels.Find(delegate(IDeviceChannel c) { return c.Number == channelNumber; });
                return null;
            }
            /// <summary>
            /// Only raw numbers 40 to 999 count as math inputs; every other number, including the
            /// digital ranges, gives Off.
            /// </summary>
            private RecorderAnalogChannel.AnalogInputType GetAnalogInputType(short channelNumber)
            {
                if (channelNumber >= 40 && channelNumber < 1000)
                    return RecorderAnalogChannel.AnalogInputType.Math;
                return RecorderAnalogChannel.AnalogInputType.Off;
            }
            /// <summary>
            /// Ranges by raw number without IsMemoM: analog below 6, analog math 6 to 999, digital
            /// 1000 to 1003, digital math 1003 to 1099. With IsMemoM: analog below 40, analog math
            /// 40 to 999, digital 1000 to 1013, digital math 1014 to 1099. Numbers from 1100 up
            /// fall in no range.
            /// </summary>
            private bool IsMathChannel(short channelNumber)
            {
                return this.IsAnalogMathChannel(channelNumber) || this.IsDigitalMathChannel(channelNumber);
            }
            private bool IsAnalogMathChannel(short channelNumber)
            {
                if (!this.IsMemoM)
                    return channelNumber >= 6 && channelNumber < 1000;
                return channelNumber >= 40 && channelNumber < 1000;
            }
            private bool IsAnalogChannel(short channelNumber)
            {
                if (!this.IsMemoM)
                    return channelNumber < 6;
                return channelNumber < 40;
            }
            private bool IsDigitalChannel(short channelNumber)
            {
                if (!this.IsMemoM)
                    return channelNumber >= 1000 && channelNumber <= 1003;
                return channelNumber >= 1000 && channelNumber < 1014;
            }
            /// <summary>
            /// Without IsMemoM, the lower bound 1003 overlaps the digital range. GetChannelNumber
            /// tests digital math first, so 1003 is folded as digital math.
            /// </summary>
            private bool IsDigitalMathChannel(short channelNumber)
            {
                if (!this.IsMemoM)
                    return channelNumber >= 1003 && channelNumber < 1100;
                return channelNumber >= 1014 && channelNumber < 1100;
            }
            /// <summary>
            /// Folds a raw number into the recorder numbering: analog channels keep their number,
            /// digital channels follow the analog ones, and math channels come after those. Without
            /// IsMemoM, 1001 gives 1 + 6 = 7, analog math 7 gives 1 + 9 = 10, and digital math 1004
            /// gives 4 + 9 = 13. With IsMemoM, 1005 gives 45, 41 gives 55 and 1014 gives 68.
            /// Numbers in no range are returned unchanged.
            /// </summary>
            private ushort GetChannelNumber(int channelNumber)
            {
                if (this.IsDigitalMathChannel((short)channelNumber))
                {
                    channelNumber -= 1000;
                    return (ushort) (!this.IsMemoM ? channelNumber + 6 + 3 : channelNumber + 40 + 14);
                }
                else if (this.IsDigitalChannel((short)channelNumber))
                {
                    channelNumber -= 1000;
                    return (ushort)(!this.IsMemoM ? channelNumber + 6 : channelNumber + 40);
                }
                else if (this.IsAnalogMathChannel((short)channelNumber))
                {
                    channelNumber -= !this.IsMemoM ? 6 : 40;
                    return (ushort) (!this.IsMemoM ? channelNumber + 6 + 3 : channelNumber + 40 + 14);
                }
                else if (this.IsAnalogChannel((short)channelNumber))
                {
                    return (ushort) channelNumber;
                }
                return (ushort) channelNumber;
            }
            /// <summary>
            /// Decides the mode from the display flags in priority order. No first DataAvail flag
            /// gives Current, then [0,1] gives Average, [0,2] with [0,3] gives EnvelopeCurve, [0,2]
            /// gives Min, [0,3] gives Max and [0,0] gives Current. After that an integrated report
            /// for channelNr gives Counter, and Current otherwise. A null settings object throws
            /// NullReferenceException.
            /// </summary>
            private RecorderAnalogChannel.AnalogChannelMode GetAnalogChannelMode(TUnitDisplSettg settg, int channelNr)
            {
                if (settg == null)
                    throw new NullReferenceException("GetAnalogChannelMode settg == null!");
                if (!settg.Data1.DataAvail[0])
                    return RecorderAnalogChannel.AnalogChannelMode.Current;
                else if (settg.Data1.DataAvailAnlg[0, 1])
                    return RecorderAnalogChannel.AnalogChannelMode.Average;
                else if (settg.Data1.DataAvailAnlg[0, 2] && settg.Data1.DataAvailAnlg[0, 3])
                    return RecorderAnalogChannel.AnalogChannelMode.EnvelopeCurve;
                else if (settg.Data1.DataAvailAnlg[0, 2])
                    return RecorderAnalogChannel.AnalogChannelMode.Min;
                else if (settg.Data1.DataAvailAnlg[0, 3])
                    return RecorderAnalogChannel.AnalogChannelMode.Max;
                else if (settg.Data1.DataAvailAnlg[0, 0])
                    return RecorderAnalogChannel.AnalogChannelMode.Current;
                else if (this.IntegratedReports.ContainsKey(channelNr))
                    return RecorderAnalogChannel.AnalogChannelMode.Counter;
                return RecorderAnalogChannel.AnalogChannelMode.Current;
            }
            /// <summary>
            /// Picks the mode in three stages. A uctAIntegr channel with an integrated report and a
            /// digital report in the channel data matrix is a counter. Otherwise the first group
            /// entry with ChType 0 for the raw channel decides by its DataType, where 0 to 6 give
            /// Average, Current, Min, Max, EnvelopeCurve, Counter and InstantAndCounter; a DataType
            /// outside that range moves on to the next entry. Failing that, recorded analog
            /// measurements or reports give Current, and None remains, which makes
            /// GetAnalogChannels skip the channel.
            /// </summary>
            private RecorderAnalogChannel.AnalogChannelMode GetAnalogChannelMode2(TUnitDisplSettgHeader channelHeader, TImpExpInit impExpInit)
            {
                // Integration only
                if (channelHeader.ChType == ReadWinConsts.TUdsChType.uctAIntegr &&
                    this.IntegratedReports.ContainsKey(channelHeader.Channel) &&
                    this.ChannelDataMatrix.Exists(d => d.IsDigitalReport && d.ChannelNumber == channelHeader.Channel))
                {
                    return RecorderAnalogChannel.AnalogChannelMode.Counter;
                }
                
                foreach (TGroupSettg groupSettg in impExpInit.GroupSettg)
                {
                    if (groupSettg.Data.ChType == 0 &&
                        groupSettg.Data.Channel == channelHeader.Channel)
                    {
                        switch (groupSettg.Data.DataType)
                        {
                            case 0:
                                return RecorderAnalogChannel.AnalogChannelMode.Average;
                            case 1:
                                return RecorderAnalogChannel.AnalogChannelMode.Current;
                            case 2:
                                return RecorderAnalogChannel.AnalogChannelMode.Min;
                            case 3:
                                return RecorderAnalogChannel.AnalogChannelMode.Max;
                            case 4:
                                return RecorderAnalogChannel.AnalogChannelMode.EnvelopeCurve;
                            case 5:
                                return RecorderAnalogChannel.AnalogChannelMode.Counter;
                            case 6:
                                return RecorderAnalogChannel.AnalogChannelMode.InstantAndCounter;
                        }
                    }
                }

                if (this.ChannelDataMatrix.Exists(d => d.ChannelNumber == channelHeader.Channel && d.IsAnalogMeasurement) ||
                    this.ChannelDataMatrix.Exists(d => d.ChannelNumber == channelHeader.Channel && d.IsAnalogReport))
                {
                    return RecorderAnalogChannel.AnalogChannelMode.Current;
                }
                
                return RecorderAnalogChannel.AnalogChannelMode.None;
            }

        }

        #endregion
    }
}
