/*
 * Integration tests for the automatic-job service against the shared service database. They cover
 * the scheduler's next fire times, the job queue's licence refusal, each job type (CSV and PDF
 * export, print, web export, value deletion), the job model started without database settings, and
 * the plug-in wizard saving jobs that the service adapter reads. The helpers build a recorder with
 * ten values in the database. They store a job through the automatic database layer and read it
 * back through FdmDatabaseAdapter, then write the executed-job record the run reads and updates.
 * Most tests then build the job object directly with fire times relative to Start and call
 * Execute, so results don't depend on the clock. Each test uses its own serial number, so devices,
 * templates and jobs stay apart in the shared database.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinTree;
using Jalvirio.Fdm.Automatic.Resources;
using Jalvirio.Fdm.Automatic.WindowsService;
using Jalvirio.Fdm.Automatic.WindowsService.Database;
using Jalvirio.Fdm.Automatic.WindowsService.Email;
using Jalvirio.Fdm.Automatic.WindowsService.Schedule;
using Jalvirio.Fdm.Automatic.WindowsService.Schedule.Jobs;
using Jalvirio.Fdm.Common.AccessControlService;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.BusinessEntities.Templates;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Wizard;
using Jalvirio.Fdm.Plugin.AutomaticPlugin.Wizard;
using AutomaticTexts = Jalvirio.Fdm.Common.Resources.Automatic.Resources;
using SharedUserInterface = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources;
using Xunit;

namespace Fdm.Tests.FdmService
{
    /// <summary>
    /// Tests in one xUnit collection share the ServiceDatabase fixture and do not run in parallel
    /// with each other, so the singleton controller and the database settings file are changed by
    /// one test at a time.
    /// </summary>
    [Collection("Service database")]
    public class FdmAutomaticJobTests
    {
        /// <summary>
        /// A fixed date anchors the stored values and the job fire times, so expected periods and
        /// values can be traced exactly; only the scheduler test depends on the current time.
        /// </summary>
        private static readonly DateTime Start = new DateTime(2024, 1, 1);
        private readonly ServiceDatabase _database;

        public FdmAutomaticJobTests(ServiceDatabase database)
        {
            _database = database;
        }

        /// <summary>A recorder with one analog channel and ten values, at 30 s past each minute from Start.</summary>
        private IDevice CreateRecorder(string serialNumber, params IBatchSetting[] batchSettings)
        {
            var database = _database.Service;
            // The serial number also serves as the device name, readable name and plant node name,
            // which keeps each test's device distinct.
            var deviceInfo = new DeviceInfo
            {
                Name = serialNumber, HumanReadableDeviceName = serialNumber, PlantNodeName = serialNumber, DeviceType = DeviceType.MemographM,
                SerialNumber = serialNumber, VersionNumber = "1.0", OnlineSetting = new OnlineCommunicationSetting(string.Empty),
                OrderCode = string.Empty, OrderIdent = string.Empty, ProgramInformation = string.Empty, EnpVersion = string.Empty
            };
            var configInfo = new ConfigurationInfo { Tag = "cfg", PlantNodeName = "cfg", ConfigNumber = 1 };
            // The single channel T1 is what Values, StoreTemplate and the job assertions reach
            // through Configurations[0].Channels[0].
            configInfo.AddChannels(new IChannel[] { new AnalogChannel { ChannelNumber = 1, Tag = "T1", MeasurementUnit = "C", IntegrationDimension = string.Empty, Precision = 1 } });
            configInfo.AddBatchSettings(batchSettings);
            var created = database.StructuralDatabaseLayer.CreateIfNewDevice(new AccessControlService(database), deviceInfo, configInfo);
            // The channel is taken from the device as CreateIfNewDevice returned it, not from
            // configInfo, and the measurements are stored against that channel.
            var channel = (IAnalogChannel)created.Device.Configurations[0].Channels[0];
            // Value i is stamped at Start + i minutes + 30 s, e.g. value 4 at 00:04:30, so minute
            // boundaries never coincide with a value.
            database.MeasurementDatabaseLayer.StoreIfNewAnalogMeasurements(
                Enumerable.Range(0, 10).Select(i => (IAnalogMeasurement)new AnalogMeasurement { Timestamp = Start.AddMinutes(i).AddSeconds(30), Value = i }).ToList(), channel);
            // The device is read again by its database id, and this read-back device is what
            // callers use for configurations, channels and batch settings.
            return database.StructuralDatabaseLayer.GetDevice(created.Device.DatabaseId).Result;
        }

        private List<float> Values(IDevice device)
        {
            var channel = (IAnalogChannel)device.Configurations[0].Channels[0];
            // One hour from Start covers all ten values (the last is at 00:09:30), and the limit
            // of 100 is well above ten, so every stored value comes back.
            return _database.Service.MeasurementDatabaseLayer.GetAnalogMeasurements(channel, new Period(Start, Start.AddHours(1)), 100).Results.Select(v => v.Value).ToList();
        }

        /// <summary>Stores a job for this host, as the automatic-jobs plug-in does, and reads it back as the service reads its jobs.</summary>
        private T StoreJob<T>(IAutomaticJob job, FdmDatabaseAdapter dbAdapter) where T : FdmDbAutomaticJobBase
        {
            // The job is stored for this machine's name as host, the host the summary above
            // describes.
            job.Host = Environment.MachineName;
            long id = _database.Service.AutomaticDatabaseLayer.InsertOrUpdateAutomaticJob(job).Id;
            // Single fails the test unless the adapter returns exactly one job of type T with the
            // new id.
            return dbAdapter.GetAllAutomaticJobs().OfType<T>().Single(j => j.Id == id);
        }

        /// <summary>The executed-job record that the service controller writes when it schedules a job.</summary>
        private static void RecordScheduled(FdmDatabaseAdapter dbAdapter, FdmDbAutomaticJobBase job, ExecutedJobTypes type)
        {
            // The record holds the job's id, device or template and active state, with an empty
            // data history and no Last time, so a run starts from a freshly scheduled state that
            // tests can change before executing.
            dbAdapter.InsertOrUpdateExecutedJob(new AutomaticExecutedJobs
            {
                JobId = job.Id, JobType = type, DeviceOrTemplateName = job.DeviceTemplateName, DeviceOrTemplateId = job.DeviceTemplateId,
                LastUsedDataHistory = string.Empty, IsActiv = job.Activ, IsDirty = true, HasSucceeded = true, HostName = Environment.MachineName
            });
        }

        /// <summary>The first day from today on that matches, at hour:minute (local time), that is still to come.</summary>
        private static DateTime NextDay(Func<DateTime, bool> matches, int hour, int minute)
        {
            var now = DateTime.Now;
            // The loop has no bound and ends only on a matching day, so matches must hold for some
            // day ahead.
            for (var day = now.Date; ; day = day.AddDays(1))
            {
                var time = day.AddHours(hour).AddMinutes(minute);
                // Today counts only if its time is still to come: at 07:00 on a Wednesday, asking
                // for Wednesday 06:15 gives next Wednesday.
                if (matches(day) && time > now) return time;
            }
        }

        [Fact]
        public void Scheduler_GivesTheNextFireTimeOfEachSchedule()
        {
            using (var dbAdapter = new FdmDatabaseAdapter())
            using (var scheduler = new FdmAutomaticJobScheduler(dbAdapter))
            {
                // Shutdown runs in finally, so the scheduler is stopped even when an assertion
                // fails.
                try
                {
                    // Each call starts a job under a new GUID name in group "test", so the jobs
                    // don't clash, and returns the trigger's next fire time.
                    Func<TriggerSettings, DateTime?> schedule = t => scheduler.StartJob(
                        new JobSettings { Name = Guid.NewGuid().ToString(), Group = "test", Typ = typeof(FdmAutomaticQuartzJob) }, t);

                    // minutely: the next minute that is a multiple of the interval, seconds cut off
                    var before = DateTime.Now;
                    // With an interval of 15 the minute must be 0, 15, 30 or 45, and it must lie
                    // within 15 minutes after the call.
                    var minutely = schedule(new TriggerSettings { EventPeriod = EventPeriod.Minutely, Interval = 15 }).Value;
                    Assert.Equal(0, minutely.Minute % 15);
                    Assert.Equal(0, minutely.Second);
                    Assert.InRange(minutely, before, before.AddMinutes(15));

                    // hourly: from today's hour and minute on
                    Assert.Equal(DateTime.Today.AddHours(3).AddMinutes(30),
                        schedule(new TriggerSettings { EventPeriod = EventPeriod.Hourly, Interval = 2, Hour = 3, Min = 30 }));

                    // daily: starts today at the hour and minute
                    Assert.Equal(DateTime.Today.AddHours(22).AddMinutes(5),
                        schedule(new TriggerSettings { EventPeriod = EventPeriod.Daily, Hour = 22, Min = 5 }));

                    // weekly: the day is counted from Monday (0) to Sunday (6)
                    Assert.Equal(NextDay(d => d.DayOfWeek == DayOfWeek.Wednesday, 6, 15),
                        schedule(new TriggerSettings { EventPeriod = EventPeriod.Weekly, Day = 2, Hour = 6, Min = 15 }));
                    // Day 6 is Sunday, the last day counted from Monday as 0.
                    Assert.Equal(NextDay(d => d.DayOfWeek == DayOfWeek.Sunday, 6, 15),
                        schedule(new TriggerSettings { EventPeriod = EventPeriod.Weekly, Day = 6, Hour = 6, Min = 15 }));

                    // monthly: a day of the month comes after the eight named days; the last day; the first Monday
                    Assert.Equal(NextDay(d => d.Day == 15, 8, 0),
                        schedule(new TriggerSettings { EventPeriod = EventPeriod.Monthly, Day = 7 + 15, Hour = 8 }));
                    // The last day of a month is the day whose next day is the 1st.
                    Assert.Equal(NextDay(d => d.AddDays(1).Day == 1, 23, 0),
                        schedule(new TriggerSettings { EventPeriod = EventPeriod.Monthly, Day = (short)MonthDayKeys.LastDayOfMonth, Hour = 23 }));
                    // A first Monday is a Monday that falls on days 1 to 7.
                    Assert.Equal(NextDay(d => d.DayOfWeek == DayOfWeek.Monday && d.Day <= 7, 7, 45),
                        schedule(new TriggerSettings { EventPeriod = EventPeriod.Monthly, Day = (short)MonthDayKeys.FirstMondayOfMonth, Hour = 7, Min = 45 }));

                    // quarterly: in January, April, July and October
                    Assert.Equal(NextDay(d => d.Month % 3 == 1 && d.Day == 15, 8, 0),
                        schedule(new TriggerSettings { EventPeriod = EventPeriod.Quarterly, Day = 7 + 15, Hour = 8 }));
                    Assert.Equal(NextDay(d => d.Month % 3 == 1 && d.DayOfWeek == DayOfWeek.Friday && d.Day <= 7, 9, 0),
                        schedule(new TriggerSettings { EventPeriod = EventPeriod.Quarterly, Day = (short)MonthDayKeys.FirstFridayOfMonth, Hour = 9 }));

                    // yearly: the first day of the month
                    Assert.Equal(NextDay(d => d.Month == 3 && d.Day == 1, 1, 10),
                        schedule(new TriggerSettings { EventPeriod = EventPeriod.Yearly, Month = 3, Hour = 1, Min = 10 }));
                }
                finally
                {
                    scheduler.Shutdown();
                }
            }
        }

        // Without a licence the job queue runs no job, logs the refusal, and sends no alarm mail
        // (alarm mails need a Professional or Evaluation licence), though the mail is set up.
        [Fact]
        public void JobQueue_RefusesAJobWithoutLicenceAndLogsIt()
        {
            var device = CreateRecorder("SN-GATE");
            // Port 0 lets the system pick a free port, and this listener stands in for the mail
            // server: any connection attempt would show up as pending.
            var smtp = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            smtp.Start();
            new EmailOptions
            {
                IsEnabled = true, SmtpServer = "127.0.0.1", Port = (ushort)((System.Net.IPEndPoint)smtp.LocalEndpoint).Port,
                Authentication = Jalvirio.Fdm.Common.Interfaces.OptionService.EmailAuthentication.Login, AuthenticationUserName = "fdm", AuthenticationPassword = "secret",
                Sender = "service@example.com", Receivers = new List<string> { "operator@example.com" }
            }.WriteToDatabase(_database.Service.StructuralDatabaseLayer);
            // The controller is a shared singleton, and Release in finally leaves it released for
            // the other tests.
            var controller = FdmAutomaticServiceController.Instance;
            controller.Initialize();
            try
            {
                using (var dbAdapter = new FdmDatabaseAdapter())
                {
                    var job = StoreJob<FdmDbAutomaticDeleteValuesJob>(new AutomaticDeleteValuesJob(device)
                    {
                        Name = "delete SN-GATE", Activ = true, TimeSlot = "1.00:00:00", TimeSpanType = TimeSpanType.Custom,
                        Trigger = new AutomaticJobTrigger { EventPeriod = AutomaticTriggerTimeEvents.Daily, Hour = 3 }
                    }, dbAdapter);
                    // The log as it was before firing; only the text added after it is checked, so
                    // entries from earlier tests are ignored.
                    string logged = File.Exists(controller.LogFilePath) ? File.ReadAllText(controller.LogFilePath) : string.Empty;

                    // what the Quartz job hands on when the job fires
                    controller.OnQuartzJobTriggerEventReceived(job, DateTime.UtcNow, DateTime.UtcNow, DateTime.UtcNow.AddDays(1), null, false);

                    // The refusal appears in the log only after the call returns, so the log is
                    // polled up to 100 times at 100 ms intervals, about ten seconds, until the
                    // remedy text shows.
                    string added = string.Empty;
                    for (int i = 0; i < 100 && !added.Contains(LogEntries.NoLicenseAvailableErrorRemedy); i++)
                    {
                        Thread.Sleep(100);
                        added = File.Exists(controller.LogFilePath) ? File.ReadAllText(controller.LogFilePath).Substring(logged.Length) : string.Empty;
                    }
                    Assert.Contains(LogEntries.NoLicenseAvailableErrorRemedy, added);
                    // The entry names the job by its id, in the form ", Id <id>,".
                    Assert.Contains(", " + LogEntries.Id + " " + job.Id + ",", added);
                    Assert.DoesNotContain("{0}", added); // the fire time stands in its text
                    // All ten values are still stored, so the delete job did not run.
                    Assert.Equal(Enumerable.Range(0, 10).Select(i => (float)i), Values(device));
                    // The extra half second gives a late mail attempt time to reach the listener
                    // before Pending is checked.
                    Thread.Sleep(500);
                    Assert.False(smtp.Pending(), "an alarm mail was sent without licence");
                }
            }
            finally
            {
                controller.Release();
                smtp.Stop();
            }
        }

        [Fact]
        public void CsvExportJob_WritesTheValuesOfItsPeriodToItsFileAndRecordsTheRun()
        {
            // Each run writes into its own temporary folder, which is deleted with its contents in
            // finally.
            string dir = Path.Combine(Path.GetTempPath(), "fdm_csv_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                var device = CreateRecorder("SN-CSV");
                var configuration = device.Configurations[0];
                var template = new VisualizationTemplate(AnalysisType.Instantaneous) { Name = "Boiler" };
                template.AddTemplateData(new List<ITemplateData> { new TemplateData(device.DatabaseId, configuration.DatabaseId, AnalysisType.Instantaneous, new List<ITemplateChannelData> { new TemplateChannelData(configuration.Channels[0]) }) });
                var layer = _database.Service.StructuralDatabaseLayer;
                // The template is stored under the Root node, as the job and the export read it.
                layer.CreateTemplateNode(layer.GetNodeByNameAndType("Root", TemplateNodeType.ALL), "Boiler", template);
                using (var dbAdapter = new FdmDatabaseAdapter())
                {
                    var settings = StoreJob<FdmDbAutomaticExcelExportJob>(new AutomaticExcelExportJob(template)
                    {
                        Name = "csv Boiler", Activ = true, FilePath = dir, FileName = "boiler.csv", FileFormat = FileFormatType.CSV,
                        ExportValues = Jalvirio.Fdm.Common.Interfaces.ArchivService.ExportTypes.Data, FileHandling = Jalvirio.Fdm.Common.BusinessEntities.Automatic.ExportFileHandling.Override, TimeSpan = "00:05:00", TimeSpanType = TimeSpanType.Custom,
                        Trigger = new AutomaticJobTrigger { EventPeriod = AutomaticTriggerTimeEvents.Daily }
                    }, dbAdapter);
                    // Without the executed-job record the run has no state to read and update.
                    RecordScheduled(dbAdapter, settings, ExecutedJobTypes.ExcelExport);
                    // With a five-minute custom span the export period runs from 00:00:20 to
                    // 00:05:20 after Start, so it takes values 0 to 4 (00:00:30 to 00:04:30) and
                    // not the one at 00:05:30.
                    var fireTime = Start.AddMinutes(5).AddSeconds(20); // the five minutes from Start
                    // The three times passed here are the fire time and the next fire time is a
                    // day later; the last argument is null.
                    var job = new FdmAutomaticExcelExportJob(settings, dbAdapter, fireTime, fireTime, fireTime.AddDays(1), null);

                    // On failure the messages of the job's log entries become the assertion
                    // message.
                    Assert.True(job.IsExecutable, string.Join("\n", job.LogEntries.Select(e => e.Message)));
                    Assert.True(job.Execute(), string.Join("\n", job.LogEntries.Select(e => e.Message)));

                    // Single also checks that the export wrote exactly one file.
                    string text = File.ReadAllText(Directory.GetFiles(dir).Single());
                    Assert.Contains("T1", text);
                    foreach (var minute in new[] { 0, 4 }) Assert.Contains(Start.AddMinutes(minute).AddSeconds(30).ToString("HH:mm:ss"), text);
                    Assert.DoesNotContain(Start.AddMinutes(5).AddSeconds(30).ToString("HH:mm:ss"), text);
                    var executed = dbAdapter.GetExecutedJob(settings.Id, ExecutedJobTypeKeys.ExcelExport);
                    // Last records the fire time of the run in ticks.
                    Assert.Equal(fireTime.Ticks, executed.Last);
                    Assert.True(executed.HasSucceeded);
                }
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        /// <summary>A template of the device's channel and batch settings, stored as the template tool stores it.</summary>
        private VisualizationTemplate StoreTemplate(IDevice device)
        {
            var configuration = device.Configurations[0];
            var template = new VisualizationTemplate(AnalysisType.Instantaneous) { Name = device.SerialNumber, CustomFont = new System.Drawing.Font("Arial", 8) };
            template.AddTemplateData(new List<ITemplateData> { new TemplateData(device.DatabaseId, configuration.DatabaseId, AnalysisType.Instantaneous,
                new List<ITemplateChannelData> { new TemplateChannelData(configuration.Channels[0]) }, configuration.BatchSettings.Select(b => b.DatabaseId).ToList()) });
            var layer = _database.Service.StructuralDatabaseLayer;
            layer.CreateTemplateNode(layer.GetNodeByNameAndType("Root", TemplateNodeType.ALL), template.Name, template);
            return template;
        }

        /// <summary>A PDF export job of the device's template, or a multi-template one of it, with the values and events tables.</summary>
        private FdmAutomaticJobBase CreatePdfJob(bool multiTemplate, IDevice device, string dir, Jalvirio.Fdm.Common.BusinessEntities.Automatic.ExportFileHandling handling, int batchNaming,
            FdmDatabaseAdapter dbAdapter, DateTime fireTime, DateTime nextFireTime, Action<IAutomaticExecutedJobs> setExecuted = null)
        {
            // Each call stores a new template named after the device.
            var template = StoreTemplate(device);
            var layout = new MemoryStream();
            // The printer settings are serialized with version 1.0 into the stream, and their
            // bytes go base64-encoded into the job's LayoutSettings.
            new PrinterSettings { PrintReports = false }.Serialize(new Jalvirio.Shared.Serialization.SerializationWriter(layout, new Version(1, 0)));
            // A multi-template job takes no template in its constructor; its template is attached
            // after the job has an id.
            AutomaticPdfExportJobBase job = multiTemplate ? (AutomaticPdfExportJobBase)new AutomaticMultiTemplatePdfExportJob() : new AutomaticPdfExportJob(template);
            job.Name = "pdf " + template.Name;
            job.Activ = true;
            job.FilePath = dir;
            job.FileName = "boiler.pdf";
            job.FileHandling = handling;
            job.BatchNaming = batchNaming;
            job.TimeSpan = "00:05:00";
            job.TimeSpanType = TimeSpanType.Custom;
            job.LayoutSettings = Convert.ToBase64String(layout.ToArray());
            job.Trigger = new AutomaticJobTrigger { EventPeriod = AutomaticTriggerTimeEvents.Daily };
            // The job is read back as the database type that matches its kind.
            var settings = multiTemplate ? (FdmDbAutomaticJobBase)StoreJob<FdmDbAutomaticMultiTemplatePdfExportJob>(job, dbAdapter) : StoreJob<FdmDbAutomaticPdfExportJob>(job, dbAdapter);
            // The link between template and multi-template job needs the stored job's id, so it
            // can only be written after StoreJob.
            if (multiTemplate) _database.Service.AutomaticDatabaseLayer.InsertOrUpdateMultiTemplate(new AutomaticMultiTemplate { JobId = settings.Id, Template = template });
            RecordScheduled(dbAdapter, settings, multiTemplate ? ExecutedJobTypes.MultiTemplatePdfExport : ExecutedJobTypes.PdfExport);
            // The record is read, changed by the caller and written back before the job object is
            // built, so the run sees the change.
            if (setExecuted != null)
            {
                var executed = dbAdapter.GetExecutedJob(settings.Id, multiTemplate ? ExecutedJobTypeKeys.MultiTemplatePdfExport : ExecutedJobTypeKeys.PdfExport);
                setExecuted(executed);
                dbAdapter.InsertOrUpdateExecutedJob(executed);
            }
            return multiTemplate ? (FdmAutomaticJobBase)new FdmAutomaticMultiTemplatePdfExportJob(settings, dbAdapter, fireTime, fireTime, nextFireTime, null)
                : new FdmAutomaticPdfExportJob(settings, dbAdapter, fireTime, fireTime, nextFireTime, null);
        }

        // A missed period without values fails; the current period, exported after it, doesn't clear that failure.
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void PdfExportJob_ReportsAMissedPeriodThatFailedThoughTheCurrentOneIsExported(bool multiTemplate)
        {
            string dir = Path.Combine(Path.GetTempPath(), "fdm_pdf_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                using (var dbAdapter = new FdmDatabaseAdapter())
                {
                    var fireTime = Start.AddMinutes(5).AddSeconds(20);
                    var job = CreatePdfJob(multiTemplate, CreateRecorder("SN-PDF-" + multiTemplate), dir, Jalvirio.Fdm.Common.BusinessEntities.Automatic.ExportFileHandling.New, 0,
                        dbAdapter, fireTime, fireTime.AddMinutes(5), executed =>
                        {
                            executed.IsFindLastMissedActiv = true;
                            // Last is Start - 4:40, so the missed period runs to Start + 0:20,
                            // before the first value at 00:00:30, and has no values.
                            executed.Last = Start.AddMinutes(-5).AddSeconds(20).Ticks; // missed: the five minutes before Start
                        });

                    // The run fails because the missed period had no values.
                    Assert.False(job.Execute());

                    // The only log entry is the missed period's error.
                    Assert.Equal(LogEntryType.Error, job.LogEntries.Single().EntryType);
                    // The current period, Start + 0:20 to Start + 5:20, has values, so its file is
                    // still written.
                    Assert.Single(Directory.GetFiles(dir)); // the current period's file
                }
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        // Override mode with the batch number in the name: the export of a batch deletes no other batch's file.
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void PdfExportJob_InOverrideModeLeavesTheFileOfAnotherBatch(bool multiTemplate)
        {
            string dir = Path.Combine(Path.GetTempPath(), "fdm_pdf_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                var device = CreateRecorder("SN-BATCH-" + multiTemplate, new BatchSetting { Number = 1 });
                var configuration = device.Configurations[0];
                // The second batch, B2, spans the first five minutes and so covers values 0 to 4.
                _database.Service.MeasurementDatabaseLayer.StoreIfNewBatch(configuration.DatabaseId, configuration.BatchSettings[0].DatabaseId,
                    new Batch { BatchNumber = "B2", StartTime = Start, StopTime = Start.AddMinutes(5) });
                // A file that a run for batch B1 would have written is already there.
                File.WriteAllText(Path.Combine(dir, "boiler_B1.pdf"), "batch B1");
                using (var dbAdapter = new FdmDatabaseAdapter())
                {
                    // The job fires at Start + 6, after B2 has stopped, and its files are named
                    // with the batch number added.
                    var job = CreatePdfJob(multiTemplate, device, dir, Jalvirio.Fdm.Common.BusinessEntities.Automatic.ExportFileHandling.Override,
                        (int)PdfBatchNamingKeys.AddBatchNumber, dbAdapter, Start.AddMinutes(6), Start.AddDays(1));

                    Assert.True(job.Execute(), string.Join("\n", job.LogEntries.Select(e => e.Message)));

                    // Override mode leaves B1's file untouched, since its name differs from the
                    // new one.
                    Assert.Equal("batch B1", File.ReadAllText(Path.Combine(dir, "boiler_B1.pdf")));
                    // The new file is named from boiler.pdf with _B2 added and starts with the PDF
                    // header.
                    Assert.StartsWith("%PDF", File.ReadAllText(Path.Combine(dir, "boiler_B2.pdf")));
                }
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        // A print job in missed-batch mode prints each batch that no run printed yet, and records each batch once.
        [Fact]
        public void PrintJob_InMissedBatchModePrintsEachBatchNotPrintedYet()
        {
            var device = CreateRecorder("SN-PRINT", new BatchSetting { Number = 1 });
            var configuration = device.Configurations[0];
            // Two batches, B0 (Start to Start + 5) and B1 (Start + 5 to Start + 10), both ended
            // before the run.
            for (int i = 0; i < 2; i++)
                _database.Service.MeasurementDatabaseLayer.StoreIfNewBatch(configuration.DatabaseId, configuration.BatchSettings[0].DatabaseId,
                    new Batch { BatchNumber = "B" + i, StartTime = Start.AddMinutes(5 * i), StopTime = Start.AddMinutes(5 * i + 5) });
            var template = StoreTemplate(device);
            var layout = new MemoryStream();
            new PrinterSettings { PrintReports = false }.Serialize(new Jalvirio.Shared.Serialization.SerializationWriter(layout, new Version(1, 0)));
            using (var dbAdapter = new FdmDatabaseAdapter())
            {
                var settings = StoreJob<FdmDbAutomaticPrintJob>(new AutomaticPrintJob(template)
                {
                    Name = "print " + template.Name, Activ = true, LayoutSettings = Convert.ToBase64String(layout.ToArray()),
                    Trigger = new AutomaticJobTrigger { EventPeriod = AutomaticTriggerTimeEvents.Daily }
                }, dbAdapter);
                RecordScheduled(dbAdapter, settings, ExecutedJobTypes.PrintTemplate);
                var executed = dbAdapter.GetExecutedJob(settings.Id, ExecutedJobTypeKeys.PrintTemplate);
                // Missed mode is set on the executed record, which the print job reads when it
                // runs.
                executed.IsFindLastMissedActiv = true;
                dbAdapter.InsertOrUpdateExecutedJob(executed);

                // The run fires at Start + 11, after both batches have stopped.
                new FdmAutomaticPrintTemplateJob(settings, dbAdapter, Start.AddMinutes(11), Start.AddMinutes(11), Start.AddDays(1), null).Execute();

                // One executed-batch record per batch: two batches, two records.
                Assert.Equal(2, dbAdapter.GetExecutedBatchJobsById(settings.Id).Count);
            }
        }

        // A web export to a server that doesn't answer is logged as an error.
        [Fact]
        public void WebExportJob_LogsAnUnreachableServerAsAnError()
        {
            var template = StoreTemplate(CreateRecorder("SN-WEB"));
            var closed = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            closed.Start();
            int port = ((System.Net.IPEndPoint)closed.LocalEndpoint).Port;
            // The listener is stopped at once, so the port is free and nothing answers on it.
            closed.Stop();
            using (var dbAdapter = new FdmDatabaseAdapter())
            {
                var settings = StoreJob<FdmDbAutomaticWebExportJob>(new AutomaticWebExportJob(template)
                {
                    Name = "web", Activ = true, Url = "http://127.0.0.1:" + port + "/",
                    Trigger = new AutomaticJobTrigger { EventPeriod = AutomaticTriggerTimeEvents.Daily }
                }, dbAdapter);
                RecordScheduled(dbAdapter, settings, ExecutedJobTypes.WebExport);
                var fireTime = Start.AddMinutes(5);
                var job = new FdmAutomaticWebExportJob(settings, dbAdapter, fireTime, fireTime, fireTime.AddDays(1), null);

                // The job can run; only the request to the server fails.
                Assert.True(job.IsExecutable);
                Assert.False(job.Execute());

                Assert.Equal(LogEntryType.Error, job.LogEntries.Single().EntryType);
            }
        }

        [Fact]
        public void DeleteValuesJob_DeletesTheValuesOlderThanItsTimeSlotAndKeepsTheRest()
        {
            var device = CreateRecorder("SN-DELETE");
            using (var dbAdapter = new FdmDatabaseAdapter())
            {
                var settings = StoreJob<FdmDbAutomaticDeleteValuesJob>(new AutomaticDeleteValuesJob(device)
                {
                    Name = "delete SN-DELETE", Activ = true, TimeSlot = "1.00:00:00", TimeSpanType = TimeSpanType.Custom,
                    Trigger = new AutomaticJobTrigger { EventPeriod = AutomaticTriggerTimeEvents.Daily }
                }, dbAdapter);
                RecordScheduled(dbAdapter, settings, ExecutedJobTypes.DeleteValues);
                // With a one-day time slot the cutoff is Start + 4:20, so values 0 to 3 (00:00:30
                // to 00:03:30) are older and deleted, while 4 to 9 remain.
                var fireTime = Start.AddDays(1).AddMinutes(4).AddSeconds(20); // a day after Start + 4 min
                var job = new FdmAutomaticDeleteValuesJob(settings, dbAdapter, fireTime, fireTime, fireTime.AddDays(1), null);

                Assert.True(job.Execute(), string.Join("\n", job.LogEntries.Select(e => e.Message)));

                Assert.Equal(new[] { 4f, 5f, 6f, 7f, 8f, 9f }, Values(device));
                var executed = dbAdapter.GetExecutedJob(settings.Id, ExecutedJobTypeKeys.DeleteValues);
                Assert.Equal(fireTime.Ticks, executed.Last);
                Assert.True(executed.HasSucceeded);
                // After the run the record no longer shows it as running.
                Assert.False(executed.IsRunning);
            }
        }

        // Started without its database settings, the service's job model hands on the jobs of its saved settings file
        // (as it writes it) as added, so that they are scheduled.
        [Fact]
        public void JobModel_WithoutDatabase_HandsOnTheSavedJobs()
        {
            var device = CreateRecorder("SN-SAVED");
            // The database settings file lies in the controller's log folder, where the saved job
            // settings are written too.
            string folder = FdmAutomaticServiceController.Instance.LogPath, dbConfig = Path.Combine(folder, EH.Fdm.Common.Branding.Properties.Resources.DbConfigName);
            using (var dbAdapter = new FdmDatabaseAdapter())
            using (var writer = System.Xml.XmlWriter.Create(Path.Combine(folder, "AutomaticJobModelSettings.xml")))
            {
                var job = StoreJob<FdmDbAutomaticDeleteValuesJob>(new AutomaticDeleteValuesJob(device)
                {
                    Name = "delete SN-SAVED", Activ = true, TimeSlot = "1.00:00:00", TimeSpanType = TimeSpanType.Custom,
                    Trigger = new AutomaticJobTrigger { EventPeriod = AutomaticTriggerTimeEvents.Daily, Hour = 3 }
                }, dbAdapter);
                // The writer is disposed at the end of the using block, so the file is complete
                // before the model reads it.
                new System.Xml.Serialization.XmlSerializer(typeof(FdmAutomaticModelSettings)).Serialize(writer,
                    new FdmAutomaticModelSettings { Jobs = { job }, State = dbAdapter.GetAutomaticHostState() });
            }
            // The settings are kept in memory and the file is deleted, so the model starts without
            // database settings; finally writes them back.
            byte[] settings = File.ReadAllBytes(dbConfig);
            File.Delete(dbConfig);
            try
            {
                var added = new List<FdmDbAutomaticJobBase>();
                var changed = new ManualResetEvent(false);
                using (var dbAdapter = new FdmDatabaseAdapter())
                using (new FdmAutomaticServiceModel(dbAdapter, (deleted, addedJobs, updated) => { added = addedJobs; changed.Set(); }))
                {
                    // The test waits at most five seconds for the callback.
                    Assert.True(changed.WaitOne(5000), "the saved jobs were not handed on");
                    Assert.Equal(new[] { "delete SN-SAVED" }, added.Select(j => j.Name));
                }
            }
            finally
            {
                File.WriteAllBytes(dbConfig, settings);
            }
        }

            // The automatic plug-in's wizard (034) as the application hosts it: the read job of a device chosen on its
        // device page, made active every minute and saved with the wizard's Save button, is the job the service's
        // database adapter reads; read back, the page finds it unchanged (as on editing it again).
        [Fact]
        public void WizardReadJob_IsSavedAndReadBackByTheServiceAdapter()
        {
            var device = CreateRecorder("SN-WIZARD");
            var database = _database.Service;
            // The licensing fake gives NoLicense as the current licence, and access control allows
            // every request.
            var licensing = new InterfaceFake<ILicensing>().Returns("get_CurrentLicense", LicenseType.NoLicense).Object;
            var accessControl = new InterfaceFake<IAccessControlService>().On("IsAllowed", args => true).Returns("get_Licensing", licensing).Object;
            using (var topology = new Jalvirio.Fdm.Common.TopologyService.TopologyService(database, null, accessControl))
            using (var form = new Form())
            {
                var services = new InterfaceFake<IServiceManager>().Returns("get_DatabaseService", database).Returns("get_TopologyService", topology)
                    .Returns("get_AccessControlService", accessControl).Returns("get_OptionService", new InterfaceFake<IOptionService>().Object)
                    .Returns("get_AuditTrailService", new InterfaceFake<IAuditTrailService>().Object).Object;
                // The wizard engine's constructor is not public, so it is created through
                // reflection with the fake service manager.
                var engine = Activator.CreateInstance(typeof(AutomaticWizardEngine), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { services }, null);
                var host = new WizardHost(engine) { Dock = DockStyle.Fill };
                form.Controls.Add(host);
                // The host is shown on a form, so its controls are created and visible, which the
                // click helper requires.
                form.Show();
                // A click finds the single visible button with the given text anywhere in the
                // host's control tree.
                Action<string> click = text => Controls(host).OfType<Button>().Single(b => b.Text == text && b.Visible).PerformClick();

                Controls(host).OfType<RadioButton>().Single(r => r.Text == AutomaticTexts.StrAutomaticConfigurationButton).Checked = true;
                click(SharedUserInterface.Str_Next);
                // The device's node is found in the flattened trees by the id it carries and
                // selected as the read job's device.
                Controls(host).OfType<UltraTree>().SelectMany(t => Nodes(t.Nodes)).Single(n => n.Tag is IPlantNode && ((IPlantNode)n.Tag).DeviceOrConfigurationId == device.DatabaseId).Selected = true;
                click(SharedUserInterface.Str_Next);
                var page = Controls(host).OfType<AutomaticReadOutPage>().Single();
                Controls(page).OfType<CheckBox>().Single(c => c.Text == AutomaticTexts.StrActiv).Checked = true;
                // The first combo editor on the read-out page is the one holding the trigger
                // periods.
                var period = Controls(page).OfType<UltraComboEditor>().First();
                period.SelectedItem = period.Items.Cast<ValueListItem>().Single(i => (int)i.DataValue == (int)AutomaticTriggerTimeEvents.Minutely);
                click(SharedUserInterface.Str_Save);

                using (var dbAdapter = new FdmDatabaseAdapter())
                {
                    // The service adapter must return exactly one read job for this device.
                    var job = dbAdapter.GetAllAutomaticJobs().OfType<FdmDbAutomaticReadJob>().Single(j => j.Device.Id == device.DatabaseId);
                    Assert.True(job.Activ);
                    Assert.Equal(EventPeriod.Minutely, job.Trigger.EventPeriod);
                    var saved = database.AutomaticDatabaseLayer.GetAutomaticJobById<AutomaticReadJob>(job.Id);
                    // The job read back equals its own clone, as the page compares it when the job
                    // is edited again.
                    Assert.True(saved.Equals((IAutomaticJob)saved.Clone()));
                }
            }
        }

        // The wizard's PDF page: an active job on a share asks for the service's login, and saving it records the
        // change of the service's login in the audit trail (as the xls/csv page does).
        [Fact]
        public void WizardPdfJob_OnAShareRecordsTheChangedServiceLogin()
        {
            var template = StoreTemplate(CreateRecorder("SN-WIZARD-PDF"));
            var database = _database.Service;
            var events = new List<AuditTrailEventType>();
            // This test uses a FamilyPack licence.
            var licensing = new InterfaceFake<ILicensing>().Returns("get_CurrentLicense", LicenseType.FamilyPack).Object;
            var accessControl = new InterfaceFake<IAccessControlService>().On("IsAllowed", args => true).Returns("get_Licensing", licensing).Object;
            using (var topology = new Jalvirio.Fdm.Common.TopologyService.TopologyService(database, null, accessControl))
            using (var form = new Form())
            using (var timer = new System.Windows.Forms.Timer { Interval = 200 })
            using (var templates = new Jalvirio.Fdm.Common.TemplateService.TemplateService(database, accessControl))
            {
                // Refresh loads the templates, including the one just stored, so the wizard's tree
                // can show it.
                templates.Refresh();
                var services = new InterfaceFake<IServiceManager>().Returns("get_DatabaseService", database).Returns("get_TopologyService", topology)
                    .Returns("get_AccessControlService", accessControl).Returns("get_OptionService", new InterfaceFake<IOptionService>().Object)
                    .Returns("get_TemplateService", templates)
                    .Returns("get_AuditTrailService", new InterfaceFake<IAuditTrailService>().On("CreateAuditTrailEvent", args => { events.Add((AuditTrailEventType)args[0]); return null; }).Object).Object;
                var engine = Activator.CreateInstance(typeof(AutomaticWizardEngine), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { services }, null);
                var host = new WizardHost(engine) { Dock = DockStyle.Fill };
                form.Controls.Add(host);
                form.Show();
                Action<string> click = text => Controls(host).OfType<Button>().Single(b => b.Text == text && b.Visible).PerformClick();

                Controls(host).OfType<RadioButton>().Single(r => r.Text == AutomaticTexts.StrAutomaticConfigurationButton).Checked = true;
                // The only combo editor on the first page selects the job type.
                var type = Controls(host).OfType<UltraComboEditor>().Single();
                type.SelectedItem = type.Items.Cast<ValueListItem>().Single(i => (AutomaticWizardSelection)i.Tag == AutomaticWizardSelection.PdfExportJob);
                click(SharedUserInterface.Str_Next);
                Controls(host).OfType<UltraTree>().SelectMany(t => Nodes(t.Nodes)).Single(n => n.Text == template.Name).Selected = true;
                click(SharedUserInterface.Str_Next);
                var page = Controls(host).OfType<AutomaticPdfExportPage>().Single();
                Controls(page).OfType<CheckBox>().Single(c => c.Text == AutomaticTexts.StrActiv).Checked = true;
                var fileEditors = Controls(page).OfType<UltraTextEditor>().ToList();
                // A file path on a UNC share makes the page ask for the service's login when an
                // active job is saved.
                fileEditors[0].Text = @"\\fileserver\share";
                fileEditors[1].Text = "boiler.pdf";
                // The login dialog opens modally during Save, so this Windows Forms timer ticks on
                // the UI thread within the dialog's message loop; it fills the user name and
                // password fields and confirms with OK.
                timer.Tick += (sender, e) =>
                {
                    var login = Application.OpenForms.Cast<Form>().SingleOrDefault(f => f.GetType().Name == "AutomaticLoginDialog");
                    if (login == null) return;
                    var fields = Controls(login).OfType<UltraTextEditor>().ToList();
                    fields[0].Text = "service";
                    fields[1].Text = "secret";
                    Controls(login).OfType<Button>().Single(b => b.DialogResult == DialogResult.OK).PerformClick();
                };
                timer.Start();
                click(SharedUserInterface.Str_Save);

                Assert.Contains(AuditTrailEventType.AutomaticServiceLoginChanged, events);
            }
        }

            /// <summary>
            /// Returns the control and then all its descendants, depth first.
            /// </summary>
            private static IEnumerable<Control> Controls(Control control)
        {
            return new[] { control }.Concat(control.Controls.OfType<Control>().SelectMany(Controls));
        }

        /// <summary>
        /// Flattens the node tree, each node followed by all its descendants.
        /// </summary>
        private static IEnumerable<UltraTreeNode> Nodes(IEnumerable<UltraTreeNode> nodes)
        {
            return nodes.SelectMany(n => new[] { n }.Concat(Nodes(n.Nodes)));
        }
    }
}
