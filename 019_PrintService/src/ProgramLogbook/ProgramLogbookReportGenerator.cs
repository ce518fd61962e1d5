/*
 * Builds printable program logbook reports for the sampler devices referenced by a visualization
 * template. CreateReports resolves each template entry to a device, its plant node and the
 * matching configuration. It then asks GetReportPeriods to cut each requested time slot into
 * program runs, each running from a configuration block to the next stop block that is not a
 * subprogram stop, and calls CreateReport once per run. CreateReport reads the logbook entries of
 * that run, turns each program block into text lines through the Get...Block helpers and each
 * sample event into a one-row table. Finished reports accumulate in the list exposed by
 * ProgramReports, which is never cleared, so it grows with every call on the same instance.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.BusinessEntities.Probenehmer;
using Jalvirio.Fdm.Common.BusinessEntities.Templates;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Probenehmer;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Shared.Logging;
using AutoRanging;
using Jalvirio.Fdm.Common.Resources.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;

namespace Jalvirio.Fdm.Common.PrintService.ProgramLogbook
{
    using Resources = Jalvirio.Fdm.Common.Resources.BusinessEntities.Resources;

    /// <summary>
    /// Creates a list of reports with program blocks of the visualization templates. One report for one program.
    /// </summary>
    internal class ProgramLogbookReportGenerator
    {
        /// <summary>
        /// Separator between a sample's number in its bottle and the bottle's maximum, so sample 3
        /// of at most 12 prints as "3/12".
        /// </summary>
        private const string SlashMark = "/";
        /// <summary>
        /// Unit suffix appended to raw volume numbers; the leading space makes a bottle size of
        /// 1000 print as "1000 ml".
        /// </summary>
        private const string MlMark = " ml";

        /// <summary>
        /// Shared logger instance, used to record database failures that cause a template entry to
        /// be skipped.
        /// </summary>
        private readonly EventLogger m_logger = EventLogger.Instance;
        private readonly IDatabaseService m_databaseService;
        /// <summary>
        /// Receives one report per program run; it is created once in the constructor, so callers
        /// read it after CreateReports has finished.
        /// </summary>
        private readonly IList<ProgramLogbookReport> m_programReports;
        private bool m_errorOccured;

        /// <summary>
        /// The database service is the only source of devices, plant nodes and logbook entries, and
        /// every report path dereferences it.
        /// </summary>
        internal ProgramLogbookReportGenerator(IDatabaseService databaseService)
        {
            m_databaseService = databaseService;
            m_programReports = new List<ProgramLogbookReport>();
        }

        internal bool ErrorOccured
        {
            get { return m_errorOccured; }
        }

        internal IList<ProgramLogbookReport> ProgramReports
        {
            get { return m_programReports; }
        }

        /// <summary>
        /// A database error while loading a device or its node is logged as fatal, and only that
        /// entry is skipped. Non-sampler devices produce no report, and neither do entries whose
        /// configuration id matches none of the device's configurations. Each time slot may yield
        /// zero, one or several runs, and each run becomes its own report.
        /// </summary>
        internal void CreateReports(IVisualizationTemplate template, IList<IPeriod> timeSlots)
        {
            IDevice device;

            foreach (var templateData in template.TemplateData)
            {
                try
                {
                    // Only DatabaseException is caught here; other exception types propagate to
                    // the caller and end the whole loop.
                    var deviceResult = m_databaseService.StructuralDatabaseLayer.GetDevice(templateData.DeviceDatabaseId);
                    device = deviceResult.Result;
                }
                catch (DatabaseException e)
                {
                    m_logger.Fatal(e);
                    continue;
                }

                // only sampler devices have a program logbook
                if (device.DeviceType == DeviceType.Probenehmer)
                {
                    // read DeviceNode
                    IPlantNode deviceNode;
                    try
                    {
                        deviceNode = m_databaseService.StructuralDatabaseLayer.GetDeviceNodeWithChildren(device);
                    }
                    catch (DatabaseException e)
                    {
                        m_logger.Fatal(e);
                        continue;
                    }

                    // Picks the first of the device's configurations whose database id equals the
                    // one stored in the template entry.
                    IConfiguration config = null;
                    foreach (var configuration in device.Configurations)
                    {
                        if (configuration.DatabaseId == templateData.ConfigurationDatabaseId)
                        {
                            config = configuration;
                            break;
                        }
                    }

                    // Without a matching configuration there is no logbook to query, so the entry
                    // is skipped without logging.
                    if (config == null) continue;

                    // Runs from all time slots are gathered first, in slot order, before any
                    // report is built.
                    var periods = new List<IPeriod>();
                    foreach (var period in timeSlots)
                    {
                        // Each requested slot is replaced by the program runs found inside it,
                        // which may be none.
                        var adjustedPeriods = GetReportPeriods(m_databaseService, config, period);
                        foreach (var adjustedPeriod in adjustedPeriods)
                        {
                            periods.Add(adjustedPeriod);
                        }
                    }

                    // The display name joins the plant node name and the configuration tag, e.g. a
                    // node named Inlet with tag 7 gives "Inlet (7)".
                    foreach (var adjustedPeriod in periods)
                    {
                        // don't use culture info for tag id
                        var deviceName = string.Format(CultureInfo.InvariantCulture,
                            "{0} ({1})", deviceNode.Name, config.Tag);
                        CreateReport(config, deviceName, adjustedPeriod);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the header lines of a program logbook report.
        /// </summary>
        internal static IList<string> GetProgramLogbookReportHeader(string deviceName)
        {
            // A single line pairing the tag id label with the device name, in the same "label:
            // value" form used by the report body.
            IList<string> header = new List<string>
                                   {
                                       ConnectStringWithColon(Resources.Str_LogbookTagId, deviceName)
                                   };

            return header;
        }

        /// <summary>
        /// Determines the program runs within the time slot, each from a configuration block to the following stop block.
        /// </summary>
        private static IEnumerable<IPeriod> GetReportPeriods(IDatabaseService databaseService,
            IConfiguration configuration, IPeriod timeSlot)
        {
            // Entries are keyed by ProgramLogbookComparer so they are walked in that comparer's
            // order. SortedList.Add throws ArgumentException when the comparer rates two entries
            // as equal, and entries that are not IProgramLogbook are dropped.
            IList<IPeriod> periods = new List<IPeriod>();

            // fetch logbook entries from database
            var logbookEntries = new SortedList<IProgramLogbook, IProgramBlock>(new ProgramLogbookComparer());
            DatabaseResultList<ILogbook> logbookResult = databaseService.MeasurementDatabaseLayer.GetLogbookEntries(configuration, timeSlot);
            foreach (var logbookBlock in logbookResult.Results)
            {
                var programBlock = logbookBlock as IProgramLogbook;
                if (programBlock != null)
                {
                    logbookEntries.Add(programBlock, programBlock.ProgramBlock);
                }
            }

            // Holds the latest configuration block not yet closed by a stop. A newer configuration
            // block replaces it, so a configuration at 08:00, another at 09:00 and a stop at 10:00
            // produce only the run from 09:00 to 10:00.
            IProgramBlock programStartBlock = null;

            foreach (var programBlock in logbookEntries.Values)
            {
                // Basic and standard configuration blocks start a run; subprogram configuration
                // blocks do not.
                if (programBlock is IProgBasicConfigurationBlock || programBlock is IProgStandardConfigurationBlock)
                {
                    programStartBlock = programBlock;
                }

                // set the stop block, and only if there was a start block before
                if (programBlock is IProgStopBlock && programBlock.BlockType != ProgramBlockType.SubProgramStop && programStartBlock != null)
                {
                    // The run spans from the start block's time to the stop block's time. A start
                    // with no later main stop inside the slot yields no run.
                    periods.Add(new Period(programStartBlock.TimeStamp, programBlock.TimeStamp));
                    // Reset so that a second stop with no new start in between is ignored.
                    programStartBlock = null; // clear it
                }
            }

            return periods;
        }

        /// <summary>
        /// Create every report, one for each start-program block (ended by the related stop-program block).
        /// </summary>
        internal void CreateReport(IConfiguration configuration, string deviceName, IPeriod adjustedPeriod)
        {
            // Queries the logbook again for just this run instead of reusing the entries read by
            // GetReportPeriods, so this method also works when called directly with any period.
            var report = new ProgramLogbookReport(deviceName);

            // fetch logbook entries from database
            var logbookEntries = new SortedList<IProgramLogbook, IProgramBlock>(new ProgramLogbookComparer());
            DatabaseResultList<ILogbook> logbookResult = m_databaseService.MeasurementDatabaseLayer.GetLogbookEntries(configuration, adjustedPeriod);
            foreach (var logbookBlock in logbookResult.Results)
            {
                var programBlock = logbookBlock as IProgramLogbook;
                if (programBlock != null)
                {
                    logbookEntries.Add(programBlock, programBlock.ProgramBlock);
                }
            }

            // set texts
            foreach (var entry in logbookEntries)
            {
                var programBlock = entry.Value;
                List<string> block;
                // Block kinds are tested in this order, and each entry gets at most one text item;
                // sample events and other kinds get no text in this pass.
                if (programBlock is IProgStandardConfigurationBlock)
                {
                    block = GetStandardConfigurationBlock(programBlock as IProgStandardConfigurationBlock);
                    report.AddReportItem(entry.Key, block);
                }
                else if (programBlock is IProgBasicConfigurationBlock)
                {
                    block = GetBasicConfigurationBlock(programBlock as IProgBasicConfigurationBlock);
                    report.AddReportItem(entry.Key, block);
                }
                else if (programBlock is IProgSubProgramConfigurationBlock)
                {
                    block = GetPartProgramConfigurationBlock(programBlock as IProgSubProgramConfigurationBlock);
                    report.AddReportItem(entry.Key, block);
                }
                else if (programBlock is IProgGenericEventBlock)
                {
                    block = GetProgramGenericEventBlock(programBlock as IProgGenericEventBlock);
                    report.AddReportItem(entry.Key, block);
                }
                else if (programBlock is IProgStopBlock)
                {
                    // Subprogram stops print with part program wording; every other stop type
                    // prints as a main program stop.
                    if (programBlock.BlockType == ProgramBlockType.SubProgramStop)
                        block = GetPartProgramStopBlock(programBlock as IProgStopBlock);
                    else
                        block = GetProgramStopBlock(programBlock as IProgStopBlock);
                    report.AddReportItem(entry.Key, block);
                }
            }

            // set sample events
            foreach (var programBlockKVPair in logbookEntries)
            {
                // In this second pass every standard or basic sample event gets its own one-row
                // table, keyed by the same logbook entry type as the text items, so AddReportItem
                // decides how texts and tables interleave.
                var sampleStartBlock = programBlockKVPair.Value;

                // if the block is not a sample start block, ignore it
                if (!(sampleStartBlock is IProgStandardSampleEventBlock ||
                        sampleStartBlock is IProgBasicSampleEventBlock))
                {
                    continue;
                }

                report.AddReportItem(programBlockKVPair.Key, GetSampleEventTable(sampleStartBlock));
            }

            // The report is added even when the period held no program entries, leaving a report
            // that carries only its device name.
            m_programReports.Add(report);
        }

        /// <summary>
        /// Returns a formatted output of  a standard sampling block
        /// </summary>
        private static List<string> GetStandardConfigurationBlock(IProgStandardConfigurationBlock block)
        {
            // The lines come in a fixed order: header, program name, bottle configuration and left
            // bottle volume, followed by the conditional lines below.
            List<string> result = new List<string>
                                  {
                                      CreateBlockHeader(Resources.Str_LogbookProgramStart, block.TimeStamp),
                                      ConnectStringWithColon(Resources.Str_LogbookProgramName, block.ProgramName),
                                      ConnectStringWithColon(Resources.Str_LogbookBottleConfiguration, block.BottleConfiguration),
                                      ConnectStringWithColon(Resources.Str_LogbookBottleVolumeLeft, block.SizeLeftBottle + MlMark)
                                  };

            // A right bottle size of zero or less counts as no right bottle, and its line is left
            // out.
            if (block.SizeRightBottle > 0)
            {
                string text = ConnectStringWithColon(Resources.Str_LogbookBottleVolumeRight,
                    block.SizeRightBottle + MlMark);
                result.Add(text);
            }

            result.Add(ConnectStringWithColon(Resources.Str_LogbookStartCondition, block.ProgramStartMode));

            // Start and stop times are printed only when they are later than the fixed cutoff date
            // in the code, so a default DateTime value produces no line.
            if (block.ProgramStartTime > new DateTime(1970, 1, 1))
            {
                string startTime = ConnectStringWithColon(Resources.Str_LogbookStartDateTime,
                    DateTimeFormatter.DateTimeFullString(block.ProgramStartTime));

                result.Add(startTime);
            }

            // A start flow sum is shown only when positive. It is converted by UnitConverter from
            // its stored unit into the GUI unit at the block's precision.
            if (block.StartFlowSum > 0)
            {
                var flowSum = UnitConverter.ConvertMeasurement(block.StartFlowSumUnit, block.StartFlowSum,
                    block.StartFlowSumGuiUnit, block.StartFlowSumPrecision);
                string text = ConnectStringWithColon(Resources.Str_LogbookStartFlowSum, flowSum);

                result.Add(text);
            }

            result.Add(ConnectStringWithColon(Resources.Str_LogbookStopCondition, block.ProgramStopMode));

            if (block.ProgramStopTime > new DateTime(1970, 1, 1))
            {
                string stopTime = ConnectStringWithColon(Resources.Str_LogbookStopTime,
                    DateTimeFormatter.DateTimeFullString(block.ProgramStopTime));

                result.Add(stopTime);
            }

            return result;
        }

        /// <summary>
        /// Starts with the same lines as the standard block, followed by the sampling settings.
        /// Unlike the standard block, it prints no stop time and no flow sum.
        /// </summary>
        private static List<string> GetBasicConfigurationBlock(IProgBasicConfigurationBlock block)
        {
            string strInterval;
            // The flag selects a volume interval formatted through UnitConverter; otherwise the
            // time interval is formatted by MessageUtils.GetTimeInMinutes.
            if (block.SamplingIntervalFlag)
            {
                strInterval = UnitConverter.ConvertMeasurement(block.SamplingIntervalVolumeUnit,
                                block.SamplingIntervalVolume, block.SamplingIntervalVolumeGuiUnit, block.SamplingIntervalVolumePrecision);
            }
            else
            {
                strInterval = MessageUtils.GetTimeInMinutes(block.SamplingIntervalTime);
            }

            List<string> result = new List<string>
                                  {
                                      CreateBlockHeader(Resources.Str_LogbookProgramStart, block.TimeStamp),
                                      ConnectStringWithColon(Resources.Str_LogbookProgramName, block.ProgramName),
                                      ConnectStringWithColon(Resources.Str_LogbookBottleConfiguration, block.BottleConfiguration),
                                      ConnectStringWithColon(Resources.Str_LogbookBottleVolumeLeft, block.SizeLeftBottle + MlMark)
                                  };

            if (block.SizeRightBottle > 0)
            {
                result.Add(ConnectStringWithColon(Resources.Str_LogbookBottleVolumeRight, block.SizeRightBottle + MlMark));
            }

            result.Add(ConnectStringWithColon(Resources.Str_LogbookSamplingMode, block.SampleMode));
            result.Add(ConnectStringWithColon(Resources.Str_LogbookSamplingInterval, strInterval));
            // Counts are formatted with invariant culture, so their digits do not depend on local
            // number settings.
            result.Add(ConnectStringWithColon(Resources.Str_LogbookSamplesPerBottle, block.SamplesPerBottle.ToString(CultureInfo.InvariantCulture)));
            result.Add(ConnectStringWithColon(Resources.Str_LogbookBottlesPerSample, block.BottlesPerSample.ToString(CultureInfo.InvariantCulture)));
            result.Add(ConnectStringWithColon(Resources.Str_LogbookSamplingVolume, block.SampleSize + MlMark));
            result.Add(ConnectStringWithColon(Resources.Str_LogbookStartCondition, block.ProgramStartMode));

            if (block.StartTime > new DateTime(1970, 1, 1))
            {
                String startTime = ConnectStringWithColon(Resources.Str_LogbookStartTime,
                    DateTimeFormatter.DateTimeFullString(block.StartTime));

                result.Add(startTime);
            }

            result.Add(ConnectStringWithColon(Resources.Str_LogbookStopCondition, block.ProgramStopMode));

            return result;
        }

        /// <summary>
        /// Subprogram variant with no bottle lines and no start or stop times. A time interval is
        /// printed as the raw value plus " min", e.g. 15 gives "15 min", instead of going through
        /// MessageUtils.
        /// </summary>
        private static List<string> GetPartProgramConfigurationBlock(IProgSubProgramConfigurationBlock block)
        {
            string strInterval;
            if (block.SamplingIntervalFlag)
            {
                strInterval = UnitConverter.ConvertMeasurement(block.SamplingIntervalVolumeUnit,
                             block.SamplingIntervalVolume, block.SamplingIntervalVolumeGuiUnit, block.SamplingIntervalVolumePrecision);
            }
            else
            {
                strInterval = block.SamplingIntervalTime + " min";
            }

            List<string> result = new List<string>
                                  {
                                      CreateBlockHeader(Resources.Str_LogbookPartprogramStart, block.TimeStamp),
                                      ConnectStringWithColon(Resources.Str_LogbookPartprogramName, block.ProgramName),
                                      ConnectStringWithColon(Resources.Str_LogbookSamplingMode, block.SampleMode),
                                      ConnectStringWithColon(Resources.Str_LogbookSamplingInterval, strInterval),
                                      ConnectStringWithColon(Resources.Str_LogbookSamplesPerBottle, block.SamplesPerBottle.ToString(CultureInfo.InvariantCulture)),
                                      ConnectStringWithColon(Resources.Str_LogbookBottlesPerSample, block.BottlesPerSample.ToString(CultureInfo.InvariantCulture)),
                                      ConnectStringWithColon(Resources.Str_LogbookSamplingVolume, block.SampleSize + MlMark),
                                      ConnectStringWithColon(Resources.Str_LogbookStartCondition, block.ProgramStartMode),
                                      ConnectStringWithColon(Resources.Str_LogbookStopCondition, block.ProgramStopMode)
                                  };

            return result;
        }

        /// <summary>
        /// Returns a formatted output of a generic event block.
        /// </summary>
        private static List<string> GetProgramGenericEventBlock(IProgGenericEventBlock block)
        {
            // Two lines: the timestamped header and the short event text, which carries no label.
            List<string> result = new List<string>
                                  {
                                      CreateBlockHeader(Resources.Str_LogbookEvent, block.TimeStamp),
                                      block.EventTextShort
                                  };

            return result;
        }

        /// <summary>
        /// Header plus program name, used for every stop that is not a subprogram stop.
        /// </summary>
        private static List<string> GetProgramStopBlock(IProgStopBlock block)
        {
            List<string> result = new List<string>
                                  {
                                      CreateBlockHeader(Resources.Str_LogbookProgramStop, block.TimeStamp),
                                      ConnectStringWithColon(Resources.Str_LogbookProgramName, block.ProgramName)
                                  };

            return result;
        }

        /// <summary>
        /// Same layout as GetProgramStopBlock, but with the part program titles.
        /// </summary>
        private static List<string> GetPartProgramStopBlock(IProgStopBlock block)
        {
            List<string> result = new List<string>
                                  {
                                      CreateBlockHeader(Resources.Str_LogbookPartprogramStop, block.TimeStamp),
                                      ConnectStringWithColon(Resources.Str_LogbookPartprogramName, block.ProgramName)
                                  };

            return result;
        }

        /// <summary>
        /// Puts the full date and time first, then a space, then the title, so every block's first
        /// line begins with its timestamp.
        /// </summary>
        private static string CreateBlockHeader(string title, DateTime timeStamp)
        {
            return DateTimeFormatter.DateTimeFullString(timeStamp) + " " + title;
        }

        /// <summary>
        /// Builds a nine-column table holding exactly one row. The rowData indexes 0 to 8 must stay
        /// aligned with the order of the captions below.
        /// </summary>
        private static IDataTable GetSampleEventTable(IProgramBlock sampleEvent)
        {
            IList<string> columns = new List<string>
                                    {
                                        Resources.Str_LogbookDate,
                                        Resources.Str_LogbookTime,
                                        Resources.Str_LogbookColumnCaption_Sample,
                                        Resources.Str_LogbookColumnCaption_Bottle,
                                        Resources.Str_LogbookColumnCaption_RunningSampleNr,
                                        Resources.Str_LogbookColumnCaption_Volume,
                                        Resources.Str_LogbookColumnCaption_Mode,
                                        Resources.Str_LogbookColumnCaption_PartProgram,
                                        Resources.Str_LogbookColumnCaption_State
                                    };

            IDataTable result = new FdmDataTable(columns);

            // The row array is sized from the caption list, so adding a caption also requires
            // filling the matching index in both branches.
            object[] rowData = new object[columns.Count];
            // The concrete class is chosen by BlockType, not by the interface test done in
            // CreateReport. Both branches fill the same columns and differ only in the property
            // read for the result column.
            if (sampleEvent.BlockType == ProgramBlockType.StandardSampleEvent)
            {
                ProgStandardSampleEventBlock standardBlock = (ProgStandardSampleEventBlock)sampleEvent;

                rowData[0] = DateTimeFormatter.DateTimeToShortDateString(standardBlock.TimeStamp);
                rowData[1] = DateTimeFormatter.DateTimeToLongTimeString(standardBlock.TimeStamp);
                // Joins this sample's number in the bottle and the bottle's maximum with a slash.
                rowData[2] = standardBlock.SampleNumberForThisBottle + SlashMark + standardBlock.MaxSamplesForThisBottle;
                rowData[3] = standardBlock.BottleNumber;
                rowData[4] = standardBlock.RunningSampleNumber;
                rowData[5] = standardBlock.SamplingVolume;
                rowData[6] = standardBlock.SampleMode;
                rowData[7] = standardBlock.ProgramName;
                rowData[8] = standardBlock.SampleResult;
            }
            else if (sampleEvent.BlockType == ProgramBlockType.BasicSampleEvent)
            {
                ProgBasicSampleEventBlock basicBlock = (ProgBasicSampleEventBlock)sampleEvent;

                rowData[0] = DateTimeFormatter.DateTimeToShortDateString(basicBlock.TimeStamp);
                rowData[1] = DateTimeFormatter.DateTimeToLongTimeString(basicBlock.TimeStamp);
                rowData[2] = basicBlock.SampleNumberForThisBottle + SlashMark + basicBlock.MaxSamplesForThisBottle;
                rowData[3] = basicBlock.BottleNumber;
                rowData[4] = basicBlock.RunningSampleNumber;
                rowData[5] = basicBlock.SamplingVolume;
                rowData[6] = basicBlock.SampleMode;
                rowData[7] = basicBlock.ProgramName;
                rowData[8] = basicBlock.Result;
            }
            else
            {
                // Any other block type is rejected with ArgumentOutOfRangeException, which
                // CreateReport does not catch.
                throw new ArgumentOutOfRangeException("sampleEvent", "Programblock does not belong to a sampling event");
            }

            result.AddDataRow(rowData);

            return result;
        }

        /// <summary>
        /// Joins a label and a value as "label: value" with invariant formatting; a null value
        /// leaves nothing after the colon and space.
        /// </summary>
        private static string ConnectStringWithColon(string firstString, string secondString)
        {
            return String.Format(CultureInfo.InvariantCulture, "{0}: {1}", firstString, secondString);
        }
    }
}
