/*
 * Turns settings and report records read from a ReadWin export into MemographM configuration and
 * report objects, and picks the device-specific conversion for each parsed data file. ToFdmData is
 * the entry point: it tests the device type in a fixed order, sets IsMemoM for MemographM and
 * CVM40 devices, and calls the matching Add...DeviceData method. The helpers decode bit fields
 * packed into DummyI[1] of the main settings and scan the UnitDisplSettg entries by channel type
 * for limits, external water and high/low value flags. AddBatchSettgs2Groups cross-links batches
 * and groups by id once both lists exist.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Configuration;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Reports;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;
using Jalvirio.DeviceAccess.Connection.Shared;
using Jalvirio.DeviceAccess.Connection.Shared.Channels;
using Jalvirio.DeviceAccess.Connection.Shared.Configuration;
using Jalvirio.DeviceAccess.Connection.Shared.EventArguments;
using Jalvirio.DeviceAccess.Connection.Shared.MassStorage;
using Jalvirio.DeviceAccess.Connection.Shared.Reports;
using Jalvirio.DeviceAccess.Resources;
using Jalvirio.Shared;


namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration
{
	public partial class RecorderStorageConverter : IDisposable
	{
		#region ReadWinValuesAndEvents

		private partial class ReadWinValuesAndEvents
		{
			/// <summary>
			/// Copies each batch's group membership onto the groups. When a batch lists a group's
			/// Number, that batch's Id is added to the group's Batches, skipping ids already there,
			/// so repeated calls add no duplicates. A null list on either side does nothing.
			/// </summary>
			private void AddBatchSettgs2Groups(List<MemographMBatch> batches, List<MemographMGroup> groups)
			{
				if ((batches != null) && (groups != null))
				{
					for (var i = 0; i < batches.Count; i++)
					{
						for (var j = 0; j < groups.Count; j++)
						{
							if (batches[i].Groups.Exists(g => g == groups[j].Number))
							{
								if (!groups[j].Batches.Exists(b => b == batches[i].Id))
								{
									groups[j].Batches.Add(batches[i].Id);
								}
							}
						}
					}
				}
			}

			/// <summary>
			/// Builds one alarm report per timestamp report record, in record order. Period is End
			/// minus Begin, plus one second when IsMemoM is set, which ToFdmData does for
			/// MemographM and CVM40 devices. A record from 10:00:00 to 10:00:05 gives 5 s, or 6 s
			/// for those devices.
			/// </summary>
			private IEnumerable<IDeviceReport> GetAlarmReports(IDeviceConfiguration config)
			{
				var alarmReports = new List<IDeviceReport>();
				foreach (var t in TimestampReportValues)
				{
					alarmReports.Add(new MemographMAlarmReport
					{
						Begin = t.Data.StartDateTime,
						End = t.Data.DateTime,
						ChannelNumber = GetChannelNumber(t.Data.Channel),
						IsHour25 = t.Data.AddHour,
						Period = t.Data.DateTime - t.Data.StartDateTime + (IsMemoM ? new TimeSpan(TimeSpan.TicksPerSecond) : new TimeSpan(0)),
						LimitFailureCount = t.Data.Count,
						LimitFailureTimeSpan = t.Data.Value,
						Type = GetReportType(t.FileName, config)
					});
				}

				return alarmReports;
			}

			/// <summary>
			/// Decodes four analysis entries with Id 1 to 4 from DummyI[1]. The entry at position i
			/// takes its mode from the 3-bit field at bit 3·i and its batch flag from the 2-bit
			/// field at bit 12 + 2·i. With 0x3011, Id 1 gets mode 1 (external) and batch value 3
			/// (on), Id 2 gets mode 2 (an intermediate) and batch 0 (off), and Ids 3 and 4 get mode
			/// 0 (off). With fewer than two DummyI values the list stays empty.
			/// </summary>
			private MemographMAnalysis GetAnlysisConfiguration(TUnitSetgData data, TImpExpInit init)
			{
				var memoMAnlysis = new MemographMAnalysis { AnalysisInfos = new List<AnalysisInfo>() };

				if (data.DummyI.Length >= 2)
				{
					var dummyI = data.DummyI[1];
					for (var i = 0; i < 4; i++)
					{
						// Each entry is added before the next one is decoded, because
						// GetAnalysisMode reads the entries added so far to number intermediate
						// analyses. The alarm, external water and high/low flags come from init
						// and are the same for all four entries.
						memoMAnlysis.AnalysisInfos.Add(new AnalysisInfo
						{
							Id = i + 1,
							Mode = GetAnalysisMode((dummyI >> (i * 3)) & 7, memoMAnlysis.AnalysisInfos, i),
							IsBatch = IsBatchActiv((dummyI >> (12 + (i * 2))) & 3),
							IsAlarmStatisticActiv = IsAlarmActiv(init),
							IsExternalWaterDataActiv = IsExternalWaterActiv(init),
							IsHighLowValueSavingActiv = IsHighLowValueActiv(init)
						});
					}
				}
				return memoMAnlysis;
			}

			/// <summary>
			/// The flag for one entry is element 0 of DummyB.
			/// </summary>
			private bool IsExternalWaterActiv(TUnitDisplSettg settg)
			{
				return settg.Data1.DummyB[0];
			}

			/// <summary>
			/// True as soon as any UnitDisplSettg entry has the external water flag; an empty list
			/// gives false.
			/// </summary>
			private bool IsExternalWaterActiv(TImpExpInit impExpInit)
			{
				foreach (var udsData in impExpInit.UnitDisplSettg)
				{
					if (IsExternalWaterActiv(udsData))
					{
						return true;
					}
				}
				return false;
			}

			/// <summary>
			/// The flag for one entry is element 1 of DummyB; the overload below is true when any
			/// entry has it set.
			/// </summary>
			private bool IsHighLowValueActiv(TUnitDisplSettg settg)
			{
				return settg.Data1.DummyB[1];
			}

			private bool IsHighLowValueActiv(TImpExpInit impExpInit)
			{
				foreach (var udsData in impExpInit.UnitDisplSettg)
				{
					if (IsHighLowValueActiv(udsData))
					{
						return true;
					}
				}
				return false;
			}

			/// <summary>
			/// True when any UnitDisplSettg entry has the timestamp channel type, the same type
			/// that GetLimitConfiguration turns into limits.
			/// </summary>
			private bool IsAlarmActiv(TImpExpInit impExpInit)
			{
				foreach (var udsData in impExpInit.UnitDisplSettg)
				{
					if (udsData.Header.ChType == ReadWinConsts.TUdsChType.uctTimestamp)
					{
						return true;
					}
				}
				return false;
			}

			/// <summary>
			/// Any nonzero 2-bit batch field (1, 2 or 3) counts as active.
			/// </summary>
			private bool IsBatchActiv(int readWinFlag)
			{
				switch (readWinFlag)
				{
					case 0:
						return false;
					default:
						return true;
				}
			}

			/// <summary>
			/// Maps the numeric modes 0 to 20 onto the fixed ranges from Am_Off through Am_Year;
			/// any other value gives Am_Off.
			/// </summary>
			private AnalysisInfo.AnalysisMode GetMemoMAnalysisMode_(int readWinMode)
			{
				switch (readWinMode)
				{
					case 0:
						return AnalysisInfo.AnalysisMode.Am_Off;
					case 1:
						return AnalysisInfo.AnalysisMode.Am_External;
					case 2:
						return AnalysisInfo.AnalysisMode.Am_1min;
					case 3:
						return AnalysisInfo.AnalysisMode.Am_2min;
					case 4:
						return AnalysisInfo.AnalysisMode.Am_3min;
					case 5:
						return AnalysisInfo.AnalysisMode.Am_4min;
					case 6:
						return AnalysisInfo.AnalysisMode.Am_5min;
					case 7:
						return AnalysisInfo.AnalysisMode.Am_10min;
					case 8:
						return AnalysisInfo.AnalysisMode.Am_15min;
					case 9:
						return AnalysisInfo.AnalysisMode.Am_30min;
					case 10:
						return AnalysisInfo.AnalysisMode.Am_1h;
					case 11:
						return AnalysisInfo.AnalysisMode.Am_2h;
					case 12:
						return AnalysisInfo.AnalysisMode.Am_3h;
					case 13:
						return AnalysisInfo.AnalysisMode.Am_4h;
					case 14:
						return AnalysisInfo.AnalysisMode.Am_6h;
					case 15:
						return AnalysisInfo.AnalysisMode.Am_8h;
					case 16:
						return AnalysisInfo.AnalysisMode.Am_12h;
					case 17:
						return AnalysisInfo.AnalysisMode.Am_Day;
					case 18:
						return AnalysisInfo.AnalysisMode.Am_Week;
					case 19:
						return AnalysisInfo.AnalysisMode.Am_Month;
					case 20:
						return AnalysisInfo.AnalysisMode.Am_Year;
					default:
						return AnalysisInfo.AnalysisMode.Am_Off;
				}
			}

			/// <summary>
			/// Maps a 3-bit mode from GetAnlysisConfiguration. Index is the entry's 0-based
			/// position, and analysisInfos holds only the entries decoded before it.
			/// </summary>
			private AnalysisInfo.AnalysisMode GetAnalysisMode(int readWinMode, List<AnalysisInfo> analysisInfos, int index)
			{
				switch (readWinMode)
				{
					case 0:
						return AnalysisInfo.AnalysisMode.Am_Off;
					case 1:
						// Mode 1 picks the external variant by position: index 1 to 3 give
						// Am_External2 to Am_External4, and index 0 or any other index gives
						// Am_External.
						switch(index)
						{
							case 1:
								return AnalysisInfo.AnalysisMode.Am_External2;
							case 2:
								return AnalysisInfo.AnalysisMode.Am_External3;
							case 3:
								return AnalysisInfo.AnalysisMode.Am_External4;
							default:
								return AnalysisInfo.AnalysisMode.Am_External;
						}
					case 2:
						// Mode 2 numbers intermediate analyses in order. The checks run from
						// Intermediate up to Intermediate4, so the highest one already used wins,
						// and the next number is returned. Two mode-2 entries get Intermediate and
						// Intermediate2. When Intermediate4 is already used, no branch below
						// matches and Intermediate is returned again.
						var isIntermediate = AnalysisInfo.AnalysisMode.Am_Off;
						if (analysisInfos.Exists(i => i.Mode == AnalysisInfo.AnalysisMode.Intermediate))
						{
							isIntermediate = AnalysisInfo.AnalysisMode.Intermediate;
						}

						if (analysisInfos.Exists(i => i.Mode == AnalysisInfo.AnalysisMode.Intermediate2))
						{
							isIntermediate = AnalysisInfo.AnalysisMode.Intermediate2;
						}

						if (analysisInfos.Exists(i => i.Mode == AnalysisInfo.AnalysisMode.Intermediate3))
						{
							isIntermediate = AnalysisInfo.AnalysisMode.Intermediate3;
						}

						if (analysisInfos.Exists(i => i.Mode == AnalysisInfo.AnalysisMode.Intermediate4))
						{
							isIntermediate = AnalysisInfo.AnalysisMode.Intermediate4;
						}

						if (isIntermediate == AnalysisInfo.AnalysisMode.Intermediate)
						{
							return AnalysisInfo.AnalysisMode.Intermediate2;
						}
						else if (isIntermediate == AnalysisInfo.AnalysisMode.Intermediate2)
						{
							return AnalysisInfo.AnalysisMode.Intermediate3;
						}
						else if (isIntermediate == AnalysisInfo.AnalysisMode.Intermediate3)
						{
							return AnalysisInfo.AnalysisMode.Intermediate4;
						}
						return AnalysisInfo.AnalysisMode.Intermediate;
					// Modes 3 to 6 map to day, week, month and year; 7 and any other value give
					// Am_Off.
					case 3:
						return AnalysisInfo.AnalysisMode.Am_Day;
					case 4:
						return AnalysisInfo.AnalysisMode.Am_Week;
					case 5:
						return AnalysisInfo.AnalysisMode.Am_Month;
					case 6:
						return AnalysisInfo.AnalysisMode.Am_Year;
					default:
						return AnalysisInfo.AnalysisMode.Am_Off;
				}
			}

			/// <summary>
			/// Adds one limit per UnitDisplSettg entry of timestamp type, in list order. Number
			/// keeps the raw channel, while ChannelNumber goes through GetChannelNumber.
			/// </summary>
			private List<MemographMLimit> GetLimitConfiguration(TImpExpInit impExpInit)
			{
				var limits = new List<MemographMLimit>();
				foreach (var u in impExpInit.UnitDisplSettg)
				{
					if (u.Header.ChType == ReadWinConsts.TUdsChType.uctTimestamp)
					{
						limits.Add(new MemographMLimit
						{
							ChannelNumber = GetChannelNumber((ushort)u.Header.Channel),
							Name = u.Data1.Name,
							Mode = (ushort)u.Data1.Modus,
							Number = (ushort)u.Header.Channel
						});
					}
				}
				return limits;
			}

			/// <summary>
			/// Collects the special-type channels whose external water or high/low value flag is
			/// set, each flag into its own list. The lists start empty, not null. The Exists checks
			/// keep each channel number once, even when several entries map to the same number.
			/// </summary>
			private MemographMExternalWater GetExternalWaterConfiguration(TImpExpInit impExpInit)
			{
				var externalWater = new MemographMExternalWater {ChannelNumbers = new List<ushort>(), HighestLowestValueChannelNumbers = new List<ushort>()};
				foreach (var u in impExpInit.UnitDisplSettg)
				{
					if (u.Header.ChType == ReadWinConsts.TUdsChType.uctSpecial)
					{
						var channelNumber = GetChannelNumber(u.Header.Channel);
						if (IsExternalWaterActiv(u))
						{
							if (!externalWater.ChannelNumbers.Exists(c => c == channelNumber))
							{
								externalWater.ChannelNumbers.Add(channelNumber);
							}
						}

						if (IsHighLowValueActiv(u))
						{
							if (!externalWater.HighestLowestValueChannelNumbers.Exists(c => c == channelNumber))
							{
								externalWater.HighestLowestValueChannelNumbers.Add(channelNumber);
							}
						}
					}
				}
				return externalWater;
			}

			/// <summary>
			/// Creates one batch per active batch slot, with an empty group list, then lets
			/// AddGroups2Batch fill the groups from groupSettings. The description is looked up by
			/// batch id minus one and is empty when there are fewer descriptions than the id; for
			/// example, batch 3 with two descriptions gets an empty string.
			/// </summary>
			private List<MemographMBatch> GetBatchConfiguration(IEnumerable<TGroupSettg> groupSettings, TImpExpInit impExpData)
			{
				var sortedBatches = new List<MemographMBatch>();
				var availableBatches = GetAvailableBatches(impExpData);
				var batchDescriptions = GetBatchDescriptions(impExpData);
				if (batchDescriptions != null)
				{
					for (var i = 0; i < availableBatches.Count; i++)
					{
						if (!sortedBatches.Exists(b => b.Id == availableBatches[i]))
						{
							sortedBatches.Add(new MemographMBatch
							{
								Id = (ushort)availableBatches[i],
								Groups = new List<ushort>(),
								Description = (batchDescriptions.Count >= availableBatches[i] ? batchDescriptions[availableBatches[i] - 1] : "")
							});
						}
					}
					AddGroups2Batch(groupSettings, sortedBatches);
				}

				return sortedBatches;
			}

			/// <summary>
			/// Reads the four 2-bit batch fields that start at bit 12 of DummyI[1], the same fields
			/// GetAnlysisConfiguration reads. Returns, in ascending order, the 1-based slot numbers
			/// whose field is nonzero. If the shifted value is 12 (binary 1100), slot 1 is 0 and
			/// slot 2 is 3, so the result is [2].
			/// </summary>
			private List<int> GetAvailableBatches(TImpExpInit impExpData)
			{
				var availableBatches = new List<int>();
				var sumOfBatches = impExpData.Data.MainSettg.Data.DummyI[1] >> 12;
				for (var i = 1; i <= 4; i++)
				{
					var status = sumOfBatches & 3;
					if (status != 0)
					{
						availableBatches.Add(i);
					}
					sumOfBatches = sumOfBatches >> 2;
				}
				return availableBatches;
			}

			/// <summary>
			/// Returns one name per DummyS element, in order, so the list is indexed by batch id
			/// minus one. A null or empty name becomes Strings.BatchX formatted with the 1-based
			/// position.
			/// </summary>
			private List<string> GetBatchDescriptions(TImpExpInit impExpData)
			{
				var names = new List<string>();
				for (var i = 1; i <= impExpData.Data.MainSettg.Data.DummyS.Length; i++)
				{
					var name = impExpData.Data.MainSettg.Data.DummyS[i - 1];
					name = string.IsNullOrEmpty(name) ? string.Format(Strings.BatchX, i) : name;
					names.Add(name);
				}
				return names;
			}

			/// <summary>
			/// Synchronized locks on the instance for the whole call, so concurrent calls on one
			/// instance run one at a time.
			/// </summary>
			[MethodImpl(MethodImplOptions.Synchronized)]
			public DeviceRecordDataEventArgs ToFdmData(string path, uint evtIndex, uint evtCount, IDeviceConfiguration configuration, TImpExpInit impExpInit)
			{
				try
				{
					var recordData = new DeviceRecordDataEventArgs(0)
					{
						Result = new MassStorageDeviceRecordData(),
						EventIndex = evtIndex,
						EventCount = evtCount
					};

					// The checks run in this order and the first match wins, so a device that
					// passes more than one check is converted only by the earlier branch.
					// MemographM and CVM40 set IsMemoM before conversion, and GetAlarmReports
					// reads it. When nothing matches, the record data is returned with only its
					// new, unfilled Result.
					if (IsMemoMDevice(impExpInit) || IsCVM40Device(impExpInit))
					{
						IsMemoM = true;
						AddMemoMDeviceData(recordData, configuration, impExpInit);
					}
					else if (IsEcoTDevice(impExpInit))
					{
						AddEcoTDeviceData(recordData, configuration, impExpInit);
					}
					else if (IsEcoDevice(impExpInit))
					{
						AddEcoDeviceData(recordData, configuration, impExpInit);
					}
					else if (IsEcoADevice(impExpInit))
					{
						AddEcoADeviceData(recordData, configuration, impExpInit);
					}
					else if (IsEcoCDevice(impExpInit))
					{
						AddEcoCDeviceData(recordData, configuration, impExpInit);
					}
					else if (IsMemoDevice(impExpInit))
					{
						AddMemographDeviceData(recordData, configuration, impExpInit);
					}
					else if (IsMemoSDevice(impExpInit))
					{
						AddMemographSDeviceData(recordData, configuration, impExpInit);
					}

					return recordData;
				}
				catch (Exception ex)
				{
					// Any failure is written to the console with its details and rethrown as an
					// ImportException with ConvertError and the given path; the original exception
					// is not attached.
					Console.Out.WriteLine("RecorderStorageConverter.ToDeviceRecordData Error: " + ex);
					throw new ImportException(path, "RecorderStorageConverter.ToDeviceRecordData convert error.", ImportKeys.ConvertError);
				}
			}
		}
        /// <summary>
        /// Matches FromReadWin's parameters; FileBrowserCallbackMethod expects an instance of it as
        /// the AsyncState of the asynchronous call it completes.
        /// </summary>
        private delegate void OnExecuteConvertReadWinArchiv(string path, CultureInfo ci, CultureInfo cui);

		/// <summary>
		/// Pairs an import file with Index, the position of its entry in init.DataIdx, which
		/// ImportDataFile and the other readers use to pick the record type.
		/// </summary>
		private class ExtentedFileInfo
		{
			public FileInfo FileInfo { get; set; }

			public string Path { get; set; }

			public int Index { get; set; }
		}
		#endregion ReadWinValuesAndEvents
	}
}
