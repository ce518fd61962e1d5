/*
 * Builds display rows for completed program runs from the logbook entries of the selected
 * configurations. On first read, the lazy BindingProgramLogbooks property queries the measurement
 * database for each configuration. It does so over every selected time slot and over every
 * selected batch's start-to-stop period, keeps only program logbook entries, and removes
 * duplicates in an ordered list. Walking that ordered list, the latest configuration block of each
 * configuration is held until a stop block of the same configuration arrives, and the pair becomes
 * one row. Invalid checksums mark the data as inconsistent; database and out-of-memory errors go
 * to the message service, and the rows built so far are returned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using Jalvirio.Fdm.Common.BusinessEntities.Tables;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Probenehmer;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization
{
	public class ProgramLogbookManager
	{
		/// <summary>
		/// Holds the enum's default value unless a query during generation reports an invalid
		/// checksum, which sets it to InconsistentData.
		/// </summary>
		private VisualizationDataIntegrityType m_dataIntegrity;
		private readonly IList<IPeriod> m_selectedTimeSlots;
		private readonly IMessageService m_messageService;
		private readonly ICollection<ConfigurationSelection> m_selectedConfigurations;
		private readonly IMeasurementDatabaseLayer m_measurementDatabaseLayer;
        /// <summary>
        /// Stays null until BindingProgramLogbooks is first read; after that the same list is
        /// returned.
        /// </summary>
        private BindingList<ProgramLogbookBinding> m_bindingProgramLogbooks;

		/// <summary>
		/// The selection collections are stored by reference and are only read when the list is
		/// generated. messageService may be null, in which case errors are not reported.
		/// </summary>
		public ProgramLogbookManager(IMeasurementDatabaseLayer measurementDatabaseLayer, ICollection<ConfigurationSelection> selectedConfigurations, IList<IPeriod> selectedTimeSlots, IMessageService messageService)
        {
			m_measurementDatabaseLayer = measurementDatabaseLayer;
			m_selectedConfigurations = selectedConfigurations;
			m_selectedTimeSlots = selectedTimeSlots;
			m_messageService = messageService;
        }

        public BindingList<ProgramLogbookBinding> BindingProgramLogbooks
        {
            get
            {
                // Generation runs only once, so later changes to the selections do not show in the
                // returned list.
                if(m_bindingProgramLogbooks == null)
                {
                    m_bindingProgramLogbooks = GenerateDataBindingLogbooks();
                }

                return m_bindingProgramLogbooks;
            }
        }

        public VisualizationDataIntegrityType DataIntegrity
        {
			get { return m_dataIntegrity; }
        }

        public bool ReducedDataVolume { get; private set; }

		private BindingList<ProgramLogbookBinding> GenerateDataBindingLogbooks()
        {
            ReducedDataVolume = false;

            ProgramLogbookBinding programLogbookBinding;
            IProgramBlock programBlock = null;
            Dictionary<long, IProgramBlock> programBlocks = new Dictionary<long, IProgramBlock>();
            BindingList<ProgramLogbookBinding> bindingLogbooks = new BindingList<ProgramLogbookBinding>();

			// The entry is both key and value. Because the comparer decides equality, an entry
			// counts as a duplicate only when its timestamp, sequence number, block type,
			// configuration id and logbook id all match an entry already present.
			SortedList<ProgramLogbookWithDevicName, ProgramLogbookWithDevicName> programLogbooks = new SortedList<ProgramLogbookWithDevicName, ProgramLogbookWithDevicName>(new ProgramLogbookComparer());

			try
			{
				//// Get all program logbook entries. Remove duplicate entries.
				foreach (ConfigurationSelection configurationSelection in m_selectedConfigurations)
				{
					foreach (IPeriod timeSlotToDisplay in m_selectedTimeSlots)
					{
						// One query per configuration and time slot; overlapping slots return the
						// same entries, which ContainsKey then skips.
						DatabaseResultList<ILogbook> newProgramLogbookResult = m_measurementDatabaseLayer.GetLogbookEntries(configurationSelection.Configuration, timeSlotToDisplay);
						
						foreach (ILogbook logbook in newProgramLogbookResult.Results)
						{
							var programLogbook = logbook as IProgramLogbook;
							if (programLogbook != null)
							{
								var logbookWithDevicName = new ProgramLogbookWithDevicName(programLogbook, configurationSelection.Configuration, configurationSelection.Name); ;

								if (!programLogbooks.ContainsKey(logbookWithDevicName))
								{
									programLogbooks.Add(logbookWithDevicName, logbookWithDevicName);
								}
							}
						}

						// A single invalid checksum in any query is enough to mark the whole
						// visualization as inconsistent.
						if (newProgramLogbookResult.IsChecksumValid == false)
						{
							m_dataIntegrity = VisualizationDataIntegrityType.InconsistentData;
						}
					}

					// Batch periods are queried separately from the time slots; entries found by
					// both paths are merged by the same duplicate check.
					foreach (SelectedBatch selectedBatch in configurationSelection.SelectedBatches)
					{
						IBatch batch = selectedBatch.Batch;
						DatabaseResultList<ILogbook> newProgramLogbookResult = m_measurementDatabaseLayer.GetLogbookEntries(configurationSelection.Configuration, new Period(batch.StartTime, batch.StopTime));
						
                        foreach (ILogbook logbook in newProgramLogbookResult.Results)
						{
							var programLogbook = logbook as IProgramLogbook;
							if (programLogbook != null)
							{
								var logbookWithDevicName = new ProgramLogbookWithDevicName(programLogbook, configurationSelection.Configuration, configurationSelection.Name); ;

								if (!programLogbooks.ContainsKey(logbookWithDevicName))
								{
									programLogbooks.Add(logbookWithDevicName, logbookWithDevicName);
								}
							}
						}

						if (newProgramLogbookResult.IsChecksumValid == false)
						{
							m_dataIntegrity = VisualizationDataIntegrityType.InconsistentData;
						}
					}
				}

				//// Combine consecutive program logbook entries into one new object.

                foreach (ProgramLogbookWithDevicName programLogbook in programLogbooks.Values)
                {
                    // Only the most recent configuration block per configuration id is kept; a
                    // later one overwrites an earlier one that was never stopped.
                    if (programLogbook.ProgramLogbook.ProgramBlock is IProgBasicConfigurationBlock || programLogbook.ProgramLogbook.ProgramBlock is IProgStandardConfigurationBlock)
                    {
                        programBlocks[programLogbook.Configuration.DatabaseId] = programLogbook.ProgramLogbook.ProgramBlock;
                    }

                    // TryGetValue sets programBlock to null when no configuration block is waiting
                    // for this configuration.
                    programBlocks.TryGetValue(programLogbook.Configuration.DatabaseId, out programBlock);

                    //// When a program stops before it is executed through the end, a program stop block exists to deal with this.
                    var programStopBlock = programLogbook.ProgramLogbook.ProgramBlock as IProgStopBlock;
                    // A stop block with no waiting configuration block yields no row. Example:
                    // basic block at 10:00 then stop at 10:30 gives a row from 10:00 to 10:30. A
                    // second stop at 10:40 finds nothing, because the block was removed after the
                    // first pairing.
                    if (programStopBlock != null && programStopBlock.BlockType == ProgramBlockType.ProgramStop && programBlock != null)
                    {
				        programLogbookBinding = new ProgramLogbookBinding(programLogbook.Configuration);

                        programLogbookBinding.DeviceName = programLogbook.DeviceName;
                        programLogbookBinding.StopTime = programLogbook.ProgramLogbook.ProgramBlock.TimeStamp;

                        // The held block is always one of the two configuration types; if it
                        // implemented both, the standard block's values would be written last and
                        // win.
                        var programBlockBasic = programBlock as IProgBasicConfigurationBlock;
                        if (programBlockBasic != null)
                        {
                            programLogbookBinding.ProgramName = programBlockBasic.ProgramName;
                            programLogbookBinding.StartTime = programBlock.TimeStamp;
                        }

                        var programBlockStandard = programBlock as IProgStandardConfigurationBlock;
                        if (programBlockStandard != null)
                        {
                            programLogbookBinding.ProgramName = programBlockStandard.ProgramName;
                            programLogbookBinding.StartTime = programBlock.TimeStamp;
                        }

                        bindingLogbooks.Add(programLogbookBinding);
                        // Removing the held block lets each configuration block pair with at most
                        // one stop.
                        programBlocks.Remove(programLogbook.Configuration.DatabaseId);
                    }
                }
			}
			catch (OutOfMemoryException)
			{
				ReportOutOfMemoryError();
			}
			catch (DatabaseException)
			{
				ReportDatabaseError();
			}

			return bindingLogbooks;
        }

		private class ProgramLogbookWithDevicName
		{
			public ProgramLogbookWithDevicName(IProgramLogbook programLogbook, IConfiguration configuration, string deviceName)
			{
				ProgramLogbook = programLogbook;
				DeviceName = deviceName;
				Configuration = configuration;
			}

			public IConfiguration Configuration { get; private set; }

			public IProgramLogbook ProgramLogbook { get; private set; }

			public string DeviceName { get; private set; }
		}

		private class ProgramLogbookComparer : IComparer<ProgramLogbookWithDevicName>
		{
			/// <summary>
			/// Null sorts before any entry. After that, entries are ordered by block timestamp and
			/// ties are broken in turn, so the combining loop sees blocks in time order within each
			/// configuration.
			/// </summary>
			public int Compare(ProgramLogbookWithDevicName x, ProgramLogbookWithDevicName y)
			{
				if (x == null && y == null)
				{
					return 0;
				}
			
				if (x == null)
				{
					return -1;
				}
			
				if (y == null)
				{
					return 1;
				}

				int res = x.ProgramLogbook.ProgramBlock.TimeStamp.CompareTo(y.ProgramLogbook.ProgramBlock.TimeStamp);

				if (res != 0)
				{
					return res;
				}

                // The sequence number orders blocks that share the same timestamp.
                res = x.ProgramLogbook.ProgramBlock.SequenceNumber.CompareTo(y.ProgramLogbook.ProgramBlock.SequenceNumber);
                
                if (res != 0)
				{
					return res;
				}

				res = x.ProgramLogbook.ProgramBlock.BlockType.CompareTo(y.ProgramLogbook.ProgramBlock.BlockType);

                if (res != 0)
				{
					return res;
				}

                // The configuration id keeps identical blocks from different configurations apart,
                // so none of them is dropped as a duplicate.
                long logDevIdX = x.Configuration.DatabaseId;
                long logDevIdY = y.Configuration.DatabaseId;

                res = logDevIdX.CompareTo(logDevIdY);
                
                if(res != 0)
                {
                    return res;
                }

                // The final tie-break on the logbook's own database id means only entries with the
                // same id compare as equal.
                return x.ProgramLogbook.DatabaseId.CompareTo(y.ProgramLogbook.DatabaseId);
            }
		}

        private void ReportOutOfMemoryError()
        {
			// With no message service the error is ignored silently and the caller still gets the
			// partial list.
			if (m_messageService == null)
			{
				return;
			}

			m_messageService.ReportOutOfMemoryError();
        }

        private void ReportDatabaseError()
        {
			if (m_messageService == null)
			{
				return;
			}

			m_messageService.ReportDatabaseError();
        }
	}

	/// <summary>
	/// One completed program run for display: the device name, the program name from the
	/// configuration block, start time from that block and stop time from the stop block.
	/// </summary>
	public class ProgramLogbookBinding
	{
		public ProgramLogbookBinding(IConfiguration configuration)
		{
			Configuration = configuration;
		}
		
		public string DeviceName { get; set; }

		public DateTime StartTime { get; set; }

		public DateTime StopTime { get; set; }

		public string ProgramName { get; set; }

		/// <summary>
		/// The configuration the row came from, fixed at construction.
		/// </summary>
		public IConfiguration Configuration { get; private set; }
	}
}
