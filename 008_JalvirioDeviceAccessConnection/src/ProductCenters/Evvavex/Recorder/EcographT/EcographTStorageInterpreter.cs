/*
 * Reads ET recorder mass-storage data through an EndianBinaryReader by overriding
 * RecorderStorageInterpreter hooks. IsConfigurationKnown checks the program prefix,
 * ParseConfiguration builds an EcographTConfiguration from typed config blocks, and
 * ParseRecordDataBlock turns one data block into values, analysis reports and text messages. The
 * configuration has to be parsed first, because every data-set reader looks up groups, channels
 * and the Max counts in it to know how many bytes each entry occupies. Within a data block, a
 * running tick counter starts at the block's begin time, is advanced by each entry's time delta,
 * and is stamped on every value. Both parse methods reposition the stream in finally blocks, so
 * the next block is read from a fixed offset even after a failure.
 */
namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT
{
  using System;
  using System.Collections.Generic;
  using System.IO;

  using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT.Channels;
  using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT.Configuration;
  using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT.Messages;
  using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT.Reports;
  using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared;
  using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Channels;
  using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;
  using Jalvirio.DeviceAccess.Connection.Shared.MassStorage;
  using Jalvirio.DeviceAccess.Connection.Shared.Messages;
  using Jalvirio.DeviceAccess.Connection.Shared.Reports;
  using Jalvirio.Shared.IO;
  using Jalvirio.DeviceAccess.Connection.Shared.Configuration;
  using Jalvirio.DeviceAccess.Connection.Shared.ErrorHandling;
  using Jalvirio.DeviceAccess.Connection.Shared.Channels;
  using Jalvirio.Shared.Logging;
  using static Jalvirio.DeviceAccess.Connection.Shared.DeviceRecordData;
  using Jalvirio.DeviceAccess.Common;

  using Codes = Jalvirio.DeviceAccess.Common.DeviceAccessCodes;

  /// <summary>
  /// Class describing ecographT storage interpreter
  /// </summary>
  public class EcographTStorageInterpreter : RecorderStorageInterpreter
  {
    #region overrides

    /// <summary>
    /// Returns ProgramName
    /// </summary>
    protected override string GetProgramName()
    {
      // Compared as a prefix against the ProgramInfo string in IsConfigurationKnown, so any
      // ProgramInfo that starts with this value is accepted.
      return "ET";
    }

    /// <summary>
    /// Returns true if record data config is ok
    /// </summary>
    protected override bool IsConfigurationKnown(EndianBinaryReader br)
    {
      // Reads a 3-byte block header: a control byte plus a UInt16 block length that is discarded.
      // Only a Basic block can identify the device, and any other type means not known. The reader
      // is left advanced in either case.
      var configCtrl = (RecorderBlockHeader.ConfigControlChars)br.ReadByte();
      br.ReadUInt16();
      if (configCtrl != RecorderBlockHeader.ConfigControlChars.Basic)
      {
        return false;
      }

      // Reads just the leading fields, in the same layout GetBasicConfiguration uses: strings of
      // 8, 15 and 13 bytes, then a 62-byte wide tag. Only ProgramInfo is consulted afterwards.
      var basicConfig = new EcographTConfiguration
                          {
                            ProgramInfo = ReadString(br, 8),
                            Version = ReadString(br, 15),
                            SerialNumber = ReadString(br, 13),
                            Tag = ReadWideString(br, 62)
                          };

      // A null or empty ProgramInfo fails before StartsWith is reached.
      return !string.IsNullOrEmpty(basicConfig.ProgramInfo) && basicConfig.ProgramInfo.StartsWith(this.GetProgramName());
    }

    /// <summary>
    /// Returns mass storage parse configuration
    /// </summary>
    protected override MassStorageQuality ParseConfiguration(EndianBinaryReader br, out IDeviceConfiguration config)
    {
      // Starts with an empty configuration so the out parameter is set on every return path,
      // including the damaged and exception ones.
      config = new EcographTConfiguration();
      // Declared outside try so the finally can use it; if reading fails before it is assigned,
      // the finally seeks to offset 0.
      ushort configLength = 0;

      try
      {
        var startPos = br.BaseStream.Position;
        // The checksum is checked before the header is parsed; a bad checksum returns
        // MassStorageDamaged without reading the tag.
        if (!this.IsConfigurationChecksumValid(br))
        {
          Logger.Error("Can't read configuration -> crc is invalid", Codes.MassStorageInterpreterParseConfigurationError);
          return MassStorageQuality.MassStorageDamaged;
        }

        // The header is three UInt16 fields: tag, configuration id and total configuration length.
        // Only tags 0xFE01 and 0xFE02 are accepted.
        var dataTag = br.ReadUInt16();
        ushort configId = br.ReadUInt16();
        configLength = br.ReadUInt16();
        if (dataTag != 0xFE01 && dataTag != 0xFE02)
        {
          Logger.Error("Invalid configuration data block start tag.", Codes.MassStorageInterpreterParseConfigurationError);
          return MassStorageQuality.MassStorageDamaged;
        }

        // Read Config Blocks
        var list = new List<RecorderBlockHeader.ConfigControlChars>();
        // Loops while the position is before startPos + configLength - 6; for example, startPos 0
        // and configLength 500 stop the loop at position 494. Each pass reads one 3-byte block
        // header and dispatches on its type.
        while (br.BaseStream.Position < startPos + configLength - 6) 
        {
          var configControlChar = (RecorderBlockHeader.ConfigControlChars)br.ReadByte();
          br.ReadUInt16(); // blockLength

          // Each block type is dispatched only once, because the type-specific readers rewind over
          // the header and consume every consecutive block of that type themselves. A repeated
          // type, or an unknown one that matches no case, falls through to the
          // end-of-configuration check.
          if (!list.Contains(configControlChar))
          {
              list.Add(configControlChar);

              switch (configControlChar)
              {
                  case RecorderBlockHeader.ConfigControlChars.Basic:
                      // readHeader is false because the header was already consumed above. The
                      // result replaces config, so the Basic block has to come before channel,
                      // group and message blocks; anything added earlier would be lost with the
                      // replaced object, and the readers would take their counts from the initial
                      // configuration.
                      var cfg = this.GetBasicConfiguration(br, configId, false);
                      config = cfg;
                      if (cfg == null) return MassStorageQuality.MassStorageDamaged;
                      continue;
                  case RecorderBlockHeader.ConfigControlChars.Analog:
                      // The as cast yields null when config is not an EcographTConfiguration; the
                      // channel reader turns that into a DeviceClientException, which the catch
                      // below reports as damage.
                      config.Channels.AddRange(this.GetAnalogChannels(br, config as EcographTConfiguration));
                      continue;
                  case RecorderBlockHeader.ConfigControlChars.Digital:
                      config.Channels.AddRange(this.GetDigitalChannels(br, config as EcographTConfiguration));
                      continue;
                  case RecorderBlockHeader.ConfigControlChars.Math:
                      config.Channels.AddRange(this.GetMathChannels(br, config as EcographTConfiguration));
                      continue;
                  case RecorderBlockHeader.ConfigControlChars.Group:
                      ((EcographTConfiguration)config).Groups.AddRange(this.GetGroups(br, config as EcographTConfiguration));
                      continue;
                  case RecorderBlockHeader.ConfigControlChars.Message:
                      ((EcographTConfiguration)config).Messages.AddRange(this.GetMessages(br, config as EcographTConfiguration));
                      continue;
              }
          }

          // Reached only when the switch did not dispatch the block, since every case ends in
          // continue. If the reader sits at the end marker, parsing succeeds; otherwise the rest
          // cannot be located and the configuration is reported as damaged.
          if (this.IsConfigurationEndPosition(br))
          {
              return MassStorageQuality.Ok;
          }

          // not the end of configuration
          Logger.Error("Can't find next configuration block to read! Skip it...", Codes.MassStorageInterpreterParseConfigurationError);
          return MassStorageQuality.MassStorageDamaged;
        }

        // Also reached when the loop bound is passed without an end marker, for example when the
        // last dispatched reader ends exactly at the bound.
        return MassStorageQuality.Ok;
      }
      catch (Exception ex)
      {
        // Any exception while parsing is logged and reported as MassStorageDamaged instead of
        // propagating.
        Logger.Error("Exception occured in ParseConfiguration! File: " + ((FileStream)br.BaseStream).Name, Codes.MassStorageInterpreterParseConfigurationError, ex);
        return MassStorageQuality.MassStorageDamaged;
      }
      finally 
      {
          // Runs on every exit path and seeks to the absolute offset configLength from the stream
          // start, so the caller continues from there whatever the outcome.
          br.Seek(configLength, SeekOrigin.Begin);
      }
    }

    /// <summary>
    /// Returns mass storage record data block parse configuration
    /// </summary>
    protected override MassStorageQuality ParseRecordDataBlock(EndianBinaryReader br, DateTime startTime, DateTime stopTime, MassStorageDeviceRecordData recordData, IDeviceConfiguration deviceConfig)
    {
      // The block start is remembered so the finally can jump to dataBlockBase + dbLength no
      // matter how far parsing got.
      var dataBlockBase = br.BaseStream.Position;
      MassStorageQuality retQuality = MassStorageQuality.Ok;

      // Fixed 8-byte header of four UInt16 fields: tag, block id, length in bytes counted from the
      // block start, and crc.
      var dataTag = br.ReadUInt16();
      ushort blockId = br.ReadUInt16();
      ushort dbLength = br.ReadUInt16(); // length in byte
      ushort crc = br.ReadUInt16();

      try
      {
        // Only tag 0xFE04 marks a data block; on rejection the finally still skips the whole
        // declared length.
        if (dataTag != 0xFE04)
        {
            Logger.Error("Invalid data block start tag.", Codes.MassStorageInterpreterParseConfigurationError);
          return MassStorageQuality.MassStorageDamaged;
        }

        ushort configId = (ushort)deviceConfig.Id;
        // Object initializers assign in the written order, so Begin, End and the groups are read
        // from the stream in exactly that order; reordering these lines changes which bytes each
        // field gets.
        var db = new EcographTDataBlock(blockId)
        {
          ConfigurationId = deviceConfig.Id, 
          DeviceConfiguration = deviceConfig,
          Begin = this.GetRecordTime(br, deviceConfig),
          End = this.GetRecordTime(br, deviceConfig),
          Groups = this.GetRecordGroups(br, deviceConfig, out configId), 
          StartPosition = dataBlockBase,
          Length = dbLength,
          File = ((FileStream)br.BaseStream).Name
        };

        // Blocks outside the requested time window return Ok without being added, and the finally
        // moves past them.
        if (!this.ExitsRecordData(db.Begin, db.End, startTime, stopTime))
        {
          return MassStorageQuality.Ok;
        }

        // 1800-01-01 serves as the unset marker for recordData.Begin, so the first accepted block
        // sets it; later blocks only move Begin earlier and End later.
        if (recordData.Begin.CompareTo(new DateTime(1800, 1, 1)) == 0 || db.Begin.CompareTo(recordData.Begin) < 0)
        {
          recordData.Begin = db.Begin;
        }

        if (db.End.CompareTo(recordData.End) > 0)
        {
          recordData.End = db.End;
        }

        recordData.DataBlock.Add(db);

        // bit 0: DatsStandardTime, Bit 1: User logged, Bit 2: Data set repeating transmission,
        // bit 6,7: zones of EditTextMessages (zone 0=sys,1=single txt,2=counter,3=ref txt)
        var controlFlag = br.ReadByte();
        // Bit 0 set means not standard time, and that inverted flag is later passed on as
        // isHour25. For example, controlFlag 0x03 gives IsStandardTime false and IsUserLogged
        // true.
        db.IsStandardTime = !((controlFlag & 0x01) == 0x01);
        db.IsUserLogged = (controlFlag & 0x02) == 0x02;
        
        // The crc check happens after the control byte. On failure the block stays in recordData
        // but is marked damaged, and that quality is returned.
        if (!this.IsRecordDataChecksumValid(br, db))
        {
            Logger.Error("Invalid data block crc.", Codes.MassStorageInterpreterParseConfigurationError);
          return db.Quality = MassStorageQuality.MassStorageDamaged;
        }

        // The optional user section is two strings, each prefixed by a one-byte length.
        if (db.IsUserLogged)
        {
          byte userIdLength = br.ReadByte();
          db.UserId = ReadString(br, userIdLength);
          byte userNameLength = br.ReadByte();
          db.UserName = ReadString(br, userNameLength);
        }

        // TimeSpan is reused as a running tick count starting at the block begin;
        // ReadRecordDataSet adds each entry's delta to it, and values are stamped with the current
        // count.
        db.TimeSpan = db.Begin.Ticks;

        // read data block set until EndDataBlock or EndMemory
        while (br.BaseStream.Position < dataBlockBase + dbLength && (dataBlockBase + dbLength) - br.BaseStream.Position > 8)
        {
          // Data sets are read while more than 8 bytes remain before the block end; with base 1000
          // and length 200, reading stops once the position reaches 1192. A false result or a
          // quality other than Ok ends the block and returns that quality.
          var result = ReadRecordDataSet(br, db, deviceConfig);
          if (!result || db.Quality != MassStorageQuality.Ok)
          {
              Logger.Error("Key while reading record data set. Position: " + br.BaseStream.Position + " DataBlock Begin: " + db.StartPosition, Codes.MassStorageInterpreterParseConfigurationError);
            return db.Quality;
          }
        }
      }
      catch (Exception ex)
      {
          // Unlike ParseConfiguration, exceptions here are logged and rethrown as
          // DeviceClientException; the finally still repositions the stream first.
          Logger.Error("Exception occured in ParseRecordDataBlock! File: " + ((FileStream)br.BaseStream).Name, Codes.MassStorageInterpreterParseConfigurationError, ex);
          throw new DeviceClientException(Codes.MassStorageInterpreterParseConfigurationError, DeviceAccessCatgories.MassStorage, "Exception occured in ParseConfiguration! File: " + ((FileStream)br.BaseStream).Name);
      }
      finally 
      {
          // Runs on every exit path, so the next block starts at the declared end even after an
          // early return or a partial parse.
          br.BaseStream.Position = dataBlockBase + dbLength;
      }
      return retQuality;
    }

    /// <summary>
    /// Returns basic configuration
    /// </summary>
    protected override RecorderBasicConfiguration GetBasicConfiguration(EndianBinaryReader br, ushort configId, bool readHeader)
    {
      // With readHeader true, the 3-byte block header is consumed and checked here;
      // ParseConfiguration passes false because it has already read it.
      if (readHeader)
      {
        var configCtrl = (RecorderBlockHeader.ConfigControlChars)br.ReadByte();
        br.ReadUInt16();
        if (configCtrl != RecorderBlockHeader.ConfigControlChars.Basic)
        {
          return null;
        }
      }

      // Field order mirrors the Basic block layout byte for byte. The Max counts and name lengths
      // read here size every later channel, group and message block, and the Max counts also
      // define the channel number ranges used for reports.
      var result = new EcographTConfiguration
                     {
                       Id = configId, 
                       ProgramInfo = ReadString(br, 8),
                       Version = ReadString(br, 15),
                       SerialNumber = ReadString(br, 13),
                       Tag = this.ReadDeviceTag(br),
                       MaxAnalogChannelCount = br.ReadUInt16(),
                       MaxDigitalChannelCount = br.ReadUInt16(),
                       MaxMathChannelCount = br.ReadUInt16(),
                       MaxRelaisCount = br.ReadUInt16(),
                       MaxMessagesCount = br.ReadUInt16(),
                       MaxGroupsCount = br.ReadUInt16(),
                       MaxChannelsPerGroup = br.ReadUInt16(),
                       UnitNameLength = br.ReadByte(),
                       ChannelNameLength = br.ReadByte(),
                       ChannelDescLength = br.ReadByte(),
                       DimensionLength = br.ReadByte(),
                       GroupLength = br.ReadByte(),
                       OnOffLength = br.ReadByte(),
                       TimeLength = br.ReadByte(),
                       Option = br.ReadByte(),
                       Flag = br.ReadByte()
                     };
      return result;
    }

    #endregion overrides

    #region private

    /// <summary>
    /// Reads one framed data set into the data block, appending messages, analysis reports and
    /// values. Returns false only for an unknown payload kind and signals a length mismatch through
    /// Quality instead.
    /// </summary>
    private bool ReadRecordDataSet(EndianBinaryReader br, RecorderDataBlockBase dataBlockBase, IDeviceConfiguration deviceConfig)
    {
      // A data set is framed by the same length value at its start and end; GetRecordDataLength
      // reads that value and fills dsControlChar through ref.
      var dataSetStart = br.BaseStream.Position;
      byte dsControlChar = 0;
      var dsLength = this.GetRecordDataLength(br, ref dsControlChar);

      var dataSetEnd = br.BaseStream.Position;
      // Entries are read until dsLength bytes past the leading length field are consumed. Each
      // entry is a time delta, a control byte and a payload chosen by that byte.
      while (br.BaseStream.Position < dataSetEnd + dsLength)
      {
        try 
        {
          // read controlChar and timestamp delta
          byte myDsControlChar = 0;
          // 1000 * 10000 is the tick count of one second (10,000 ticks per millisecond), so the
          // delta is in seconds. For example, deltas of 5 and 10 from a 10:00:00 begin stamp
          // entries at 10:00:05 and 10:00:15.
          long timeStamp = 1000L * 10000 * this.GetRecordTimeSpan(br, ref myDsControlChar);
          dataBlockBase.TimeSpan += timeStamp;

          // read data set control byte
          var actualDsControlChar = br.ReadByte();
          // Exact key values are tested first; TextMessage and ConstTextMessage read no payload
          // here.
          switch ((RecorderDataBlockBase.RecordDataControlKeys)actualDsControlChar)
          {
              case RecorderDataBlockBase.RecordDataControlKeys.TextMessage:
              case RecorderDataBlockBase.RecordDataControlKeys.ConstTextMessage:
                break;
              case RecorderDataBlockBase.RecordDataControlKeys.TextMessage1:
                {
                  // holt mir textmessage aus date block ...lese mögliche flags und rufe unterfunktion auf ...
                  var textMessage = this.GetTextMessage(br, deviceConfig);
                  // Messages that are null or whose time fails IsValidDateTime are dropped; their
                  // bytes are consumed either way.
                  if (textMessage != null && this.IsValidDateTime(textMessage))
                  {
                      dataBlockBase.Messages.Add(textMessage);
                  }
                  break;
                }
              default:
                {
                    // Analyse, Analysewerte und dig+analogWerte
                    var actualDsCtrlChar = (RecorderDataBlockBase.RecordDataControlKeys)(byte)(actualDsControlChar & 0xF0);
                  switch (actualDsCtrlChar)
                  {
                    case RecorderDataBlockBase.RecordDataControlKeys.Analysis:
                      {
                        // dsControlChar entspricht immer dem DS-ControlByte des data-Sets der Analysewerte
                        // ermittle die Analysewerte zur gruppe im Controlbyte -> in dsControlChar
                        dataBlockBase.Reports.AddRange(this.GetAnalysisReports(br, (ushort)(dsLength - myDsControlChar - 1), actualDsControlChar, !dataBlockBase.IsStandardTime, deviceConfig));
                        break;
                      }
                    case RecorderDataBlockBase.RecordDataControlKeys.DigitalAnalog:
                      {
                        // holt mir die anlog+ dig + math werte
                        dataBlockBase.Values.AddRange(this.GetAnalogDigitalMathValues(br, actualDsControlChar, dataBlockBase.TimeSpan, !dataBlockBase.IsStandardTime, deviceConfig));
                        break;
                      }
                    default:
                        // An unknown high nibble leaves no way to know the payload length, so the
                        // block is marked damaged and false stops the caller's loop.
                        dataBlockBase.Quality = MassStorageQuality.MassStorageDamaged;
                        Logger.Error("ReadRecordDataSet: Unknown dsControlChar! Position: " + br.BaseStream.Position + " Record data set begin: " + dataSetStart);
                        return false;
                  }

                  break;
                }
          }
        }
        catch (Exception ex)
        {
            // Any exception inside an entry is rethrown as DeviceClientException carrying only the
            // original message.
            Logger.Error(String.Format("Exception occured in ReadRecordDataSet! Position: {0} Record data set begin: {1}", br.BaseStream.Position, dataSetStart), Codes.MassStorageInterpreterParseConfigurationError, ex);
            throw new DeviceClientException(Codes.MassStorageInterpreterParseConfigurationError, DeviceAccessCatgories.MassStorage, ex.Message);
        }
      }

      // The trailing length must equal the leading one. A mismatch marks the block damaged but
      // still returns true, and the caller stops because Quality has changed.
      var end = this.GetRecordDataLength(br, ref dsControlChar);
      if (dsLength != end)
      {
          Logger.Error("ReadRecordDataSet: Invalid length compare! Position: " + br.BaseStream.Position + " Record data set begin: " + dataSetStart);
        dataBlockBase.Quality = MassStorageQuality.MassStorageDamaged;
      }

      return true;
    }

    /// <summary>
    /// Returns the values of one group entry, all stamped with the same running timestamp.
    /// </summary>
    private List<IDeviceValue> GetAnalogDigitalMathValues(EndianBinaryReader br, byte controlByte, long timeStamp, bool isHour25, IDeviceConfiguration deviceConfig)
    {
      var retValues = new List<IDeviceValue>();
      // The low nibble of the control byte is the group id, so a low nibble of 3 selects group 3.
      // If no group has that id, nothing is read and an empty list is returned.
      var dsControlChar = (byte)(controlByte & 0x0F);
      var config = (EcographTConfiguration)deviceConfig;
      var group = config.Groups.GetGroupById(dsControlChar);
      if (group == null)
      {
        return retValues;
      }

      // Values appear in the stream in the group's channel order, and each channel's type decides
      // how many bytes its value takes; a channel that matches none of the three types reads
      // nothing.
      foreach (var channelNr in group.ChannelNumbers)
      {
        var chnnl = deviceConfig.Channels.GetByNr(channelNr);
        IDeviceValue value = null;
        if (chnnl is EcographTAnalogChannel)
        {
          value = this.GetAnalogValue(br, chnnl, timeStamp, isHour25, group, ((EcographTAnalogChannel)chnnl).ChannelMode);
        }
        else if (chnnl is EcographTDigitalChannel)
        {
          value = this.GetDigitalValue(br, chnnl, timeStamp, isHour25, group);
        }
        else if (chnnl is EcographTMathChannel)
        {
          value = this.GetMathValue(br, chnnl, timeStamp, isHour25, group);
        }

        // Values whose timestamp fails IsValidDateTime are read but discarded.
        if (value != null && this.IsValidDateTime(value))
        {
            retValues.Add(value);
        }
      }

      return retValues;
    }

    private IDeviceValue GetMathValue(EndianBinaryReader br, IDeviceChannel channel, long timeStamp, bool isHour25, RecorderGroupBase groupBase)
    {
      // Only math channels are accepted; any other type is logged and thrown.
      if (!(channel is EcographTMathChannel))
      {
          Logger.Error("GetMathValue channel is not of type EcographTMathChannel! Position: " + br.BaseStream.Position + " ", Codes.EcographTClientError);
        throw new DeviceClientException(Codes.MassStorageInterpreterParseConfigurationError, DeviceAccessCatgories.MassStorage);
      }
      var mathChnnl = (EcographTMathChannel)channel;
      // Analogue-like math modes reuse the analog value layout (a flag byte plus one float, or two
      // floats for Envelope). DigitalState uses the one-byte digital layout, and any other mode
      // returns null without reading bytes.
      switch (mathChnnl.Mode)
      {
        case RecorderMathChannel.MathChannelMode.Average:
          return this.GetAnalogValue(br, channel, timeStamp, isHour25, groupBase, RecorderAnalogChannel.AnalogChannelMode.Average);
        case RecorderMathChannel.MathChannelMode.Current:
          return this.GetAnalogValue(br, channel, timeStamp, isHour25, groupBase, RecorderAnalogChannel.AnalogChannelMode.Current);
        case RecorderMathChannel.MathChannelMode.Min:
          return this.GetAnalogValue(br, channel, timeStamp, isHour25, groupBase, RecorderAnalogChannel.AnalogChannelMode.Min);
        case RecorderMathChannel.MathChannelMode.Max:
          return this.GetAnalogValue(br, channel, timeStamp, isHour25, groupBase, RecorderAnalogChannel.AnalogChannelMode.Max);
        case RecorderMathChannel.MathChannelMode.Envelope:
          return this.GetAnalogValue(br, channel, timeStamp, isHour25, groupBase, RecorderAnalogChannel.AnalogChannelMode.EnvelopeCurve);
        case RecorderMathChannel.MathChannelMode.DigitalState:
          return this.GetDigitalValue(br, channel, timeStamp, isHour25, groupBase);
        default:
          return null;
      }
    }

    /// <summary>
    /// Reads one byte, where any nonzero value is true. The timestamp is the running tick count
    /// passed in, not a delta.
    /// </summary>
    private EcographTDigitalValue GetDigitalValue(EndianBinaryReader br, IDeviceChannel channel, long timeStamp, bool isHour25, RecorderGroupBase groupBase)
    {
      var value = new EcographTDigitalValue
                    {
                      Value = br.ReadByte() == 0 ? false : true, 
                      GroupId = groupBase.Number,
                      TimeStamp = new DateTime(timeStamp),
                      ChannelNr = channel.Number,
                      IsHour25 = isHour25
                    };
      return value;
    }

    private EcographTAnalogValue GetAnalogValue(EndianBinaryReader br, IDeviceChannel channel, long timeStamp, bool isHour25, RecorderGroupBase mGroupBase, RecorderAnalogChannel.AnalogChannelMode chMode)
    {
      // A flag byte comes first, then a float; the same flags byte yields state, memory mode and
      // limit.
      var flags = br.ReadByte();
      var value = new EcographTAnalogValue
                    {
                      Value = br.ReadSingle(), 
                      State = this.GetStateKeyByFlag(flags),
                      Mode = this.GetValueModeKey(flags),                     
                      Limit = this.GetLimitKeyByFlag(flags),
                      GroupId = mGroupBase.Number,
                      TimeStamp = new DateTime(timeStamp),
                      ChannelNr = channel.Number,
                      IsHour25 = isHour25
                    };

      // Envelope entries store two floats: the first read becomes MinValue, a second read becomes
      // MaxValue, and Value is set to 0.
      if (chMode == RecorderAnalogChannel.AnalogChannelMode.EnvelopeCurve)
      {
          value.MinValue = value.Value;
          value.Value = 0;
          value.MaxValue = br.ReadSingle();
      }

      ResetInvalidAnalogValues(value, br);
      return value;
    }

    /// <summary>
    /// Parse the memory handling flag from flags
    /// </summary>
    /// <param name="flag">given flags</param>
    /// <returns>ValueMemoryModeKey</returns>
    private RecorderDataBlockBase.ValueMemoryModeKeys GetValueModeKey(byte flag)
    {
      // Only the top two bits matter; for example, flags 0x85 masks to 0x80 and gives ExternCycle.
      switch (flag & 0xC0)
      {
        case 0x00:
          return RecorderDataBlockBase.ValueMemoryModeKeys.Standard;
        case 0x40:
          return RecorderDataBlockBase.ValueMemoryModeKeys.AlarmCycle;
        case 0x80:
          return RecorderDataBlockBase.ValueMemoryModeKeys.ExternCycle;
        case 0xC0:
            return RecorderDataBlockBase.ValueMemoryModeKeys.IdenticalValue;
        default:
          return RecorderDataBlockBase.ValueMemoryModeKeys.Standard;
      }
    }

    /// <summary>
    /// Builds the analysis reports for one entry: a report type from the control byte, a shared
    /// begin, end and period header, then the per-channel reports.
    /// </summary>
    private List<IDeviceReport> GetAnalysisReports(EndianBinaryReader br, ushort dsLength, byte controlByte, bool isHour25, IDeviceConfiguration deviceConfig)
    {
        var retValues = new List<IDeviceReport>();

      var reportType = DeviceReportBase.ReportTypes.None;

      // The lowest three bits select the report type: 0 intermediate, 1 daily, 2 monthly, 3
      // yearly. Values 4 to 7 leave None.
      switch ((byte)(controlByte & 0x07))
      {
        case 0:
            reportType = DeviceReportBase.ReportTypes.Intermediate;
          break;
        case 1:
            reportType = DeviceReportBase.ReportTypes.Daily;
          break;
        case 2:
            reportType = DeviceReportBase.ReportTypes.Monthly;
          break;
        case 3:
            reportType = DeviceReportBase.ReportTypes.Yearly;
          break;
      }

      var startPos = br.BaseStream.Position;

      var beginTime = this.GetRecordTime(br, deviceConfig);
      var endTime = this.GetRecordTime(br, deviceConfig);
      var tmp = br.ReadBytes(4);
      // Four bytes are combined big-endian by hand, regardless of the reader's endianness; for
      // example, 00 00 0E 10 gives 3600 seconds, which later becomes a one-hour Period.
      long timeSpan = (tmp[0] << 24) | (tmp[1] << 16) | (tmp[2] << 8) | (tmp[3]);
      // The header just read (two record times and 4 bytes) is subtracted, so the remaining length
      // covers only the channel reports.
      dsLength -= (ushort)(br.BaseStream.Position - startPos);
      var reports = this.GetChannelReports(br, dsLength, beginTime, endTime, timeSpan, isHour25, reportType, deviceConfig);
      if (reports != null && reports.Count > 0)
      {
        retValues.AddRange(reports);
      }

      return retValues;
    }

    private List<IDeviceReport> GetChannelReports(EndianBinaryReader br, ushort dsLength, DateTime begin, DateTime end, long timeSpan, bool isHour25, DeviceReportBase.ReportTypes reportType, IDeviceConfiguration deviceConfig)
    {
      var config = (EcographTConfiguration)deviceConfig;
      var retValue = new List<IDeviceReport>();

      var dataSetEnd = br.BaseStream.Position;
      // Each entry starts with a one-byte channel number, followed by a report whose layout
      // depends on the range that number falls in.
      while (br.BaseStream.Position < dataSetEnd + dsLength)
      {
        byte channelNumber = br.ReadByte();
        if (channelNumber < 0)
        {
            Logger.Error(string.Format("GetChannelReports: Invalid channel number! Position: {0} ", br.BaseStream.Position), Codes.EcographTClientError);
          throw new DeviceClientException(Codes.EcographTClientError, DeviceAccessCatgories.MassStorage);
        }

        var chanel = deviceConfig.Channels.GetByNr(channelNumber);
        IDeviceReport tmpRpt = null;
        // Ranges follow the numbering set when the channels were read. With 12 analog, 8 digital
        // and 4 math channels, 0–11 are analog, 12–19 digital and 20–23 math. The configuration
        // lookup above uses the unadjusted number.
        if (channelNumber < (config.MaxAnalogChannelCount)) // Analog oder Count
        {
          tmpRpt = this.GetAnalogChannelReport(br, chanel, begin, end, timeSpan, isHour25, reportType, deviceConfig);
        }
        else if (channelNumber < (config.MaxAnalogChannelCount + config.MaxDigitalChannelCount))
        {
          tmpRpt = this.GetDigitalChannelReport(br, chanel, begin, end, timeSpan, isHour25, reportType);
        }
        else
        {
          // Shifts the number into the math range only for the bound check; a number beyond all
          // ranges yields no report and reads no further bytes for that entry.
          channelNumber -= (byte)(config.MaxAnalogChannelCount + config.MaxDigitalChannelCount);
          if (channelNumber >= 0 && channelNumber < config.MaxMathChannelCount) // Analog oder DigitalTime
          {
            tmpRpt = this.GetMathChannelReport(br, chanel, begin, end, timeSpan, isHour25, reportType, deviceConfig);
          }
        }

        // Reports failing IsValidDateTime are read but not returned.
        if (tmpRpt != null && this.IsValidDateTime(tmpRpt))
        {
            retValue.Add(tmpRpt);
        }
      }

      return retValue;
    }

    private IDeviceReport GetMathChannelReport(EndianBinaryReader br, IDeviceChannel channel, DateTime begin, DateTime end, long timeSpan, bool isHour25, DeviceReportBase.ReportTypes reportType, IDeviceConfiguration deviceConfig)
    {
      if (!(channel is EcographTMathChannel))
      {
          Logger.Error(string.Format("GetMathChannelReport: Channel configuration invalid! Position: {0} ", br.BaseStream.Position), Codes.EcographTClientError);
        throw new DeviceClientException(Codes.EcographTClientError, DeviceAccessCatgories.MassStorage);
      }
      var mathChannel = (EcographTMathChannel)channel;
      // Off and DigitalState have no report layout and raise an exception. Analogue modes read the
      // analog report layout, and counter and operation-time modes read the digital one.
      switch (mathChannel.Mode)
      {
        case RecorderMathChannel.MathChannelMode.Off:
        case RecorderMathChannel.MathChannelMode.DigitalState:
          throw Logger.Error(new ApplicationException("MassStorage error. GetMathChannelReport mathChannelMode Off | DigitalState."));

        case RecorderMathChannel.MathChannelMode.Average:
        case RecorderMathChannel.MathChannelMode.Current:
        case RecorderMathChannel.MathChannelMode.Min:
        case RecorderMathChannel.MathChannelMode.Max:
        case RecorderMathChannel.MathChannelMode.Envelope:
          return this.GetAnalogChannelReport(br, channel, begin, end, timeSpan, isHour25, reportType, deviceConfig);          

        case RecorderMathChannel.MathChannelMode.DigitalCounter:
        case RecorderMathChannel.MathChannelMode.DigitalOperationTime:
          return this.GetDigitalChannelReport(br, channel, begin, end, timeSpan, isHour25, reportType);

        default:
          Logger.Error(string.Format("MassStorage error. GetMathChannelReport unknown channel mode! Position: {0} ", br.BaseStream.Position), Codes.EcographTClientError);
          throw new DeviceClientException(Codes.EcographTClientError, DeviceAccessCatgories.MassStorage);
      }
    }

    private EcographTDigitalReport GetDigitalChannelReport(EndianBinaryReader br, IDeviceChannel channel, DateTime begin, DateTime end, long timeSpan, bool isHour25, DeviceReportBase.ReportTypes reportType)
    {
      // Math channels are accepted too, because counter and operation-time math channels are
      // routed here.
      if (channel == null || (!(channel is EcographTDigitalChannel) && !(channel is EcographTMathChannel)))
      {
          Logger.Error(string.Format("GetDigitalChannelReport: Channel configuration invalid! Position: {0} ", br.BaseStream.Position), Codes.EcographTClientError);
        throw new DeviceClientException(Codes.EcographTClientError, DeviceAccessCatgories.MassStorage);
      }
      // Layout is two doubles (counter and total), then a flag byte for limit and mode. timeSpan
      // is in seconds, hence TicksPerSecond.
      var report = new EcographTDigitalReport
                     {
                       Counter = br.ReadDouble(), 
                       TotalCounter = br.ReadDouble(), 
                       ChannelNumber = channel.Number,
                       Type = reportType,
                       Begin = begin,
                       End = end,
                       Period = new TimeSpan(TimeSpan.TicksPerSecond * timeSpan),
                       IsHour25 = isHour25
                     };

      var flags = br.ReadByte();
      report.Limit = this.GetLimitKeyByFlag(flags);
      report.Mode = this.GetValueModeByFlag(flags);

      ResetInvalidDigitalReportValues(report, br);

      return report;
    }

    private EcographTAnalogReport GetAnalogChannelReport(EndianBinaryReader br, IDeviceChannel channel, DateTime begin, DateTime end, long timeSpan, bool isHour25, DeviceReportBase.ReportTypes reportType, IDeviceConfiguration deviceConfig)
    {
      var analogChannel = channel as EcographTAnalogChannel;
      var mathChannel = channel as EcographTMathChannel;
      if (analogChannel == null && mathChannel == null)
      {
          Logger.Error(string.Format("GetAnalogChannelReport: Channel configuration invalid! Position: {0} ", br.BaseStream.Position), Codes.EcographTClientError);
        throw new DeviceClientException(Codes.EcographTClientError, DeviceAccessCatgories.MassStorage);
      }
      // Layout: float min with its record time, float max with its record time, float average,
      // then a status byte and, for integration channels, two doubles and a limit byte.
      var report = new EcographTAnalogReport
                     {
                       Min = br.ReadSingle(),  
                       MinTimestamp = this.GetRecordTime(br, deviceConfig),
                       Max = br.ReadSingle(),  
                       MaxTimestamp = this.GetRecordTime(br, deviceConfig),
                       Average = br.ReadSingle(), 
                       ValueType = RecorderDataBlockBase.ValueTypeKeys.AverageValue,
                       ChannelNumber = channel.Number,
                       Type = reportType,
                       Begin = begin,
                       End = end,
                       Period = new TimeSpan(TimeSpan.TicksPerSecond * timeSpan),
                       IsHour25 = isHour25
                     };

      // For counter-type channels the min, max and average are zeroed, and their timestamps are
      // set to the 1800-01-01 marker.
      if (analogChannel != null && analogChannel.ChannelMode == RecorderAnalogChannel.AnalogChannelMode.Counter ||
        (mathChannel != null && mathChannel.Mode == RecorderMathChannel.MathChannelMode.DigitalCounter || mathChannel != null && mathChannel.Mode == RecorderMathChannel.MathChannelMode.DigitalState))
      {
        // reset Counter values (Max, Min, Av)
        report.Max = 0;
        report.Min = 0;
        report.Average = 0;
        report.MaxTimestamp = new DateTime(1800, 1, 1);
        report.MinTimestamp = new DateTime(1800, 1, 1);
      }

      // ValueType starts as AverageValue and gains MinValue or MaxValue only when the matching
      // timestamp passes IsRecordTimeValid.
      if (this.IsRecordTimeValid(report.MinTimestamp))
      {
        report.ValueType |= RecorderDataBlockBase.ValueTypeKeys.MinValue;
      }

      if (this.IsRecordTimeValid(report.MaxTimestamp))
      {
        report.ValueType |= RecorderDataBlockBase.ValueTypeKeys.MaxValue;
      }

      var statusFlags = br.ReadByte();
      report.ValueState = this.GetStateKeyByFlag(statusFlags);
      report.ValueLimit = this.GetLimitKeyByFlag(statusFlags);

      // Integration channels append counter and total counter; the extra byte's limit replaces the
      // one taken from statusFlags.
      if (analogChannel != null && analogChannel.IsIntegration || mathChannel != null && mathChannel.IsIntegration)
      {
        report.Counter = br.ReadDouble();
        report.TotalCounter = br.ReadDouble();
        report.ValueLimit = this.GetLimitKeyByFlag(br.ReadByte());
      }

      ResetInvalidAnalogReportValues(report, br);

      return report;
    }

    /// <summary>
    /// Returns text message
    /// </summary>
    private IDeviceMessage GetTextMessage(EndianBinaryReader br, IDeviceConfiguration deviceConfig)
    {
      // Flag bits: 0 marks hour 25, 1 saved later, 2 reference present, 3 user present, and 4
      // encryption, which is only logged.
      var flags = br.ReadByte();

      if ((flags & 0x10) == 0x10)
      {
          Logger.Warn("GetTextMessage Encryption currently not used. Position: " + br.BaseStream.Position);
      }

      var result = new EcographTTextMessage
                     {
                       TimeStamp = this.GetRecordTime(br, deviceConfig),  
                       Id = br.ReadByte(), 
                       Category = br.ReadByte(), 
                       IsSavedLater = (flags & 0x02) == 0x02, 
                       IsHour25 = (flags & 0x01) == 0x01
                     };

      // Each user string is prefixed by a one-byte length.
      if ((flags & 0x08) == 0x08) // text messages reference to local user if true
      {
        result.IsUserAdministrationEnabled = true;
        result.UserId = ReadString(br, br.ReadByte());
        result.UserName = ReadString(br, br.ReadByte());
      }

      if ((flags & 0x04) == 0x04)
      {
        // Wide-string length bytes count characters and are doubled into bytes; for example, a
        // length of 5 reads 10 bytes.
        result.Reference = ReadWideString(br, br.ReadByte() * 2);
      }

      result.Text = ReadWideString(br, br.ReadByte() * 2);

      return result;
    }

    /// <summary>
    /// Reads analog configs
    /// </summary>
    private List<IDeviceChannel> GetAnalogChannels(EndianBinaryReader br, EcographTConfiguration config)
    {
      if (config == null)
      {
          Logger.Error(string.Format("GetAnalogChannels basicSettings == null! Position: {0} ", br.BaseStream.Position), Codes.EcographTClientError);
        throw new DeviceClientException(Codes.EcographTClientError, DeviceAccessCatgories.MassStorage);
      }
      // Rewinds over the 3-byte header that ParseConfiguration already read, so each iteration
      // reads its own header. All MaxAnalogChannelCount consecutive Analog blocks are consumed
      // here, and any other block type within that run throws.
      br.BaseStream.Seek(-3, SeekOrigin.Current);
      var retValue = new List<IDeviceChannel>(config.MaxAnalogChannelCount);
      for (ushort i = 0; i < config.MaxAnalogChannelCount; i++)
      {
        var blockId = (RecorderBlockHeader.ConfigControlChars)br.ReadByte();
        br.ReadUInt16();
        if (blockId != RecorderBlockHeader.ConfigControlChars.Analog)
        {
            Logger.Error(string.Format("GetAnalogChannels blockId != ConfigControl.Analog!! Position: {0} ", br.BaseStream.Position), Codes.EcographTClientError);
          throw new DeviceClientException(Codes.EcographTClientError, DeviceAccessCatgories.MassStorage);
        }
        // String fields are sized from the Basic block lengths plus one, at two bytes per
        // character; for example, ChannelNameLength 20 reads 42 bytes.
        var analogChannel = new EcographTAnalogChannel
                              {
                                Number = br.ReadUInt16(), 
                                InputType = (RecorderAnalogChannel.AnalogInputType)br.ReadByte(),
                                ChannelMode = (RecorderAnalogChannel.AnalogChannelMode)br.ReadByte(),
                                Name = ReadWideString(br, (config.ChannelNameLength + 1) * 2),
                                Unit = ReadWideString(br, (config.DimensionLength + 1) * 2),
                                CommaDigits = br.ReadUInt16(),
                                LowerZoom = br.ReadSingle(),
                                UpperZoom = br.ReadSingle(), 
                                IsIntegration = br.ReadByte() > 0 ? true : false, 
                                IntegrationDimension = ReadWideString(br, (config.DimensionLength + 1) * 2), 
                                Dummy = br.ReadUInt16(), 
                                Activ = true
                              };

        // Channels with input type Off are consumed but dropped, so the list can be shorter than
        // the number of blocks read.
        if (analogChannel.InputType != RecorderAnalogChannel.AnalogInputType.Off)
        {
            retValue.Add(analogChannel);
        }
      }

      return retValue;
    }

    /// <summary>
    /// Reads digital configs
    /// </summary>
    private List<IDeviceChannel> GetDigitalChannels(EndianBinaryReader br, EcographTConfiguration config)
    {
      if (config == null)
      {
          Logger.Error(string.Format("GetDigitalChannels basicSettings == null! Position: {0} ", br.BaseStream.Position), Codes.EcographTClientError);
        throw new DeviceClientException(Codes.EcographTClientError, DeviceAccessCatgories.MassStorage);
      }
      br.BaseStream.Seek(-3, SeekOrigin.Current);
      var retValue = new List<IDeviceChannel>(config.MaxDigitalChannelCount);
      // The list's capacity, set from MaxDigitalChannelCount, serves as the loop bound.
      for (ushort i = 0; i < retValue.Capacity; i++)
      {
        var blockId = (RecorderBlockHeader.ConfigControlChars)br.ReadByte();
        br.ReadUInt16();
        if (blockId != RecorderBlockHeader.ConfigControlChars.Digital)
        {
            Logger.Error(string.Format("GetDigitalChannels blockId != ConfigControl.Digital! Position: {0} ", br.BaseStream.Position), Codes.EcographTClientError);
          throw new DeviceClientException(Codes.EcographTClientError, DeviceAccessCatgories.MassStorage);
        }
        var digitalChannel = new EcographTDigitalChannel
                               {
                                 Number = (ushort)(config.MaxAnalogChannelCount + br.ReadUInt16()), 
                                 Mode = (RecorderDigitalChannel.DigitalInputTypes)br.ReadByte(),
                                 Name = ReadWideString(br, (config.ChannelNameLength + 1) * 2),
                                 Unit = ReadWideString(br, (config.DimensionLength + 1) * 2),
                                 CommaDigits = br.ReadUInt16(),
                                 OffText = ReadWideString(br, (config.OnOffLength + 1) * 2), 
                                 OnText = ReadWideString(br, (config.OnOffLength + 1) * 2), 
                                 Dummy = br.ReadUInt16(), 
                                 Activ = true
                               };

        if (digitalChannel.Mode != RecorderDigitalChannel.DigitalInputTypes.Off)
        {
            // On/off event and control inputs keep no unit.
            if (digitalChannel.Mode == RecorderDigitalChannel.DigitalInputTypes.OnOffEvent ||
                digitalChannel.Mode == RecorderDigitalChannel.DigitalInputTypes.ControlInput)
            {
                digitalChannel.Unit = String.Empty;
            }

            retValue.Add(digitalChannel);
        }
      }

      return retValue;
    }

    /// <summary>
    /// Reads math configs
    /// </summary>
    private List<IDeviceChannel> GetMathChannels(EndianBinaryReader br, EcographTConfiguration config)
    {
      if (config == null)
      {
          Logger.Error(string.Format("GetMathChannels basicSettings == null! Position: {0} ", br.BaseStream.Position), Codes.EcographTClientError);
        throw new DeviceClientException(Codes.EcographTClientError, DeviceAccessCatgories.MassStorage);
      }
      br.BaseStream.Seek(-3, SeekOrigin.Current);
      var retValue = new List<IDeviceChannel>(config.MaxMathChannelCount);
      for (ushort i = 0; i < retValue.Capacity; i++)
      {
        var blockId = (RecorderBlockHeader.ConfigControlChars)br.ReadByte();
        br.ReadUInt16();
        if (blockId != RecorderBlockHeader.ConfigControlChars.Math)
        {
            Logger.Error(string.Format("GetMathChannels blockId != ConfigControl.Math! Position: {0} ", br.BaseStream.Position), Codes.EcographTClientError);
          throw new DeviceClientException(Codes.EcographTClientError, DeviceAccessCatgories.MassStorage);
        }
        var mathChannel = new EcographTMathChannel
                            {
                              Number = (ushort)(config.MaxAnalogChannelCount + config.MaxDigitalChannelCount + br.ReadUInt16()), 
                              Mode = (RecorderMathChannel.MathChannelMode)br.ReadByte(),
                              Name = ReadWideString(br, (config.ChannelNameLength + 1) * 2),
                              Unit = ReadWideString(br, (config.DimensionLength + 1) * 2),
                              CommaDigits = br.ReadUInt16(),
                              OffText = ReadWideString(br, (config.OnOffLength + 1) * 2), 
                              OnText = ReadWideString(br, (config.OnOffLength + 1) * 2), 
                              LowerZoom = br.ReadSingle(),
                              UpperZoom = br.ReadSingle(), 
                              IsIntegration = br.ReadByte() == 0 ? false : true, 
                              IntegrationDimension = ReadWideString(br, (config.DimensionLength + 1) * 2), 
                              Dummy = br.ReadUInt16(), 
                              Activ = true
                            };

        // Math channels in mode Off are consumed but not kept.
        if (mathChannel.Mode != RecorderMathChannel.MathChannelMode.Off)
        {
          retValue.Add(mathChannel);
        }
      }

      return retValue;
    }

    /// <summary>
    /// Returns a list of groups
    /// </summary>
    private List<EcographTGroup> GetGroups(EndianBinaryReader br, EcographTConfiguration config)
    {
      if (config == null)
      {
            Logger.Error(string.Format("GetGroups basicSettings == null! Position: {0} ", br.BaseStream.Position), Codes.EcographTClientError);
        throw new DeviceClientException(Codes.EcographTClientError, DeviceAccessCatgories.MassStorage);
      }
      br.BaseStream.Seek(-3, SeekOrigin.Current);
      var retValue = new List<EcographTGroup>(config.MaxGroupsCount);
      for (ushort i = 0; i < retValue.Capacity; i++)
      {
        var blockId = (RecorderBlockHeader.ConfigControlChars)br.ReadByte();
        br.ReadUInt16();
        if (blockId != RecorderBlockHeader.ConfigControlChars.Group)
        {
            Logger.Error(string.Format("GetGroups blockId != ConfigControl.Group! Position: {0} ", br.BaseStream.Position), Codes.EcographTClientError);
          throw new DeviceClientException(Codes.EcographTClientError, DeviceAccessCatgories.MassStorage);
        }
        var group = new EcographTGroup
                      {
                        Number = br.ReadUInt16(), 
                        Name = ReadWideString(br, (config.GroupLength + 1) * 2), 
                        ChannelNumbers = new List<short>()
                      };

        // Each group block has MaxChannelsPerGroup Int16 slots. Negative and repeated entries are
        // skipped, so 3, -1, 3, 7 gives 3 and 7. Groups that end up empty are not returned.
        for (var c = 0; c < config.MaxChannelsPerGroup; c++)
        {
          var chanelId = br.ReadInt16();
          if (chanelId >= 0 && !group.ChannelNumbers.Contains(chanelId))
          {
            group.ChannelNumbers.Add(chanelId);
          }
        }

        group.Dummy = br.ReadUInt16();
        if (group.ChannelNumbers.Count != 0)
        {
          retValue.Add(group);
        }
      }

      return retValue;
    }

    /// <summary>
    /// Returns a list of messages
    /// </summary>
    private List<EcographTMessage> GetMessages(EndianBinaryReader br, EcographTConfiguration config)
    {
      if (config == null)
      {
          Logger.Error(string.Format("GetMessages basicSettings == null! Position: {0} ", br.BaseStream.Position), Codes.EcographTClientError);
        throw new DeviceClientException(Codes.EcographTClientError, DeviceAccessCatgories.MassStorage);
      }
      br.BaseStream.Seek(-3, SeekOrigin.Current);
      var retValue = new List<EcographTMessage>(config.MaxMessagesCount);
      for (ushort i = 0; i < retValue.Capacity; i++)
      {
        var blockId = (RecorderBlockHeader.ConfigControlChars)br.ReadByte();
        // The block length is kept because it sizes the text; for example, a length of 25 reads
        // (25 - 5) * 2 = 40 bytes.
        ushort configblockLength = br.ReadUInt16();
        if (blockId != RecorderBlockHeader.ConfigControlChars.Message)
        {
            Logger.Error(string.Format("GetMessages blockId != ConfigControl.Message! Position: {0} ", br.BaseStream.Position), Codes.EcographTClientError);
          throw new DeviceClientException(Codes.EcographTClientError, DeviceAccessCatgories.MassStorage);
        }
        var message = new EcographTMessage
                        {
                          Number = br.ReadUInt16(), 
                          Text = ReadWideString(br, (configblockLength - 5) * 2)
                        };
        // Messages with empty text are dropped.
        if ((message.Text != null) && !message.Text.Equals(string.Empty) && (message.Number >= 0))
        {
          retValue.Add(message);
        }
      }

      return retValue;
    }

    private string ReadDeviceTag(EndianBinaryReader br)
    {
      // Same 62-byte tag size that IsConfigurationKnown reads.
      return ReadWideString(br, 62);
    }
    #endregion private

    #region Properties

    /// <summary>
    /// Gets the DeviceClient Type.
    /// </summary>
    public override Type DeviceClient
    {
      // Type of the client class associated with this interpreter.
      get { return typeof(EcographTClient); }
    }

    #endregion Properties
  }
}
