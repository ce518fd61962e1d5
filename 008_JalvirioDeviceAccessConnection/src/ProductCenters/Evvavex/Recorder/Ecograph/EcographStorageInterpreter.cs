/*
 * Decodes Ecograph recorder mass-storage files for the shared RecorderStorageInterpreter2
 * pipeline: a configuration block, then checksummed record data blocks. ParseConfiguration reads
 * the configuration sub-blocks in a fixed order and builds an EcographConfiguration. Its channels,
 * groups and message texts are the lookup tables for all later record decoding. Group parsing
 * rewrites channel modes and removes digital channels that nothing uses, so it must follow the
 * channel blocks. ParseRecordDataBlock splits each block into data sets; each carries a time delta
 * and control bytes that dispatch to the value, report and message readers. All of these advance
 * one shared EndianBinaryReader and must consume exactly the bytes they own.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using Jalvirio.DeviceAccess.Common;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph.Channels;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph.Configuration;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph.Messages;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph.Reports;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Channels;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Shared;
using Jalvirio.DeviceAccess.Connection.Shared;
using Jalvirio.DeviceAccess.Connection.Shared.Channels;
using Jalvirio.DeviceAccess.Connection.Shared.Configuration;
using static Jalvirio.DeviceAccess.Connection.Shared.DeviceRecordData;
using Jalvirio.DeviceAccess.Connection.Shared.ErrorHandling;
using Jalvirio.DeviceAccess.Connection.Shared.MassStorage;
using Jalvirio.DeviceAccess.Connection.Shared.Messages;
using Jalvirio.DeviceAccess.Connection.Shared.Reports;
using Jalvirio.Shared.IO;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph
{
	/// <summary>
	/// Only the overrides are visible to callers outside the class; the private helpers are reached
	/// from ParseConfiguration or ParseRecordDataBlock.
	/// </summary>
	public sealed class EcographStorageInterpreter :
		RecorderStorageInterpreter2
	{
		#region Fields

		/// <summary>
		/// Widths in bytes of fixed-length ANSI text fields, passed to ReadAnsiString as the number
		/// of bytes to read; changing one shifts every field read after it in the same record.
		/// </summary>
		private const int Len_Channel_Desc = 10;
		private const int Len_Channel_Dim = 6;
		private const int Len_KKS_Desc = 13;
		private const int Len_Z_Txt_0_1 = 5;
		private const int Len_Mld_Txt = 22;
		private const int Len_Group_Desc = 18;

		#endregion Fields

		#region Properties

		/// <summary>
		/// Client type paired with this interpreter.
		/// </summary>
		public override Type DeviceClient
		{
			get { return typeof(EcographClient); }
		}

		#endregion Properties

		#region Methods

		/// <summary>
		/// Accepts the file when JalvirioDeviceIdentifier identifies the program-info text read
		/// from the reader as an Ecograph.
		/// </summary>
		protected override bool IsConfigurationKnown(EndianBinaryReader br)
		{
			string programInfo = GetAnsiProgrammInfo(br);
			return JalvirioDeviceIdentifier.IsEcograph(programInfo);
		}

		/// <summary>
		/// Reads the general-description block into a new EcographConfiguration. The initializer
		/// runs top to bottom, so its order is the byte layout. With readHeader set, the block
		/// descriptor is consumed first, as ParseConfiguration needs. Id is always 0 here.
		/// </summary>
		protected override RecorderBasicConfiguration GetBasicConfiguration(
			EndianBinaryReader br,
			ushort configId,
			bool readHeader)
		{
			if (readHeader)
			{
				// Constructed only to advance past the descriptor; the object is discarded.
				new DataDesc(br);
			}

			// MaxGroupsCount and MaxChannelsPerGroup are not read from the file: they are fixed at
			// 1 and 6. This limits GetGroups to one group, with six 16-bit slots in each group
			// list.
			var result = new EcographConfiguration
			             {
				             Id = 0,
				             ProgramInfo = ReadAnsiString(br, 8).Trim(),
				             Version = ReadAnsiString(br, Len_Channel_Desc).Trim(),
				             SerialNumber = ReadAnsiString(br, 8).Trim(),
				             Tag = ReadAnsiString(br, 20).Trim(),
				             MaxAnalogChannelCount = br.ReadUInt16(),
				             MaxDigitalChannelCount = br.ReadUInt16(),
				             MaxLimitCount = br.ReadUInt16(),
				             MaxGroupsCount = 1,
				             MaxChannelsPerGroup = 6,
				             SystemMessageCount = br.ReadUInt16(),
				             LimitMessageCount = br.ReadUInt16(),
				             StateMessageCount = br.ReadUInt16(),
				             BeginRangeNorm = br.ReadInt16(),
				             EndRangeNorm = br.ReadInt16(),
				             UnderRangeLimit = br.ReadInt16(),
				             OverRangeLimit = br.ReadInt16(),
				             UnderRangeId = br.ReadInt16(),
				             OverRangeId = br.ReadUInt16(),
				             InvalidId = br.ReadInt16(),
				             Dummy = br.ReadBytes(12)
			             };

			if (string.IsNullOrEmpty(result.ProgramInfo) || result.ProgramInfo.Length < 2)
			{
				return result;
			}

			return result;
		}

		/// <summary>
		/// Walks the configuration region up to the end offset from GetConfigBlockLength, expecting
		/// the sub-blocks general, analog, digital, groups and messages in that order. Returns Ok
		/// after the message block or when the region ends. Returns MassStorageDamaged when a block
		/// fails the order check. Any exception is logged and rethrown as a DeviceClientException.
		/// </summary>
		protected override MassStorageQuality ParseConfiguration(
			EndianBinaryReader br,
			out IDeviceConfiguration config)
		{
			// Assigned up front so the out parameter is set on every path, including returns
			// before the general block is read.
			config = new EcographConfiguration();

			// The reader is expected to wrap a FileStream; its Name is used only in the log
			// messages below.
			var fileInfo = br.BaseStream as FileStream;
			var filename = fileInfo.Name;

			// -1 means the length is unknown, so the finally block leaves the position alone when
			// GetConfigBlockLength itself failed.
			long blockLength = -1;

			try
			{
				blockLength = GetConfigBlockLength(br);

				var cc = CControlChars.ALLGEMEIN_DESCR;
				// blockLength is compared with the absolute stream position, so it is the end
				// offset of the configuration region, not a size counted from here.
				while (br.BaseStream.Position < blockLength)
				{
					var blockType = new DataDesc(br);
					// Steps back 4 bytes after peeking at the descriptor, so the reader chosen
					// below, which builds its own DataDesc, starts at the block head.
					br.BaseStream.Seek(-4, SeekOrigin.Current);

					// cc names the block expected next; a mismatch stops parsing instead of
					// reading a later block with the wrong layout.
					if (!IsNextBlockEntryValid(blockType.BlockId, cc))
					{
						Logger.Error(
							"Configuration file damaged! Skip it... . File: " + filename,
							DeviceAccessCodes.InvalidConfigurationFile);

						return MassStorageQuality.MassStorageDamaged;
					}

					// After each case cc moves to the next kind, so the cases are expected in the
					// order listed.
					switch (blockType.BlockId)
					{
						case CControlChars.ALLGEMEIN_DESCR:
							{
								var deviceConfig = GetBasicConfiguration(br, 0, true);
								// config is replaced by the parsed instance, whose Max counts size
								// the channel, group and message reads that follow.
								config = deviceConfig;

								if (deviceConfig == null)
								{
									return MassStorageQuality.MassStorageDamaged;
								}

								cc = CControlChars.ANALOG_CH_DESCR;
								break;
							}

						case CControlChars.ANALOG_CH_DESCR:
							{
								// The as-cast gives null if config is not an
								// EcographConfiguration. GetAnalogChannels then logs and returns
								// an empty list, while the digital, group and message readers
								// throw.
								config.Channels.AddRange(
									GetAnalogChannels(br, config as EcographConfiguration));

								cc = CControlChars.DIGITAL_CH_DESCR;
								break;
							}

						case CControlChars.DIGITAL_CH_DESCR:
							{
								config.Channels.AddRange(
									GetDigitalChannels(br, config as EcographConfiguration));

								cc = CControlChars.GRUPPEN_DESCR;
								break;
							}

						// Groups must come after the channel blocks: GetGroups sets channel modes
						// from the group slots and removes digital channels that no group or
						// report uses.
						case CControlChars.GRUPPEN_DESCR:
							{
								(config as EcographConfiguration).Groups.AddRange(
									GetGroups(br, config as EcographConfiguration));

								cc = CControlChars.MELD_DESCR;
								break;
							}

						// Message texts close the configuration; the return leaves the final
						// positioning to the finally block.
						case CControlChars.MELD_DESCR:
							{
								(config as EcographConfiguration).Messages.AddRange(
									GetMessages(br, config as EcographConfiguration));

								return MassStorageQuality.Ok;
							}
					}
				}

				return MassStorageQuality.Ok;
			}
			catch (Exception ex)
			{
				// Logs the position reached before rethrowing as a configuration error; the
				// finally block still realigns the stream.
				Logger.Error(
					string.Format(
						"Exception occured in ParseConfiguration! Position: {0} File: {1}",
						br.BaseStream.Position,
						filename),
					DeviceAccessCodes.InvalidConfigurationFile,
					ex);

				throw new DeviceClientException(
					DeviceAccessCodes.InvalidConfigurationFile,
					DeviceAccessCatgories.Configuration);
			}
			finally
			{
				// Moves the stream to the end of the configuration region whenever the stream
				// extends past it, so record parsing starts at the first data block wherever
				// parsing stopped or failed.
				if (blockLength > 0 && br.BaseStream.Length > blockLength)
				{
					br.Seek((int)blockLength, SeekOrigin.Begin);
				}
			}
		}

		/// <summary>
		/// Decodes one record data block. It has a 5-byte head (start tag 0x01, 16-bit id, 16-bit
		/// length), a standard-time flag, the begin time, a run of data sets, and a trailer with
		/// the end time, the length again and end tag 0x03. blockLen counts from initPosition, the
		/// first byte of the block. A valid block is added to recordData and widens its Begin/End
		/// range; on failure it returns MassStorageDamaged and adds nothing.
		/// </summary>
		protected override MassStorageQuality ParseRecordDataBlock(
			EndianBinaryReader br,
			DateTime startTime,
			DateTime stopTime,
			MassStorageDeviceRecordData recordData,
			IDeviceConfiguration deviceConfig)
		{
			var result = MassStorageQuality.Ok;
			var initPosition = br.BaseStream.Position;

			var blocStart = br.ReadByte();
			var blockId = br.ReadUInt16();
			var blockLen = br.ReadUInt16();

			try
			{
				var dataBlock = new EcographDataBlock(blockId)
				                {
					                ConfigurationId = 0,
					                DeviceConfiguration = deviceConfig,
					                StartPosition = initPosition,
					                File = (br.BaseStream as FileStream).Name,
					                Length = blockLen
				                };

				if (blocStart != 0x01)
				{
					Logger.Error("Invalid data block start tag.", DeviceAccessCodes.InvalidConfigurationFile);
					// Assigns and returns in one expression, so the block's Quality matches the
					// returned value.
					return dataBlock.Quality = MassStorageQuality.MassStorageDamaged;
				}

				// The checksum is checked over the block before any payload is decoded.
				if (!IsChecksumValid(br, blockLen, initPosition))
				{
					Logger.Error("Invalid data block crc.", DeviceAccessCodes.InvalidConfigurationFile);
					return dataBlock.Quality = MassStorageQuality.MassStorageDamaged;
				}

				// 0xFE marks non-standard time; every value, report and message of this block then
				// gets IsHour25 set.
				dataBlock.IsStandardTime = br.ReadByte() != 0xFE;
				dataBlock.Begin = GetRecordTime(br);

				// Stops 12 bytes before the block end, where the trailer read below begins; each
				// pass consumes one data set and advances DiffTime.
				while (br.BaseStream.Position < initPosition + blockLen - 12)
				{
					var ok = ReadRecordDataSet(br, dataBlock, deviceConfig as EcographConfiguration);
					if (!ok || dataBlock.Quality != MassStorageQuality.Ok)
					{
						Logger.Error(
							"Key while reading record data set. Position: " + br.BaseStream.Position +
							" DataBlock Begin: " +
							dataBlock.StartPosition,
							DeviceAccessCodes.InvalidConfigurationFile);

						return dataBlock.Quality;
					}
				}

				// Trailer field that is skipped without interpretation.
				br.ReadUInt32();

				dataBlock.End = GetRecordTime(br);
				br.ReadByte();

				var endLen = br.ReadUInt16();
				var endEnd = br.ReadByte();

				// The trailer repeats the head length; a mismatch or a missing end tag marks the
				// whole block damaged.
				if (endEnd != 0x03 || endLen != blockLen)
				{
					Logger.Error("Invalid data block end tag.", DeviceAccessCodes.InvalidConfigurationFile);
					return dataBlock.Quality = MassStorageQuality.MassStorageDamaged;
				}

				recordData.DataBlock.Add(dataBlock);

				// 1800-01-01 means recordData's range is not yet set, so the first block sets both
				// Begin and End and later blocks only widen the range.
				if (recordData.Begin.CompareTo(new DateTime(1800, 1, 1)) == 0 ||
				    recordData.End.CompareTo(dataBlock.End) < 0)
				{
					recordData.End = dataBlock.End;
				}

				if (recordData.Begin.CompareTo(new DateTime(1800, 1, 1)) == 0 ||
				    recordData.Begin.CompareTo(dataBlock.Begin) > 0)
				{
					recordData.Begin = dataBlock.Begin;
				}

				return result;
			}
			catch (Exception ex)
			{
				Logger.Error(
					string.Format(
						"Exception occured in ParseRecordDataBlock! Position: {0} Block Begin: {1} File: {2}",
						br.BaseStream.Position,
						initPosition,
						(br.BaseStream as FileStream).Name),
					DeviceAccessCodes.InvalidConfigurationFile,
					ex);

				return MassStorageQuality.MassStorageDamaged;
			}
			finally
			{
				// Runs on every path inside the try: the stream is moved to the block end given by
				// the head length, then past sector padding, so a damaged block does not shift the
				// next one. The head reads come before the try, so an exception there propagates
				// without this repositioning.
				br.BaseStream.Position = initPosition + blockLen;
				StepOverUnusedSectorData(br, blockLen);
			}
		}

		/// <summary>
		/// Reads MaxAnalogChannelCount fixed slots, each with its own descriptor. Slots with
		/// another block id or an Off input type are skipped. Input type 2 becomes an
		/// EcographMathChannel, 1 and 3 an EcographAnalogChannel. Channels whose activ word is 0
		/// are parsed but not returned. Number comes from the descriptor, so gaps in the numbering
		/// are kept.
		/// </summary>
		private List<IDeviceChannel> GetAnalogChannels(
			EndianBinaryReader br,
			EcographConfiguration config)
		{
			// Reached when the general block did not produce an EcographConfiguration; the empty
			// list lets ParseConfiguration go on.
			if (config == null)
			{
				Logger.Error("EcographStorageInterpreter.GetAnalogChannels wrong block identifier!");
				return new List<IDeviceChannel>();
			}

			var result = new List<IDeviceChannel>((int)config.MaxAnalogChannelCount);

			for (ushort i = 0; i < config.MaxAnalogChannelCount; i++)
			{
				var pos = br.BaseStream.Position;

				var dataDesc = new DataDesc(br);

				try
				{
					if (dataDesc.BlockId != CControlChars.ANALOG_CH_DESCR)
					{
						continue;
					}

					var mode = GetAnalogChannelType(br.ReadUInt16());

					if (mode == RecorderAnalogChannel.AnalogInputType.Off)
					{
						continue;
					}

					var name = ReadAnsiString(br, Len_Channel_Desc).Trim();
					var unit = ReadAnsiString(br, Len_Channel_Dim).Trim();
					var comma = br.ReadUInt16();
					var activ = br.ReadUInt16();

					// Both branches read the same field layout; only the channel class and its
					// mode property differ. The Average mode set here is a default that GetGroups
					// replaces from the group slot ids.
					if (mode == RecorderAnalogChannel.AnalogInputType.Math)
					{
						var channel = new EcographMathChannel
						              {
							              Activ = true,
							              Number = dataDesc.Number,
							              Mode = RecorderMathChannel.MathChannelMode.Average,
							              Name = name,
							              Unit = unit,
							              CommaDigits = comma,
							              ReferenzTemp = br.ReadUInt16(),
							              KKS_Description = ReadAnsiString(br, 14),
							              LowerScale = GetPointValue(br.ReadInt32(), comma),
							              UpperScale = GetPointValue(br.ReadInt32(), comma),
							              LowerZoom = GetPointValue(br.ReadInt32(), comma),
							              UpperZoom = GetPointValue(br.ReadInt32(), comma),
							              FilterTime = br.ReadUInt32(),
							              Resolution = br.ReadUInt16(),
							              Integration = br.ReadUInt16(),
							              IntegrationDimension = ReadAnsiString(br, Len_Channel_Dim).Trim(),
							              DummyS = br.ReadBytes(12)
						              };

						// Diff is the scale span used by ScaleValue; for example, LowerScale 0 and
						// UpperScale 100 give Diff 100.
						channel.Diff = channel.UpperScale - channel.LowerScale;
						channel.IsIntegration = channel.Integration > 0;

						if (activ > 0)
						{
							result.Add(channel);
						}
					}
					else
					{
						var channel = new EcographAnalogChannel
						              {
							              Activ = true,
							              Number = dataDesc.Number,
							              ChannelMode = RecorderAnalogChannel.AnalogChannelMode.Average,
							              Name = name,
							              Unit = unit,
							              CommaDigits = comma,
							              ReferenzTemp = br.ReadUInt16(),
							              KKS_Description = ReadAnsiString(br, 14),
							              LowerScale = GetPointValue(br.ReadInt32(), comma),
							              UpperScale = GetPointValue(br.ReadInt32(), comma),
							              LowerZoom = GetPointValue(br.ReadInt32(), comma),
							              UpperZoom = GetPointValue(br.ReadInt32(), comma),
							              FilterTime = br.ReadUInt32(),
							              Resolution = br.ReadUInt16(),
							              Integration = br.ReadUInt16(),
							              IntegrationDimension = ReadAnsiString(br, Len_Channel_Dim).Trim(),
							              DummyS = br.ReadBytes(12)
						              };

						channel.Diff = channel.UpperScale - channel.LowerScale;
						channel.IsIntegration = channel.Integration > 0;

						if (activ > 0)
						{
							result.Add(channel);
						}
					}
				}
				finally
				{
					// Runs on every path, including continue, so each slot is left by its
					// descriptor length however much of it was read.
					br.BaseStream.Position = pos + dataDesc.BlockLen;
				}
			}

			return result;
		}

		/// <summary>
		/// Raw input type 1 or 3 maps to Power and 2 to Math; 0 and all other codes map to Off,
		/// which GetAnalogChannels skips.
		/// </summary>
		private RecorderAnalogChannel.AnalogInputType GetAnalogChannelType(ushort typ)
		{
			switch (typ)
			{
				case 1:
				case 3:
					return RecorderAnalogChannel.AnalogInputType.Power;
				case 2:
					return RecorderAnalogChannel.AnalogInputType.Math;
			}

			return RecorderAnalogChannel.AnalogInputType.Off;
		}

		/// <summary>
		/// Reads MaxDigitalChannelCount descriptor-led slots in the same way as GetAnalogChannels.
		/// Digital numbers are shifted by MaxAnalogChannelCount so they share one numbering with
		/// the analog channels: with 12 analog slots, descriptor number 3 becomes channel 15.
		/// RemoveInactivDigitalChannels and GetDigitalValues apply or undo the same offset when
		/// they match group slots.
		/// </summary>
		private List<IDeviceChannel> GetDigitalChannels(
			EndianBinaryReader br,
			EcographConfiguration config)
		{
			if (config == null)
			{
				// Unlike the analog reader, a missing configuration is fatal here.
				throw Logger.Fatal(new ArgumentException("GetDigitalChannels basicSettings == null!"));
			}

			var result = new List<IDeviceChannel>((int)config.MaxDigitalChannelCount);

			for (ushort i = 0; i < config.MaxDigitalChannelCount; i++)
			{
				var pos = br.BaseStream.Position;

				var dataDesc = new DataDesc(br);

				try
				{
					if (dataDesc.BlockId != CControlChars.DIGITAL_CH_DESCR)
					{
						continue;
					}

					var channel = new EcographDigitalChannel
					              {
						              Activ = true,
						              Number = (ushort)(config.MaxAnalogChannelCount + dataDesc.Number),
						              Typ = br.ReadUInt16(),
						              Name = ReadAnsiString(br, Len_Channel_Desc).Trim(),
						              KKS_Description = ReadAnsiString(br, 14).Trim(),
						              Mode = GetDigitalChannelSignalType(br.ReadUInt16()),
						              ControlFunction = br.ReadUInt16(),
						              Unit = ReadAnsiString(br, 6).Trim(),
						              PulseFactor = br.ReadInt16(),
						              CommaDigits = br.ReadUInt16(),
						              OffText = ReadAnsiString(br, 6).Trim(),
						              OnText = ReadAnsiString(br, 6).Trim(),
						              Message_0_1 = br.ReadUInt16(),
						              Message_1_0 = br.ReadUInt16(),
						              CommitMessage = br.ReadInt16(),
						              DummyB = br.ReadBytes(12)
					              };

					// The whole slot is read before filtering, since Mode and Typ come from it;
					// disabled channels are dropped only after parsing.
					if (channel.Mode == RecorderDigitalChannel.DigitalInputTypes.Off || channel.Typ == 0)
					{
						continue;
					}

					// Event and control inputs carry no unit, so the unit text read for them is
					// cleared.
					if (channel.Mode == RecorderDigitalChannel.DigitalInputTypes.OnOffEvent ||
					    channel.Mode == RecorderDigitalChannel.DigitalInputTypes.ControlInput)
					{
						channel.Unit = string.Empty;
					}

					result.Add(channel);
				}
				finally
				{
					br.BaseStream.Position = pos + dataDesc.BlockLen;
				}
			}

			return result;
		}

		/// <summary>
		/// Codes 1 to 5 map to input types; 0 and unknown codes become Off, which drops the
		/// channel.
		/// </summary>
		private RecorderDigitalChannel.DigitalInputTypes GetDigitalChannelSignalType(ushort typ)
		{
			switch (typ)
			{
				case 1:
					return RecorderDigitalChannel.DigitalInputTypes.OnOffEvent;
				case 2:
					return RecorderDigitalChannel.DigitalInputTypes.ControlInput;
				case 3:
					return RecorderDigitalChannel.DigitalInputTypes.PulseCounter;
				case 4:
					return RecorderDigitalChannel.DigitalInputTypes.OperationalTime;
				case 5:
					return RecorderDigitalChannel.DigitalInputTypes.EventAndOperationTime;
				default:
					return RecorderDigitalChannel.DigitalInputTypes.Off;
			}
		}

		/// <summary>
		/// Reads up to MaxGroupsCount group slots, which is 1 as set by GetBasicConfiguration. Each
		/// slot holds MaxChannelsPerGroup (6) analog channel numbers, analog slot ids and digital
		/// numbers, with 0xFFFF marking an empty slot. Analog numbers are channel numbers as
		/// stored; digital ones lack the analog offset. Groups with no channel left are dropped.
		/// After all groups are read, digital channels that nothing needs are removed.
		/// </summary>
		private List<EcographGroup> GetGroups(
			EndianBinaryReader br,
			EcographConfiguration config)
		{
			if (config == null)
			{
				throw Logger.Fatal(new ArgumentException("GetGroups basicSettings == null!"));
			}

			var result = new List<EcographGroup>((int)config.MaxGroupsCount);

			for (ushort i = 0; i < config.MaxGroupsCount; i++)
			{
				var pos = br.BaseStream.Position;

				var dataDesc = new DataDesc(br);

				try
				{
					if (dataDesc.BlockId != CControlChars.GRUPPEN_DESCR)
					{
						continue;
					}

					var group = new EcographGroup
					            {
						            ChannelNumbers = new List<short>(),
						            Number = dataDesc.Number,
						            Typ = br.ReadUInt16(),
						            Name = ReadAnsiString(br, Len_Group_Desc).Trim(),
						            A_Channel_Nrs = ReadUShortList(br, config.MaxChannelsPerGroup),
						            A_Channel_Ids = ReadUShortList(br, config.MaxChannelsPerGroup),
						            D_Channel_Nrs = ReadUShortList(br, config.MaxChannelsPerGroup),
						            EnvelopeCurve = br.ReadUInt16(),
						            DummyS = br.ReadBytes(12)
					            };

					// Keeps the unfiltered digital slots, because GetDigitalValues maps bit i of
					// the state byte to slot i, so empty slots must keep their positions.
					group.D_OriginalChannel_Nrs = new List<ushort>(group.D_Channel_Nrs);

					// Both analog lists are filtered on their own, so they stay index-aligned only
					// if their 0xFFFF entries sit in the same slots; SetAnalogChannelMode indexes
					// them in step.
					group.A_Channel_Nrs.RemoveAll(u => u == 0xFFFF);
					group.A_Channel_Ids.RemoveAll(u => u == 0xFFFF);
					group.D_Channel_Nrs.RemoveAll(u => u == 0xFFFF);

					// Must run after filtering, since it walks the filtered lists.
					SetAnalogChannelMode(config, group);

					// ChannelNumbers mixes analog numbers with raw digital slot numbers (without
					// the analog offset), each cast to short.
					foreach (var _u in group.A_Channel_Nrs)
					{
						group.ChannelNumbers.Add((short)_u);
					}

					foreach (var _u in group.D_Channel_Nrs)
					{
						group.ChannelNumbers.Add((short)_u);
					}

					if (group.ChannelNumbers.Count == 0)
					{
						continue;
					}

					result.Add(group);
				}
				finally
				{
					br.BaseStream.Position = pos + dataDesc.BlockLen;
				}
			}

			// Runs once after all groups are read, since any group may reference a digital
			// channel.
			RemoveInactivDigitalChannels(config, result);

			return result;
		}

		/// <summary>
		/// A digital channel is kept only if some group lists its number minus
		/// MaxAnalogChannelCount, or if its mode produces per-channel reports. For example, with 12
		/// analog slots, channel 15 stays when a group holds digital slot 3. Channels are first
		/// marked inactive and then removed in a second pass, so config.Channels is not changed
		/// while it is enumerated.
		/// </summary>
		private void RemoveInactivDigitalChannels(EcographConfiguration config, List<EcographGroup> groups)
		{
			foreach (var channel in config.Channels)
			{
				var channel1 = channel as EcographDigitalChannel;

				if (channel1 == null)
				{
					continue;
				}

				if (!groups.Exists(g => g.D_Channel_Nrs.Exists(d => d == channel.Number - config.MaxAnalogChannelCount)) &&
				    !AreDigitalReportsAvailable(channel))
				{
					channel1.Activ = false;
				}
			}

			config.Channels.RemoveAll(c => c is EcographDigitalChannel && !c.Activ);
		}

		/// <summary>
		/// For each analog slot, sets the mode of the matching analog or math channel from the slot
		/// id. The mode decides whether GetAnalogValues reads one sample, two or none for that
		/// channel, so it must match what the recorder wrote.
		/// </summary>
		private void SetAnalogChannelMode(EcographConfiguration config, EcographGroup group)
		{
			for (var i = 0;
			     i < group.A_Channel_Nrs.Count;
			     i++)
			{
				var channelNr = group.A_Channel_Nrs[i];

				// -1 means there is no next slot; it fails the channelNr2 >= 0 test below.
				var channelNr2 = -1;

				if (i + 1 < group.A_Channel_Nrs.Count)
				{
					channelNr2 = group.A_Channel_Nrs[i + 1];
				}

				var channel =
					config.Channels.Find(
						c => c is EcographAnalogChannel && c.Number == channelNr) as EcographAnalogChannel;

				if (channel != null)
				{
					channel.ChannelMode = GetAnalogChannelMode(group.A_Channel_Ids[i]);

					if (channelNr >= 0 && channelNr2 >= 0 && channelNr == channelNr2 && group.A_Channel_Ids[i] == 2 &&
					    group.A_Channel_Ids[i + 1] == 3)
					{
						channel.ChannelMode = RecorderAnalogChannel.AnalogChannelMode.EnvelopeCurve;
					}
				}

				var channel1 =
					config.Channels.Find(
						c => c is EcographMathChannel && c.Number == channelNr) as EcographMathChannel;

				if (channel1 != null)
				{
					channel1.Mode = GetMathChannelMode(group.A_Channel_Ids[i]);

					if (channelNr >= 0 && channelNr2 >= 0 && channelNr == channelNr2 && group.A_Channel_Ids[i] == 2 &&
					    group.A_Channel_Ids[i + 1] == 3)
					{
						channel1.Mode = RecorderMathChannel.MathChannelMode.Envelope;
					}
				}
			}
		}

		/// <summary>
		/// Ids 0 to 3 give Average, Current, Min and Max, and 4 gives EnvelopeCurve. Any other id
		/// gives None, which makes GetAnalogValues, GetAnalogSingleValues and the analog report
		/// reader skip the channel.
		/// </summary>
		private RecorderAnalogChannel.AnalogChannelMode GetAnalogChannelMode(ushort mode)
		{
			switch (mode)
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

				default:
					return RecorderAnalogChannel.AnalogChannelMode.None;
			}
		}

		/// <summary>
		/// Unknown ids give Off. Math channels have no envelope code here; they reach Envelope only
		/// through the paired 2/3 rule in SetAnalogChannelMode.
		/// </summary>
		private RecorderMathChannel.MathChannelMode GetMathChannelMode(ushort mode)
		{
			switch (mode)
			{
				case 0:
					return RecorderMathChannel.MathChannelMode.Average;
				case 1:
					return RecorderMathChannel.MathChannelMode.Current;
				case 2:
					return RecorderMathChannel.MathChannelMode.Min;
				case 3:
					return RecorderMathChannel.MathChannelMode.Max;

				default:
					return RecorderMathChannel.MathChannelMode.Off;
			}
		}

		/// <summary>
		/// Reads len consecutive 16-bit words in the reader's byte order, keeping 0xFFFF
		/// placeholders for the caller to filter.
		/// </summary>
		private List<ushort> ReadUShortList(EndianBinaryReader br, int len)
		{
			var result = new List<ushort>();

			for (var i = 0;
			     i < len;
			     i++)
			{
				result.Add(br.ReadUInt16());
			}

			return result;
		}

		/// <summary>
		/// Reads one message-text block in which the system, limit and state texts follow each
		/// other, each Len_Mld_Txt bytes wide. The list index becomes the message number that
		/// GetSysMessages uses to look up a text by id. Reading stops early once the position
		/// passes the block end, and the finally block always leaves the stream at pos + BlockLen.
		/// </summary>
		private List<EcographMessage> GetMessages(
			EndianBinaryReader br,
			EcographConfiguration config)
		{
			if (config == null)
			{
				throw Logger.Fatal(new ArgumentException("GetGroups basicSettings == null!"));
			}

			var ms = config.SystemMessageCount + config.LimitMessageCount + config.StateMessageCount;

			var result = new List<EcographMessage>((int)config.SystemMessageCount);

			var pos = br.BaseStream.Position;

			var dataDesc = new DataDesc(br);

			if (dataDesc.BlockId != CControlChars.MELD_DESCR)
			{
				// This return comes before the try, so the stream stays just after the descriptor.
				return result;
			}

			try
			{
				for (ushort i = 0; i < ms; i++)
				{
					var message = new EcographMessage
					              {
						              Number = i,
						              Text = ReadAnsiString(br, Len_Mld_Txt).Trim()
					              };

					result.Add(message);

					if (br.BaseStream.Position > pos + dataDesc.BlockLen)
					{
						break;
					}
				}

				// Twelve trailing bytes are consumed here; the finally block repositions the
				// stream anyway.
				br.ReadBytes(12);

				return result;
			}
			finally
			{
				br.BaseStream.Position = pos + dataDesc.BlockLen;
			}
		}

		/// <summary>
		/// Decodes one data set: a length field, a time delta added to dataBlock.DiffTime, a run of
		/// control-byte records, and the length repeated at the end. Values and messages are
		/// stamped with Begin + DiffTime, so the deltas add up across the block's data sets.
		/// Returns false on an unknown control byte. A length mismatch only marks the block
		/// damaged, which ParseRecordDataBlock checks after the call. Exceptions are logged and
		/// rethrown as DeviceClientException.
		/// </summary>
		private bool ReadRecordDataSet(EndianBinaryReader br, EcographDataBlock dataBlock, EcographConfiguration deviceConfig)
		{
			var decDeltaPos = br.BaseStream.Position;

			try
			{
				dataBlock.LengthDsl = br.ReadByte();
				var lDsl = 0;

				var dslOffset = 0;

				// A zero length byte means the real length follows as a 16-bit word. dslOffset is
				// the size of the leading length field (1 or 3 bytes); the same size is repeated
				// at the end, hence 2 * dslOffset below.
				if (dataBlock.LengthDsl == 0)
				{
					lDsl = br.ReadUInt16();
					dslOffset = 3;
				}
				else
				{
					lDsl = dataBlock.LengthDsl;
					dslOffset = 1;
				}

				long t = 0;
				var MSB_delta_Time = br.ReadByte();

				var MSBdd1 = 0;

				// The top bits of the first delta byte choose the encoding. With 0xxxxxxx, the
				// byte itself is the seconds (0x3C is 60 s). With 10xxxxxx, its low 6 bits and the
				// next byte form a 14-bit count (0x81 0x2C gives 0x012C, 300 s). Otherwise the
				// next four bytes hold the count and the first byte's low bits are not used.
				// MSBdd1 is the number of bytes consumed.
				if (MSB_delta_Time >= 0x0 && MSB_delta_Time <= 0x7F)
				{
					t = MSB_delta_Time;
					MSBdd1 = 1;
				}
				else if ((MSB_delta_Time & 0xFF & 0xC0) == 0x80)
				{
					var arr = new byte[]
					          {
						          0x00,
						          0x00,
						          (byte)(MSB_delta_Time & 0x3F),
						          br.ReadByte()
					          };

					// The array is reversed before BitConverter.ToInt32 so the byte read first
					// becomes the most significant one on a little-endian host.
					t = BitConverter.ToInt32(arr.Reverse(), 0);
					MSBdd1 = 2;
				}
				else
				{
					t =
						BitConverter.ToInt32(
							new byte[]
							{
								br.ReadByte(),
								br.ReadByte(),
								br.ReadByte(),
								br.ReadByte()
							}.Reverse(),
							0);

					MSBdd1 = 5;
				}

				// Deltas add up: data sets with deltas of 60 s and 300 s stamp their values at
				// Begin + 60 s and Begin + 360 s.
				dataBlock.DiffTime = dataBlock.DiffTime.Add(new TimeSpan(TimeSpan.TicksPerSecond * t));

				// Payload size is the total length minus both length fields minus the delta bytes;
				// for example, length 20 in short form with a 1-byte delta gives 20 - 2 - 1 = 17.
				dataBlock.LengthData = (int)lDsl - 2 * dslOffset - MSBdd1;

				// until is fixed before decoding, while LengthData is decremented as bytes are
				// consumed; GetAnalogValues stops reading group slots once LengthData reaches 0.
				var until = br.BaseStream.Position + dataBlock.LengthData;

				while (br.BaseStream.Position < until)
				{
					var controlByte = br.ReadByte();

					dataBlock.LengthData -= 1;

					// The top two bits choose the record family, and within the analog and default
					// families the top five bits choose the subtype. The low three bits are left
					// to the readers as group id or interval.
					switch ((EcographDataBlock.EcographDataKeys)(controlByte & 0xC0))
					{
						case EcographDataBlock.EcographDataKeys.Analog:
							switch ((EcographDataBlock.EcographDataKeys)(controlByte & 0xF8))
							{
								case EcographDataBlock.EcographDataKeys.Analog:
								case EcographDataBlock.EcographDataKeys.AnalogMinMax:
									dataBlock.Values.AddRange(GetAnalogValues(br, controlByte, dataBlock, deviceConfig));
									break;

								case EcographDataBlock.EcographDataKeys.AnalogHighSpeed:
									dataBlock.Values.AddRange(GetAnalogHighSpeedValues(br, controlByte, deviceConfig));
									break;

								default:
									dataBlock.Quality = MassStorageQuality.MassStorageDamaged;
									Logger.Error(
										"ReadRecordDataSet: Unknown dsControlChar! Position: " +
										br.BaseStream.Position +
										" Record data set begin: " +
										decDeltaPos,
										DeviceAccessCodes.InvalidConfigurationFile);

									return false;
							}
							break;

						case EcographDataBlock.EcographDataKeys.AnalogSingle:
							dataBlock.Values.AddRange(GetAnalogSingleValues(br, controlByte, dataBlock, deviceConfig));
							break;

						case EcographDataBlock.EcographDataKeys.AnalogSingleHihgSpeed:
							dataBlock.Values.AddRange(GetAnalogSingleHighSpeedValues(br, controlByte, dataBlock, deviceConfig));
							break;

						default:
							switch ((EcographDataBlock.EcographDataKeys)(controlByte & 0xF8))
							{
								case EcographDataBlock.EcographDataKeys.ReportValues:
									dataBlock.Reports.AddRange(GetAnalysisReports(br, controlByte, dataBlock, deviceConfig));
									break;

								case EcographDataBlock.EcographDataKeys.SysMessage:
									dataBlock.Messages.AddRange(GetSysMessages(br, dataBlock, deviceConfig));
									break;

								case EcographDataBlock.EcographDataKeys.Digital:
									dataBlock.Values.AddRange(GetDigitalValues(br, controlByte, dataBlock, deviceConfig));
									break;

								default:
									dataBlock.Quality = MassStorageQuality.MassStorageDamaged;
									Logger.Error(
										"ReadRecordDataSet: Unknown dsControlChar! Position: " +
										br.BaseStream.Position +
										" Record data set begin: " +
										decDeltaPos,
										DeviceAccessCodes.InvalidConfigurationFile);

									return false;
							}
							break;
					}
				}

				var hh = 0;

				// The trailing length mirrors the leading one: a 16-bit word plus a byte in the
				// long form, a single byte otherwise.
				if (dataBlock.LengthDsl == 0)
				{
					hh = br.ReadUInt16();
					br.ReadByte();
				}
				else
				{
					hh = br.ReadByte();
				}

				// A mismatch means the data set did not parse to its declared length; the loop in
				// ParseRecordDataBlock stops once it sees the damaged quality.
				if (hh != lDsl)
				{
					Logger.Error(
						"ReadRecordDataSet: Invalid length compare! Position: " + br.BaseStream.Position +
						" Record data set begin: " +
						decDeltaPos,
						DeviceAccessCodes.InvalidConfigurationFile);

					dataBlock.Quality = MassStorageQuality.MassStorageDamaged;
				}
			}
			catch (Exception ex)
			{
				Logger.Error(
					string.Format(
						"Exception occured in ReadRecordDataSet! Position: {0} File: {1}",
						br.BaseStream.Position,
						(br.BaseStream as FileStream).Name),
					DeviceAccessCodes.InvalidConfigurationFile,
					ex);

				throw new DeviceClientException(
					DeviceAccessCodes.InvalidConfigurationFile,
					DeviceAccessCatgories.Configuration);
			}

			return true;
		}

		/// <summary>
		/// Reads one sample per active channel of the group, in slot order; the group comes from
		/// the low three bits of the control byte. Each sample is a 16-bit raw value. Envelope
		/// channels read a second one, fill MinValue and MaxValue, and set Value to 0. Analog
		/// channels are matched first, and math channels only when no analog channel has that
		/// number. Channels in mode None or Off read nothing.
		/// </summary>
		private List<IDeviceValue> GetAnalogValues(
			EndianBinaryReader br,
			byte controlByte,
			EcographDataBlock dataBlock,
			IDeviceConfiguration deviceConfig)
		{
			var result = new List<IDeviceValue>();

			var config = (EcographConfiguration)deviceConfig;

			var groupId = (byte)(controlByte & 7);

			var group = config.Groups.GetGroupById(groupId);

			if (group == null)
			{
				Logger.Error(
					"EcographStorageInterpreter.GetAnalogValues Group not found! Position: " + br.BaseStream.Position);

				return new List<IDeviceValue>();
			}

			foreach (var ch in group.A_Channel_Nrs)
			{
				if (ch < 0 || dataBlock.LengthData <= 0)
				{
					continue;
				}

				var channel = deviceConfig.Channels.GetByTypeAndNr(typeof(EcographAnalogChannel), (short)ch);

				if (channel != null && channel is EcographAnalogChannel)
				{
					var analogChannel = (EcographAnalogChannel)channel;

					if (analogChannel.ChannelMode == RecorderAnalogChannel.AnalogChannelMode.None)
					{
						continue;
					}

					// value1 keeps the raw bytes so GetValueState can compare them with the
					// configured under-range, over-range and invalid codes.
					var value1 = new byte[2];

					var value = new EcographAnalogValue
					            {
						            GroupId = group.Number,
						            IsHighSpeed = false,
						            TimeStamp = dataBlock.Begin.Add(dataBlock.DiffTime),
						            ChannelNr = channel.Number,
						            IsHour25 = !dataBlock.IsStandardTime,
						            Value = ScaleValue(
							            2,
							            value1[0] = br.ReadByte(),
							            value1[1] = br.ReadByte(),
							            analogChannel.LowerScale,
							            analogChannel.Diff,
							            analogChannel.Resolution,
							            config.BeginRangeNorm)
					            };

					dataBlock.LengthData -= 2;

					byte[] value2 = null;

					if (analogChannel.ChannelMode == RecorderAnalogChannel.AnalogChannelMode.EnvelopeCurve)
					{
						value2 = new byte[2];

						var max =
							ScaleValue(
								2,
								value2[0] = br.ReadByte(),
								value2[1] = br.ReadByte(),
								analogChannel.LowerScale,
								analogChannel.Diff,
								analogChannel.Resolution,
								config.BeginRangeNorm);

						value.MinValue = value.Value;
						value.Value = 0;
						value.MaxValue = max;

						dataBlock.LengthData -= 2;
					}

					value.State = GetValueState(analogChannel.ChannelMode, value1, value2, config);
					ResetInvalidAnalogValues(value, br);
					result.Add(value);
				}

				if (channel == null)
				{
					channel = deviceConfig.Channels.GetByTypeAndNr(typeof(EcographMathChannel), (short)ch);
				}

				if (channel != null && channel is EcographMathChannel)
				{
					var mathChannel = (EcographMathChannel)channel;

					if (mathChannel.Mode != RecorderMathChannel.MathChannelMode.Off)
					{
						var value = new EcographAnalogValue
						            {
							            GroupId = group.Number,
							            IsHighSpeed = false,
							            TimeStamp = dataBlock.Begin.Add(dataBlock.DiffTime),
							            ChannelNr = channel.Number,
							            IsHour25 = !dataBlock.IsStandardTime,
							            Value = ScaleValue(
								            2,
								            br.ReadByte(),
								            br.ReadByte(),
								            mathChannel.LowerScale,
								            mathChannel.Diff,
								            mathChannel.Resolution,
								            config.BeginRangeNorm)
						            };

						dataBlock.LengthData -= 2;

						if (mathChannel.Mode == RecorderMathChannel.MathChannelMode.Envelope)
						{
							var max =
								ScaleValue(
									2,
									br.ReadByte(),
									br.ReadByte(),
									mathChannel.LowerScale,
									mathChannel.Diff,
									mathChannel.Resolution,
									config.BeginRangeNorm);

							value.MinValue = value.Value;
							value.Value = 0;
							value.MaxValue = max;

							dataBlock.LengthData -= 2;
						}

						ResetInvalidAnalogValues(value, br);
						result.Add(value);
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Converts raw counts into scaled units. raw is b1 alone for len 1, otherwise the signed
		/// 16-bit value b1*256 + b2; the result is (raw - beginRangeNorm) * diff / res + scale.
		/// Example: bytes 0x01 0xF4 give 500, and with beginRangeNorm 0, diff 100, res 1000 and
		/// scale 0 the value is 50. Returns NaN only when the calculation throws.
		/// </summary>
		private float ScaleValue(int len, byte b1, byte b2, float scale, double diff, int res, short beginRangeNorm)
		{
			var result = 0;

			try
			{
				if (len == 1)
				{
					result = b1;
				}
				else
				{
					// The short cast makes 0x8000 and above negative; bytes 0xFF 0x38 give -200.
					result = (short)(256 * b1 + b2);
				}

				return (float)((result - beginRangeNorm) * diff / res) + scale;
			}
			catch (Exception)
			{
			}

			return float.NaN;
		}

		/// <summary>
		/// Consumes nine 16-bit samples for each analog slot of the group, up to
		/// MaxChannelsPerGroup, and returns no values; the reads keep the stream aligned for the
		/// next control byte. Slots beyond the group's filtered analog list read nothing.
		/// </summary>
		private List<IDeviceValue> GetAnalogHighSpeedValues(
			EndianBinaryReader br,
			byte controlByte,
			IDeviceConfiguration deviceConfig)
		{
			var groupId = (byte)(controlByte & 0x7);

			for (var index = 0; index < ((EcographConfiguration)deviceConfig).MaxChannelsPerGroup; index++)
			{
				var group = ((EcographConfiguration)deviceConfig).Groups.GetGroupById(groupId);

				if (group == null || group.A_Channel_Nrs.Count <= index)
				{
					Logger.Warn("EcographStorageInterpreter.GetAnalogHighSpeedValues can't find the group.");
					continue;
				}

				var channelNr = group.A_Channel_Nrs[index];

				if (channelNr < 0)
				{
					continue;
				}

				for (var sampleCounter = 0;
				     sampleCounter < 9;
				     sampleCounter++)
				{
					br.ReadUInt16();
				}
			}

			return new List<IDeviceValue>();
		}

		/// <summary>
		/// Reads a single analog sample addressed by the control byte: the low 3 bits give the
		/// group and bits 3 to 5 the analog channel number. For example, low six bits 011010 give
		/// group 2, channel 3. Every path consumes four bytes, the 16-bit value and a following
		/// 16-bit word, so unknown or disabled channels still leave the stream aligned.
		/// </summary>
		private List<IDeviceValue> GetAnalogSingleValues(
			EndianBinaryReader br,
			byte controlByte,
			EcographDataBlock dataBlock,
			IDeviceConfiguration deviceConfig)
		{
			var config = (EcographConfiguration)deviceConfig;

			var result = new List<IDeviceValue>();

			// Bit 0.0 - 0.2
			var groupId = (byte)(controlByte & 0x7);
			// Bits 3 to 5 are shifted down to 0 to 7, so only analog channels numbered 0 to 7 can
			// be addressed this way.
			var channelId = (byte)((controlByte & 0x38) >> 3);

			var channel =
				deviceConfig.Channels.GetByTypeAndNr(typeof(EcographAnalogChannel), channelId) as
				EcographAnalogChannel;

			if (channel == null)
			{
				Logger.Error("EcographStorageInterpreter.GetAnalogSingleValues can't find the channel.");
				br.ReadBytes(4); // value and 2 bytes
				return result;
			}

			if (channel.ChannelMode == RecorderAnalogChannel.AnalogChannelMode.None)
			{
				br.ReadBytes(4); // value and 2 bytes
				return result;
			}

			var value1 = new byte[2];

			var value = new EcographAnalogValue
			            {
				            GroupId = groupId,
				            IsHighSpeed = false,
				            TimeStamp = dataBlock.Begin.Add(dataBlock.DiffTime),
				            ChannelNr = channel.Number,
				            IsHour25 = !dataBlock.IsStandardTime,
				            Value = ScaleValue(
					            2,
					            value1[0] = br.ReadByte(),
					            value1[1] = br.ReadByte(),
					            channel.LowerScale,
					            channel.Diff,
					            channel.Resolution,
					            config.BeginRangeNorm),
				            State = GetValueState(channel.ChannelMode, value1, null, config)
			            };

			br.ReadUInt16();

			ResetInvalidAnalogValues(value, br);
			result.Add(value);

			return result;
		}

		/// <summary>
		/// Consumes nine 16-bit samples after the control byte and returns no values, keeping the
		/// stream aligned.
		/// </summary>
		private List<IDeviceValue> GetAnalogSingleHighSpeedValues(
			EndianBinaryReader br,
			byte controlByte,
			EcographDataBlock dataBlock,
			IDeviceConfiguration deviceConfig)
		{
			var channelId = (byte)(controlByte & 0x38);

			if (channelId >= 0)
			{
				for (var sampleCounter = 0;
				     sampleCounter < 9;
				     sampleCounter++)
				{
					br.ReadUInt16();
				}
			}

			return new List<IDeviceValue>();
		}

		/// <summary>
		/// Decodes a report record: the interval is the low three bits plus one (1 to 8), followed
		/// by begin time, end time and a period. Interval 5 reads an external batch report.
		/// Intervals 1 to 4 (intermediate, daily, monthly, yearly) read one report per analog or
		/// math channel, then one per report-capable digital channel. Other intervals read nothing
		/// past the header.
		/// </summary>
		private List<IDeviceReport> GetAnalysisReports(
			EndianBinaryReader br,
			byte controlByte,
			EcographDataBlock dataBlock,
			IDeviceConfiguration deviceConfig)
		{
			var result = new List<IDeviceReport>();

			// Example: low bits 001 give interval 2, a daily report.
			var intervall = (controlByte & 7) + 1;

			var start = GetRecordTime(br);
			var stop = GetRecordTime(br);
			// The period is a whole number of seconds taken from a 32-bit word.
			var period = new TimeSpan(TimeSpan.TicksPerSecond * br.ReadUInt32());

			var reportType = GetReportType(intervall);

			var report = GetBatchReport(
				br,
				deviceConfig,
				reportType,
				start,
				stop,
				period,
				!dataBlock.IsStandardTime,
				intervall);

			if (report != null)
			{
				result.Add(report);
			}

			// Channel reports are read in config.Channels order, analog and math first and then
			// digital, so the file must hold them in that order and only for the channels that
			// survived configuration parsing.
			if (intervall >= 1 && intervall <= 4)
			{
				result.AddRange(
					GetAnalogChannelReports(
						br,
						deviceConfig,
						reportType,
						start,
						stop,
						period,
						!dataBlock.IsStandardTime));

				result.AddRange(
					GetDigitalChannelReports(
						br,
						deviceConfig,
						reportType,
						start,
						stop,
						period,
						!dataBlock.IsStandardTime));
			}

			return result;
		}

		/// <summary>
		/// Reads the external batch record only for interval 5 and otherwise returns null without
		/// consuming bytes. The text fields have fixed widths of 35, 35, 22, 22, 20 and 35 bytes.
		/// Status keeps its low seven bits, and bits 0 to 4 become the flags below. ReserveValue is
		/// decoded by BitConverter in host byte order.
		/// </summary>
		private Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph.Reports.EcographBatchReport
			GetBatchReport(
				EndianBinaryReader br,
				IDeviceConfiguration deviceConfig,
				DeviceReportBase.ReportTypes type,
				DateTime start,
				DateTime stop,
				TimeSpan period,
				bool isHour25,
				int intervall)
		{
			if (type != DeviceReportBase.ReportTypes.External || intervall != 5)
			{
				return null;
			}

			var result = new EcographBatchReport
			             {
				             Begin = start,
				             End = stop,
				             Period = period,
				             Type = type,
				             IsHour25 = isHour25,
				             Id = (ushort)deviceConfig.Id,
				             StartUserName = ReadAnsiString(br, 35),
				             StopUserName = ReadAnsiString(br, 35),
				             Name = ReadAnsiString(br, Len_Mld_Txt),
				             Code = ReadAnsiString(br, Len_Mld_Txt),
				             Number = ReadAnsiString(br, 20),
				             Status = (byte)(br.ReadByte() & 0x7F),
				             ReserveValue = BitConverter.ToDouble(br.ReadBytes(8), 0),
				             ReserveText = ReadAnsiString(br, 35)
			             };

			// Example: Status 0x05 sets IsUnitNotReleased and IsDeviceError.
			result.IsUnitNotReleased = (result.Status & 0x01) == 0x01;
			result.IsLimitFailure = (result.Status & 0x02) == 0x02;
			result.IsDeviceError = (result.Status & 0x04) == 0x04;
			result.IsPowerFailure = (result.Status & 0x08) == 0x08;
			result.IsMaintenance = (result.Status & 0x10) == 0x10;

			return result;
		}

		/// <summary>
		/// Intervals 1 to 5 map to report types; 6 to 8 give None.
		/// </summary>
		private DeviceReportBase.ReportTypes GetReportType(int intervall)
		{
			switch (intervall)
			{
				case 1:
					return DeviceReportBase.ReportTypes.Intermediate;
				case 2:
					return DeviceReportBase.ReportTypes.Daily;
				case 3:
					return DeviceReportBase.ReportTypes.Monthly;
				case 4:
					return DeviceReportBase.ReportTypes.Yearly;
				case 5:
					return DeviceReportBase.ReportTypes.External;
			}

			return DeviceReportBase.ReportTypes.None;
		}

		/// <summary>
		/// Builds one report per digital channel that AreDigitalReportsAvailable accepts, each
		/// reading an 8-byte counter; other channels read nothing.
		/// </summary>
		private List<IDeviceReport> GetDigitalChannelReports(
			EndianBinaryReader br,
			IDeviceConfiguration deviceConfig,
			DeviceReportBase.ReportTypes type,
			DateTime start,
			DateTime stop,
			TimeSpan period,
			bool isHour25)
		{
			var result = new List<IDeviceReport>();

			for (ushort i = 0; i < deviceConfig.Channels.Count; i++)
			{
				var channel = deviceConfig.Channels[i];

				if (!AreDigitalReportsAvailable(channel))
				{
					continue;
				}

				var report = GetDigitalChannelReport(br, type, start, stop, period, isHour25, channel);

				if (report != null)
				{
					ResetInvalidDigitalReportValues(report, br);
					result.Add(report);
				}
			}

			return result;
		}

		/// <summary>
		/// Pulse counter, operational time and combined event/operational-time inputs carry
		/// counters in reports. The same test keeps such channels in the configuration even when no
		/// group uses them.
		/// </summary>
		private bool AreDigitalReportsAvailable(IDeviceChannel channel)
		{
			if (!(channel is EcographDigitalChannel))
			{
				return false;
			}

			var _Channel = (EcographDigitalChannel)channel;

			switch (_Channel.Mode)
			{
				case RecorderDigitalChannel.DigitalInputTypes.PulseCounter:
				case RecorderDigitalChannel.DigitalInputTypes.OperationalTime:
				case RecorderDigitalChannel.DigitalInputTypes.EventAndOperationTime:
					return true;
			}

			return false;
		}

		/// <summary>
		/// Reads only the counter; all other fields come from the surrounding report record.
		/// </summary>
		private EcographDigitalReport GetDigitalChannelReport(
			EndianBinaryReader br,
			DeviceReportBase.ReportTypes type,
			DateTime start,
			DateTime stop,
			TimeSpan period,
			bool isHour25,
			IDeviceChannel channel)
		{
			return new EcographDigitalReport
			       {
				       Counter = br.ReadDouble(),
				       Period = period,
				       ChannelNumber = channel.Number,
				       Type = type,
				       Begin = start,
				       End = stop,
				       IsHour25 = isHour25
			       };
		}

		/// <summary>
		/// Analog channels go to GetAnalogChannelReport and math channels to GetMathChannelReport;
		/// either returns null and reads nothing when the channel mode is None or Off.
		/// </summary>
		private List<IDeviceReport> GetAnalogChannelReports(
			EndianBinaryReader br,
			IDeviceConfiguration deviceConfig,
			DeviceReportBase.ReportTypes type,
			DateTime start,
			DateTime stop,
			TimeSpan period,
			bool isHour25)
		{
			var result = new List<IDeviceReport>();

			for (ushort i = 0; i < deviceConfig.Channels.Count; i++)
			{
				var channel = deviceConfig.Channels[i];

				if (channel is EcographAnalogChannel)
				{
					var report = GetAnalogChannelReport(br, deviceConfig, type, start, stop, period, isHour25, channel);

					if (report != null)
					{
						result.Add(report);
					}
				}
				else if (channel is EcographMathChannel)
				{
					var report = GetMathChannelReport(br, deviceConfig, type, start, stop, period, isHour25, channel);

					if (report != null)
					{
						result.Add(report);
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Reads min, its timestamp, max, its timestamp and the average. Each value is 1 byte when
		/// Resolution is at most 255 and 2 bytes otherwise. An 8-byte counter follows for
		/// integrating channels. The Min and Max flags are added to ValueType only when their
		/// timestamps are valid, and the value state comes from the average's raw bytes.
		/// </summary>
		private EcographAnalogReport GetAnalogChannelReport(
			EndianBinaryReader br,
			IDeviceConfiguration deviceConfig,
			DeviceReportBase.ReportTypes type,
			DateTime start,
			DateTime stop,
			TimeSpan period,
			bool isHour25,
			IDeviceChannel channel)
		{
			if (!(channel is EcographAnalogChannel) ||
			    ((EcographAnalogChannel)channel).ChannelMode == RecorderAnalogChannel.AnalogChannelMode.None)
			{
				return null;
			}

			var _DeviceConfiguration = (EcographConfiguration)deviceConfig;
			var _Channel = (EcographAnalogChannel)channel;

			// Example: Resolution 1000 gives 2-byte values and Resolution 200 gives 1-byte values;
			// ScaleValue receives the same length.
			var len = _Channel.Resolution > 255 ? 2 : 1;

			var value = new byte[2];

			var result = new EcographAnalogReport
			             {
				             Min =
					             ScaleValue(
						             len,
						             br.ReadByte(),
						             len > 1 ? br.ReadByte() : (byte)0,
						             _Channel.LowerScale,
						             _Channel.Diff,
						             _Channel.Resolution,
						             _DeviceConfiguration.BeginRangeNorm),
				             MinTimestamp = GetRecordTime(br),
				             Max =
					             ScaleValue(
						             len,
						             br.ReadByte(),
						             len > 1 ? br.ReadByte() : (byte)0,
						             _Channel.LowerScale,
						             _Channel.Diff,
						             _Channel.Resolution,
						             _DeviceConfiguration.BeginRangeNorm),
				             MaxTimestamp = GetRecordTime(br),
				             ValueType = RecorderDataBlockBase.ValueTypeKeys.AverageValue,
				             Average =
					             ScaleValue(
						             len,
						             value[0] = br.ReadByte(),
						             value[1] = len > 1 ? br.ReadByte() : (byte)0,
						             _Channel.LowerScale,
						             _Channel.Diff,
						             _Channel.Resolution,
						             _DeviceConfiguration.BeginRangeNorm),
				             Period = period,
				             ChannelNumber = channel.Number,
				             Type = type,
				             Begin = start,
				             End = stop,
				             IsHour25 = isHour25
			             };

			// Counter-mode channels report no min, max or average: the values are zeroed and the
			// timestamps set to 1800-01-01, the value used elsewhere for unset times.
			if (_Channel.ChannelMode == RecorderAnalogChannel.AnalogChannelMode.Counter)
			{
				result.Max = 0f;
				result.Min = 0f;
				result.Average = 0f;

				result.MaxTimestamp = new DateTime(1800, 1, 1);
				result.MinTimestamp = new DateTime(1800, 1, 1);
			}

			if (IsRecordTimeValid(result.MinTimestamp))
			{
				result.ValueType |= RecorderDataBlockBase.ValueTypeKeys.MinValue;
			}

			if (IsRecordTimeValid(result.MaxTimestamp))
			{
				result.ValueType |= RecorderDataBlockBase.ValueTypeKeys.MaxValue;
			}

			result.ValueState = GetValueState(
				RecorderDataBlockBase.ValueTypeKeys.AverageValue,
				value,
				null,
				(EcographConfiguration)deviceConfig);

			// The counter is read last and only for integrating channels, so IsIntegration must
			// match the layout the recorder wrote.
			if (_Channel.IsIntegration)
			{
				result.Counter = br.ReadDouble();
			}

			ResetInvalidAnalogReportValues(result, br);

			return result;
		}

		/// <summary>
		/// Uses the same record layout as GetAnalogChannelReport, for math channels. The raw bytes
		/// are read into locals first, in file order, and the value state uses the math mode rather
		/// than always the average type.
		/// </summary>
		private EcographAnalogReport GetMathChannelReport(
			EndianBinaryReader br,
			IDeviceConfiguration deviceConfig,
			DeviceReportBase.ReportTypes type,
			DateTime start,
			DateTime stop,
			TimeSpan period,
			bool isHour25,
			IDeviceChannel channel)
		{
			if (!(channel is EcographMathChannel) ||
			    ((EcographMathChannel)channel).Mode == RecorderMathChannel.MathChannelMode.Off)
			{
				return null;
			}

			var _DeviceConfiguration = (EcographConfiguration)deviceConfig;
			var _Channel = (EcographMathChannel)channel;

			var len = _Channel.Resolution > 255 ? 2 : 1;

			var min = br.ReadByte();
			var min2 = len > 1 ? br.ReadByte() : (byte)0;
			var minT = GetRecordTime(br);

			var max = br.ReadByte();
			var max2 = len > 1 ? br.ReadByte() : (byte)0;
			var maxT = GetRecordTime(br);

			var value = br.ReadByte();
			var value2 = len > 1 ? br.ReadByte() : (byte)0;

			var result = new EcographAnalogReport
			             {
				             Min = ScaleValue(
					             len,
					             min,
					             min2,
					             _Channel.LowerScale,
					             _Channel.Diff,
					             _Channel.Resolution,
					             _DeviceConfiguration.BeginRangeNorm),
				             MinTimestamp = minT,
				             Max = ScaleValue(
					             len,
					             max,
					             max2,
					             _Channel.LowerScale,
					             _Channel.Diff,
					             _Channel.Resolution,
					             _DeviceConfiguration.BeginRangeNorm),
				             MaxTimestamp = maxT,
				             ValueType = RecorderDataBlockBase.ValueTypeKeys.AverageValue,
				             Average = ScaleValue(
					             len,
					             value,
					             value2,
					             _Channel.LowerScale,
					             _Channel.Diff,
					             _Channel.Resolution,
					             _DeviceConfiguration.BeginRangeNorm),
				             Period = period,
				             ChannelNumber = channel.Number,
				             Type = type,
				             Begin = start,
				             End = stop,
				             IsHour25 = isHour25
			             };

			result.ValueState = GetValueState(
				_Channel.Mode,
				new[]
				{
					value,
					value2
				},
				null,
				(EcographConfiguration)deviceConfig);

			if (_Channel.Mode == RecorderMathChannel.MathChannelMode.DigitalCounter)
			{
				result.Max = 0f;
				result.Min = 0f;
				result.Average = 0f;

				result.MaxTimestamp = new DateTime(1800, 1, 1);
				result.MinTimestamp = new DateTime(1800, 1, 1);
			}

			if (IsRecordTimeValid(result.MinTimestamp))
			{
				result.ValueType |= RecorderDataBlockBase.ValueTypeKeys.MinValue;
			}

			if (IsRecordTimeValid(result.MaxTimestamp))
			{
				result.ValueType |= RecorderDataBlockBase.ValueTypeKeys.MaxValue;
			}

			if (_Channel.IsIntegration)
			{
				result.Counter = br.ReadDouble();
			}

			ResetInvalidAnalogReportValues(result, br);

			return result;
		}

		/// <summary>
		/// Reads one state byte for the group, where bit i, as tested by IsBitEnabled, belongs to
		/// the i-th original digital slot, so empty 0xFFFF slots still take up a bit. Slot numbers
		/// get the analog offset to find the channel; for example, slot 2 with 12 analog slots
		/// looks up channel 14.
		/// </summary>
		private List<IDeviceValue> GetDigitalValues(
			EndianBinaryReader br,
			byte controlByte,
			EcographDataBlock dataBlock,
			IDeviceConfiguration deviceConfig)
		{
			var result = new List<IDeviceValue>();

			var config = (EcographConfiguration)deviceConfig;

			var groupId = (byte)(controlByte & 0x7);

			var group = config.Groups.GetGroupById(groupId);

			if (group == null)
			{
				Logger.Error(
					"EcographStorageInterpreter.GetDigitalValues Group not found! Position: " +
					br.BaseStream.Position);

				return new List<IDeviceValue>();
			}

			// Read before the loop, so the byte is consumed even when no channel in the group is
			// active.
			var b = br.ReadByte();

			for (var index = 0; index < group.D_OriginalChannel_Nrs.Count; index++)
			{
				var ch = group.D_OriginalChannel_Nrs[index];

				if (ch < 0xFFFF)
				{
					ch = (ushort)(ch + ((EcographConfiguration)deviceConfig).MaxAnalogChannelCount);

					var channel = deviceConfig.Channels.GetByTypeAndNr(typeof(EcographDigitalChannel), (short)ch) as
					              EcographDigitalChannel;

					if (channel != null && channel.Mode != RecorderDigitalChannel.DigitalInputTypes.Off)
					{
						var value = new EcographDigitalValue
						            {
							            GroupId = group.Number,
							            IsHighSpeed = false,
							            TimeStamp = dataBlock.Begin.Add(dataBlock.DiffTime),
							            ChannelNr = channel.Number,
							            IsHour25 = !dataBlock.IsStandardTime,
							            Value = IsBitEnabled(b, index)
						            };

						result.Add(value);
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Reads a 16-bit message id, stamps it with the data set time and looks up its text by
		/// index in the configuration message table; ids beyond the table get no text. Ids 0 and 1
		/// get category 3, all others category 1.
		/// </summary>
		private List<IDeviceMessage> GetSysMessages(
			EndianBinaryReader br,
			EcographDataBlock dataBlock,
			IDeviceConfiguration deviceConfig)
		{
			var result = new EcographTextMessage
			             {
				             TimeStamp = dataBlock.Begin.Add(dataBlock.DiffTime),
				             Id = br.ReadUInt16(),
				             Category = GetMessageCategory(1)
			             };

			if (result.Id == 0 || result.Id == 1)
			{
				result.Category = GetMessageCategory(3);
			}

			// The Count check guards the index; Messages holds the system, limit and state texts
			// in one list.
			if (((EcographConfiguration)deviceConfig).Messages.Count > result.Id)
			{
				result.Text = ((EcographConfiguration)deviceConfig).Messages[result.Id].Text;
			}

			return new List<IDeviceMessage>
			       {
				       result
			       };
		}

		#region Kanal-Steuerung

		/// <summary>
		/// Maps the analog channel mode to the value type used for the range checks: envelope
		/// channels check both raw samples, the other modes only the first. Modes without a case
		/// give Ok.
		/// </summary>
		private RecorderDataBlockBase.ValueStateKeys GetValueState(
			RecorderAnalogChannel.AnalogChannelMode mode,
			byte[] values,
			byte[] values2,
			EcographConfiguration c)
		{
			switch (mode)
			{
				case RecorderAnalogChannel.AnalogChannelMode.Average:
					return GetValueState(RecorderDataBlockBase.ValueTypeKeys.AverageValue, values, values2, c);

				case RecorderAnalogChannel.AnalogChannelMode.Current:
					return GetValueState(RecorderDataBlockBase.ValueTypeKeys.InstantValue, values, values2, c);

				case RecorderAnalogChannel.AnalogChannelMode.Min:
					return GetValueState(RecorderDataBlockBase.ValueTypeKeys.MinValue, values, values2, c);

				case RecorderAnalogChannel.AnalogChannelMode.Max:
					return GetValueState(RecorderDataBlockBase.ValueTypeKeys.MaxValue, values, values2, c);

				case RecorderAnalogChannel.AnalogChannelMode.EnvelopeCurve:
					return GetValueState(RecorderDataBlockBase.ValueTypeKeys.AllSignals, values, values2, c);
			}

			return RecorderDataBlockBase.ValueStateKeys.Ok;
		}

		/// <summary>
		/// Math-channel counterpart of the overload above.
		/// </summary>
		private RecorderDataBlockBase.ValueStateKeys GetValueState(
			RecorderMathChannel.MathChannelMode mode,
			byte[] values,
			byte[] values2,
			EcographConfiguration c)
		{
			switch (mode)
			{
				case RecorderMathChannel.MathChannelMode.Average:
					return GetValueState(RecorderDataBlockBase.ValueTypeKeys.AverageValue, values, values2, c);

				case RecorderMathChannel.MathChannelMode.Current:
					return GetValueState(RecorderDataBlockBase.ValueTypeKeys.InstantValue, values, values2, c);

				case RecorderMathChannel.MathChannelMode.Min:
					return GetValueState(RecorderDataBlockBase.ValueTypeKeys.MinValue, values, values2, c);

				case RecorderMathChannel.MathChannelMode.Max:
					return GetValueState(RecorderDataBlockBase.ValueTypeKeys.MaxValue, values, values2, c);

				case RecorderMathChannel.MathChannelMode.Envelope:
					return GetValueState(RecorderDataBlockBase.ValueTypeKeys.AllSignals, values, values2, c);
			}

			return RecorderDataBlockBase.ValueStateKeys.Ok;
		}

		/// <summary>
		/// Single-sample shortcut to the four-argument overload.
		/// </summary>
		private RecorderDataBlockBase.ValueStateKeys GetValueState(
			RecorderDataBlockBase.ValueTypeKeys t,
			byte[] values,
			EcographConfiguration c)
		{
			return GetValueState(t, values, null, c);
		}

		/// <summary>
		/// Compares raw signed 16-bit samples (b0*256 + b1) with the configured marker codes, in
		/// the order under-range (BrokenWire), over-range (UpperRange), invalid. The first array is
		/// checked for every value type, the second only for AllSignals, and a null array counts as
		/// 0. OverRangeId is unsigned and cast to short, so 0xFFFF would match raw bytes FF FF
		/// (-1).
		/// </summary>
		private RecorderDataBlockBase.ValueStateKeys GetValueState(
			RecorderDataBlockBase.ValueTypeKeys t,
			byte[] maxValue,
			byte[] minValue,
			EcographConfiguration c)
		{
			var minValue1 = minValue != null ? (short)(256 * minValue[0] + minValue[1]) : 0;
			var maxValue1 = maxValue != null ? (short)(256 * maxValue[0] + maxValue[1]) : 0;

			switch (t)
			{
				case RecorderDataBlockBase.ValueTypeKeys.AverageValue:
				case RecorderDataBlockBase.ValueTypeKeys.InstantValue:
				case RecorderDataBlockBase.ValueTypeKeys.MinValue:
				case RecorderDataBlockBase.ValueTypeKeys.MaxValue:
					if (maxValue1 == c.UnderRangeId)
					{
						return RecorderDataBlockBase.ValueStateKeys.BrokenWire;
					}

					if (maxValue1 == (short)c.OverRangeId)
					{
						return RecorderDataBlockBase.ValueStateKeys.UpperRange;
					}

					if (maxValue1 == c.InvalidId)
					{
						return RecorderDataBlockBase.ValueStateKeys.InvalidValue;
					}
					break;

				case RecorderDataBlockBase.ValueTypeKeys.AllSignals:
					if (maxValue1 == c.UnderRangeId || minValue1 == c.UnderRangeId)
					{
						return RecorderDataBlockBase.ValueStateKeys.BrokenWire;
					}

					if (maxValue1 == (short)c.OverRangeId || minValue1 == (short)c.OverRangeId)
					{
						return RecorderDataBlockBase.ValueStateKeys.UpperRange;
					}

					if (maxValue1 == c.InvalidId || minValue1 == c.InvalidId)
					{
						return RecorderDataBlockBase.ValueStateKeys.InvalidValue;
					}
					break;
			}

			return RecorderDataBlockBase.ValueStateKeys.Ok;
		}

		#endregion

		#endregion
	}
}
