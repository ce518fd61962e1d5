/*
 * Runs the PostgreSQL adapter against a live server, giving each fact a database of its own whose
 * name is derived from a new Guid. Most facts first call UpdateDatabaseSchema(false) on that
 * database and then drive one layer (structural, measurement, automatic or license). Scalar sets
 * up rows and checks them with raw SQL through its own short-lived connections. Dispose drops the
 * database from the maintenance database "postgres", so no fact sees another's rows. This is also
 * why whole-table counts in the assertions are exact.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalvirio.Fdm.Common.AccessControlService;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Database.PostgreSqlAdapter;
using Npgsql;
using Xunit;

namespace Fdm.Tests.PostgreSqlAdapter
{
    /// <summary>
    /// Runs against the PostgreSQL on 127.0.0.1 that .ci/run starts; each test uses its own database.
    /// </summary>
    public sealed class PostgreDatabaseAdapterTests : IDisposable
    {
        /// <summary>
        /// The Guid in format "N" keeps the name lowercase and free of hyphens. This matters
        /// because DROP DATABASE quotes it, which makes case significant.
        /// </summary>
        private readonly string _database = "fdm_test_" + Guid.NewGuid().ToString("N");
        /// <summary>
        /// The adapter setting every fact starts from. Only its database name and pooling differ
        /// from the default connection string.
        /// </summary>
        private readonly PostgreConnectionSetting _setting;

        public PostgreDatabaseAdapterTests()
        {
            _setting = new PostgreConnectionSetting(null);
            // Pooling is turned off because DROP DATABASE fails while any session is still
            // connected to the database. Pooled idle connections left over from the adapter or
            // from Scalar would keep such sessions alive.
            _setting.ConnectionString = new NpgsqlConnectionStringBuilder(_setting.ConnectionString) { Database = _database, Pooling = false }.ConnectionString;
        }

        public void Dispose()
        {
            // PostgreSQL will not drop the database a session is connected to, so the drop runs
            // from "postgres".
            var builder = new NpgsqlConnectionStringBuilder(_setting.ConnectionString) { Database = "postgres" };
            using (var connection = new NpgsqlConnection(builder.ConnectionString))
            {
                connection.Open();
                // IF EXISTS lets teardown succeed for facts that never create the test database.
                // The connection-setting fact is one of them, since it points at "postgres".
                using (var command = new NpgsqlCommand("DROP DATABASE IF EXISTS \"" + _database + "\";", connection))
                {
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Opens a new connection for each call and returns the first column of the first row.
        /// Statements that return no rows, such as UPDATE or DELETE, yield null, which the callers
        /// ignore.
        /// </summary>
        private object Scalar(string sql)
        {
            using (var connection = new NpgsqlConnection(_setting.ConnectionString))
            {
                connection.Open();
                using (var command = new NpgsqlCommand(sql, connection))
                {
                    return command.ExecuteScalar();
                }
            }
        }

        [Fact]
        public void ConnectionSetting_KeepsTheReportingSettingOfItsControl_AndChecksTheReportingServerAndUser()
        {
            var tester = new InterfaceFake<IReportingConnectionTester>();
            var setting = new PostgreConnectionSetting(tester.Object);
            setting.ConnectionString = new NpgsqlConnectionStringBuilder(_setting.ConnectionString) { Database = "postgres" }.ConnectionString;
            // ShowMultipleDatabaseOptions is passed so that the control includes the reporting
            // fields. The test then edits those fields through their names in the control tree.
            var control = setting.OpenConfigurationControl(CheckConnectionBehavior.DefaultBehavior, DisplayOptions.ShowMultipleDatabaseOptions);
            control.Controls.Find("readonlyUser", true).Single().Text = "postgres";
            // the settings page asks before it leaves a connection the user has edited
            Assert.True(setting.IsConnectionStringEqual(setting.ConnectionString));
            // Changing the server text alone makes the comparison fail. This shows that
            // IsConnectionStringEqual reads the control's current values rather than the setting's
            // saved string.
            control.Controls.Find("server", true).Single().Text = "localhost";
            Assert.False(setting.IsConnectionStringEqual(setting.ConnectionString));
            // The server name is put back before closing, so the connection string that gets
            // written back keeps pointing at the running server.
            control.Controls.Find("server", true).Single().Text = "127.0.0.1";
            setting.CloseConfigurationControl(true);
            // Reading the user from a Clone checks that the reporting user written back by the
            // control is carried into copies of the setting.
            Assert.Equal("postgres", ((IDatabaseConnectionSetting)setting.Clone()).ReportingSetting.ReadonlyUserName);

            // a superuser is no read-only reporting user
            tester.Returns("CheckConnection", ReportServerConnectionState.Connected);
            // With CheckConnection answering Connected, the result combines ServerReachable with
            // NoUser and UserHasTooManyRights.
            Assert.Equal(ReportingSettingsErrorCode.ServerReachable | ReportingSettingsErrorCode.NoUser | ReportingSettingsErrorCode.UserHasTooManyRights,
                setting.CheckReportingSettings());

            // Only the connection string is copied, not the reporting user, and this tester has no
            // CheckConnection answer set. The result is NoServerAvailable together with NoUser.
            var unconfigured = new PostgreConnectionSetting(new InterfaceFake<IReportingConnectionTester>().Object) { ConnectionString = setting.ConnectionString };
            Assert.Equal(ReportingSettingsErrorCode.NoServerAvailable | ReportingSettingsErrorCode.NoUser, unconfigured.CheckReportingSettings());
        }

        [Fact]
        public void UpdateDatabaseSchema_CreatesTheDatabaseAtTheNewestVersion_AndASecondRunFindsItCurrent()
        {
            var adapter = new PostgreDatabaseAdapter(_setting);

            // On an empty target, UpdateDatabaseSchema must report Success and leave the schema at
            // version 47 with a non-empty dbid.
            Assert.Equal(RecreateErrorCode.Success, adapter.UpdateDatabaseSchema(false));
            Assert.Equal(47, Convert.ToInt32(Scalar("SELECT \"version\" FROM \"FdmSchema\";")));
            var dbid = (string)Scalar("SELECT \"dbid\" FROM \"FdmSchema\";");
            Assert.False(string.IsNullOrEmpty(dbid));
            const string templateRoots = "SELECT COUNT(*) FROM \"TemplateNodes\" WHERE \"parentRef\" IS NULL AND \"nodeType\" = 1;";
            // A fresh schema holds exactly one template root: a node with no parent and nodeType
            // 1.
            Assert.Equal(1, Convert.ToInt32(Scalar(templateRoots)));
            // user management starts off, in the FDM authorization its settings page offers and saves
            var userAdminSettings = adapter.StructuralDatabaseLayer.UserAdminSettings;
            Assert.False(userAdminSettings.Enabled);
            Assert.Equal(UserAuthenticationMode.Fdm, userAdminSettings.AuthenticationMode);
            // Deleting every template node sets up the repair case for the next run.
            Scalar("DELETE FROM \"TemplateNodes\";");

            // A second run on a database that is already current must keep the same dbid and
            // recreate the missing root, so the count is back to 1.
            Assert.Equal(RecreateErrorCode.Success, new PostgreDatabaseAdapter(_setting).UpdateDatabaseSchema(false));
            Assert.Equal(dbid, (string)Scalar("SELECT \"dbid\" FROM \"FdmSchema\";"));
            Assert.Equal(1, Convert.ToInt32(Scalar(templateRoots)));
            // A third run must not add a second root while one already exists.
            new PostgreDatabaseAdapter(_setting).UpdateDatabaseSchema(false);
            Assert.Equal(1, Convert.ToInt32(Scalar(templateRoots)));
        }

        [Fact]
        public void UpdateDatabaseSchema_StepsAnOlderVersionUpToTheNewest_AndRefusesANewerOne()
        {
            var adapter = new PostgreDatabaseAdapter(_setting);
            adapter.UpdateDatabaseSchema(false);

            // The stored version is forced back to 30 so the next run has to apply the remaining
            // steps up to 47.
            Scalar("UPDATE \"FdmSchema\" SET \"version\" = 30;");
            Assert.Equal(RecreateErrorCode.Success, adapter.UpdateDatabaseSchema(false));
            Assert.Equal(47, Convert.ToInt32(Scalar("SELECT \"version\" FROM \"FdmSchema\";")));

            // A version above 47 is refused with DatabaseTooNew instead of being changed.
            Scalar("UPDATE \"FdmSchema\" SET \"version\" = 48;");
            Assert.Equal(RecreateErrorCode.DatabaseTooNew, adapter.UpdateDatabaseSchema(false));

            // A setting is stored so the recreate below can be seen to throw away existing data.
            Assert.True(adapter.StructuralDatabaseLayer.SetSetting("key", "value"));
            // Passing true recreates the schema even over the too-new version 48. It ends at 47,
            // and the stored "key" setting is gone.
            Assert.Equal(RecreateErrorCode.Success, adapter.UpdateDatabaseSchema(true));
            Assert.Equal(47, Convert.ToInt32(Scalar("SELECT \"version\" FROM \"FdmSchema\";")));
            string value;
            Assert.False(adapter.StructuralDatabaseLayer.TryGetSetting("key", out value));
        }

        [Fact]
        public void AnalogMeasurements_StoredTwice_AreReadBackOnceForThePeriod()
        {
            var adapter = new PostgreDatabaseAdapter(_setting);
            adapter.UpdateDatabaseSchema(false);
            // The device, configuration and channel rows are inserted with raw SQL and RETURNING
            // "id", filling the required columns with placeholder values. The measurements then
            // have a real channel row to reference.
            long deviceId = Convert.ToInt64(Scalar("INSERT INTO \"Device\" (\"name\", \"deviceType\", \"subType\", \"serialNumber\", \"dataIntegrity\", \"crc\") VALUES ('d', 0, 0, 'S1', 0, 0) RETURNING \"id\";"));
            long configurationId = Convert.ToInt64(Scalar("INSERT INTO \"Configuration\" (\"deviceRef\", \"tag\", \"configNumber\", \"dataIntegrity\", \"crc\") VALUES (" + deviceId + ", 'c', 1, 0, 0) RETURNING \"id\";"));
            long channelId = Convert.ToInt64(Scalar("INSERT INTO \"AnalogChannel\" (\"configurationRef\", \"channelNumber\", \"typeFlag\", \"dataIntegrity\", \"tag\", \"unit\", \"processValue\", \"precision\", \"integration\", \"integrationDim\", \"scale\", \"standardUnit\", \"guiUnit\", \"standardFormat\", \"guiFormat\", \"crc\") VALUES (" + configurationId + ", 1, 0, 0, 'T', 'C', '', 1, 0, '', 0, 0, 0, 0, 0, 0) RETURNING \"id\";"));
            // The channel object carries only the database id and the channel number, and the
            // measurement layer is given nothing more.
            var channel = new AnalogChannel { DatabaseId = channelId, ChannelNumber = 1 };
            var start = new DateTime(2024, 1, 1, 0, 0, 0);
            var measurements = new List<IAnalogMeasurement>();
            // Ten samples, one a minute at minutes 0 to 9, with value i × 1.5, so that minute 9
            // holds 13.5.
            for (int i = 0; i < 10; i++)
            {
                measurements.Add(new AnalogMeasurement { Timestamp = start.AddMinutes(i), Value = i * 1.5f });
            }

            var layer = adapter.MeasurementDatabaseLayer;
            layer.StoreIfNewAnalogMeasurements(measurements, channel);
            // Storing the same batch a second time must add nothing, because only samples not yet
            // stored are written.
            layer.StoreIfNewAnalogMeasurements(measurements, channel);
            // The period runs from minute 0 to minute 9 and returns all ten samples, so both ends
            // are inclusive. The limit of 100 is well above every count read here.
            var read = layer.GetAnalogMeasurements(channel, new Period(start, start.AddMinutes(9)), 100);

            Assert.Equal(10, read.Results.Count);

            var later = new List<IAnalogMeasurement>();
            // The second batch covers minutes 5 to 14. Minutes 5 to 9 already exist, so only the
            // five samples at minutes 10 to 14 are new, giving 15 in all.
            for (int i = 5; i < 15; i++)
            {
                later.Add(new AnalogMeasurement { Timestamp = start.AddMinutes(i), Value = i * 1.5f });
            }
            layer.StoreIfNewAnalogMeasurements(later, channel);
            read = layer.GetAnalogMeasurements(channel, new Period(start, start.AddMinutes(14)), 100);
            Assert.Equal(15, read.Results.Count);
            // Index 14 is minute 14, whose value is 14 × 1.5 = 21. Together with index 9 holding
            // 13.5 and index 3 holding minute 3, this shows the results come back in ascending
            // timestamp order.
            Assert.Equal(21f, read.Results[14].Value);
            Assert.True(read.IsChecksumValid);
            Assert.Equal(13.5f, read.Results[9].Value);
            Assert.Equal(start.AddMinutes(3), read.Results[3].Timestamp);
        }
            /// <summary>
            /// The job only references its device by DatabaseId, so the device row is inserted with
            /// SQL first.
            /// </summary>
            [Fact]
        public void AutomaticLayer_StoresAReadJob_AndListsIt()
        {
            var adapter = new PostgreDatabaseAdapter(_setting);
            adapter.UpdateDatabaseSchema(false);
            long deviceId = Convert.ToInt64(Scalar("INSERT INTO \"Device\" (\"name\", \"deviceType\", \"subType\", \"serialNumber\", \"dataIntegrity\", \"crc\") VALUES ('d', 0, 0, 'S1', 0, 0) RETURNING \"id\";"));
            var job = new AutomaticReadJob(new Device { DatabaseId = deviceId, Name = "d" })
            {
                Name = "read d",
                Host = "host1",
                Activ = true,
                Trigger = new AutomaticJobTrigger()
            };

            // InsertOrUpdateAutomaticJob stores the job. GetAutomaticJobsByHost then filters by
            // Host, which makes "host1" return exactly this job and "host2" return none.
            adapter.AutomaticDatabaseLayer.InsertOrUpdateAutomaticJob(job);
            var jobs = adapter.AutomaticDatabaseLayer.GetAutomaticJobsByHost<AutomaticReadJob>("host1");

            Assert.Single(jobs);
            Assert.Equal("read d", jobs[0].Name);
            // The job read back keeps its link to the device's database id.
            Assert.Equal(deviceId, jobs[0].Device.DatabaseId);
            Assert.Empty(adapter.AutomaticDatabaseLayer.GetAutomaticJobsByHost<AutomaticReadJob>("host2"));
        }

        [Fact]
        public void LicenseLayer_CountsSeatsPerContainer()
        {
            var adapter = new PostgreDatabaseAdapter(_setting);
            adapter.UpdateDatabaseSchema(false);
            var now = new DateTime(2024, 1, 1, 12, 0, 0);
            // Quantity is 1, so the container offers a single seat.
            var container = new LicenseContainer("SW-1") { HostName = "host1", Quantity = 1, ReportingQuantity = 0, LastUpdated = now, BinaryData = new byte[] { 1, 2 } };
            var layer = adapter.LicenseLayer;
            layer.AddOrUpdateContainer(container);

            // The first request for host1/user1 takes the only seat.
            Assert.Equal(LicenseErrorState.Successful, layer.AddOrUpdateLicense(container, Product.AddinSoftware, "host1", "user1", now));
            // Asking again for the same host and user a minute later succeeds, so it updates the
            // seat that was already taken instead of needing a second one.
            Assert.Equal(LicenseErrorState.Successful, layer.AddOrUpdateLicense(container, Product.AddinSoftware, "host1", "user1", now.AddMinutes(1)));
            // A different host and user find the one seat in use and get MaxLicensesUsed.
            Assert.Equal(LicenseErrorState.MaxLicensesUsed, layer.AddOrUpdateLicense(container, Product.AddinSoftware, "host2", "user2", now.AddMinutes(1)));
            layer.RemoveLicense(Product.AddinSoftware, "host1", "user1");
            // After the first seat is released, the other host/user pair can take it.
            Assert.Equal(LicenseErrorState.Successful, layer.AddOrUpdateLicense(container, Product.AddinSoftware, "host2", "user2", now.AddMinutes(2)));
        }
            /// <summary>
            /// Inserts a device and a configuration under it with raw SQL and returns only the
            /// configuration id. Events and reports are stored against that id.
            /// </summary>
            private long CreateConfiguration()
        {
            long deviceId = Convert.ToInt64(Scalar("INSERT INTO \"Device\" (\"name\", \"deviceType\", \"subType\", \"serialNumber\", \"dataIntegrity\", \"crc\") VALUES ('d', 0, 0, 'S1', 0, 0) RETURNING \"id\";"));
            return Convert.ToInt64(Scalar("INSERT INTO \"Configuration\" (\"deviceRef\", \"tag\", \"configNumber\", \"dataIntegrity\", \"crc\") VALUES (" + deviceId + ", 'c', 1, 0, 0) RETURNING \"id\";"));
        }

        [Fact]
        public void DeviceEvents_StoredTwice_AreReadBackOnceForThePeriod()
        {
            var adapter = new PostgreDatabaseAdapter(_setting);
            adapter.UpdateDatabaseSchema(false);
            long configurationId = CreateConfiguration();
            var start = new DateTime(2024, 1, 1, 0, 0, 0);
            var events = new List<IDeviceEvent>();
            // Three events at minutes 0, 1 and 2 with sequence numbers 0 to 2.
            for (int i = 0; i < 3; i++)
            {
                events.Add(new DeviceEvent { TimeStamp = start.AddMinutes(i), SeqNumber = (byte)i, EventText = "event " + i });
            }

            var layer = adapter.MeasurementDatabaseLayer;
            layer.StoreIfNewDeviceEvents(configurationId, events);
            // The second store is skipped for events already present, so the table still holds 3
            // rows.
            layer.StoreIfNewDeviceEvents(configurationId, events);
            // Reading from minute 0 to minute 1 returns the events at minutes 0 and 1. Results[1]
            // is "event 1", so the end of the range is inclusive and the order ascends.
            var read = layer.GetDeviceEvents(new Configuration { DatabaseId = configurationId }, start, start.AddMinutes(1));

            Assert.Equal(3, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM \"DeviceEvent\";")));
            Assert.Equal(2, read.Results.Count);
            Assert.Equal("event 1", read.Results[1].EventText);
        }

        [Fact]
        public void UsersAndAuditTrail_AreStoredAndReadBack()
        {
            var adapter = new PostgreDatabaseAdapter(_setting);
            adapter.UpdateDatabaseSchema(false);
            var layer = adapter.StructuralDatabaseLayer;
            var now = new DateTime(2024, 1, 1, 12, 0, 0);

            layer.CreateUser(new User { UserId = "anna", RealName = "Anna", AccessRole = UserRoleType.Administrator, Password = "p1", LoginTimeStamp = now, PasswordTimestamp = now, Enabled = true });
            // The fresh schema holds no users of its own, so exactly the one created user is
            // listed.
            var users = layer.GetAllUsers();
            layer.CreateAuditTrailEvent(new AuditTrailEvent { TimeStamp = now, Category = AuditTrailCategoryType.Application, EventId = 7, Text = "started", UserId = "anna", UserName = "Anna" });
            var events = layer.GetAuditTrailEvents();

            // The role, the enabled flag and the short EventId all survive the round trip.
            Assert.Single(users);
            Assert.Equal("anna", users[0].UserId);
            Assert.Equal(UserRoleType.Administrator, users[0].AccessRole);
            Assert.True(users[0].Enabled);
            Assert.Single(events.Results);
            Assert.Equal("started", events.Results[0].Text);
            Assert.Equal((short)7, events.Results[0].EventId);
        }
            [Fact]
        public void AnalogChannelReports_StoredTwice_AreReadBackOnceForThePeriod()
        {
            var adapter = new PostgreDatabaseAdapter(_setting);
            adapter.UpdateDatabaseSchema(false);
            long configurationId = CreateConfiguration();
            long channelId = Convert.ToInt64(Scalar("INSERT INTO \"AnalogChannel\" (\"configurationRef\", \"channelNumber\", \"typeFlag\", \"dataIntegrity\", \"tag\", \"unit\", \"processValue\", \"precision\", \"integration\", \"integrationDim\", \"scale\", \"standardUnit\", \"guiUnit\", \"standardFormat\", \"guiFormat\", \"crc\") VALUES (" + configurationId + ", 1, 0, 0, 'T', 'C', '', 1, 0, '', 0, 0, 0, 0, 0, 0) RETURNING \"id\";"));
            var channel = new AnalogChannel { DatabaseId = channelId, ChannelNumber = 1 };
            var start = new DateTime(2024, 1, 1, 0, 0, 0);
            var reports = new List<IAnalogChannelReport>();
            // Three hourly reports start at hours 0, 1 and 2, each with average hour + 1. The
            // report for hour 1 therefore has an average of 2.
            for (int hour = 0; hour < 3; hour++)
            {
                reports.Add(new AnalogChannelReport
                {
                    Channel = channel, AnalysisKind = AnalysisType.Hour1, StartTime = start.AddHours(hour), StopTime = start.AddHours(hour + 1),
                    MinTimestamp = start.AddHours(hour), MaxTimestamp = start.AddHours(hour), Min = hour, Max = hour + 2, Average = hour + 1,
                    TimePeriod = TimeSpan.FromHours(1)
                });
            }

            var layer = adapter.MeasurementDatabaseLayer;
            layer.StoreIfNewAnalogChannelReports(configurationId, reports);
            // Storing the same reports again must not duplicate them, which the count of 3 rows
            // below confirms.
            layer.StoreIfNewAnalogChannelReports(configurationId, reports);
            // The period runs from hour 0 to hour 2, and only the reports starting at hours 0 and
            // 1 are returned.
            var read = layer.GetAnalogChannelReports(channel, configurationId, new Period(start, start.AddHours(2)));

            Assert.Equal(3, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM \"AnalogChannelReport\";")));
            Assert.Equal(2, read.Results.Count);
            Assert.Equal(2f, read.Results[1].Average);
            Assert.Equal(AnalysisType.Hour1, read.Results[1].AnalysisKind);
            Assert.True(read.IsChecksumValid);
        }
            [Fact]
        public void StructuralLayer_StoresADeviceWithItsConfigurationOnce_AndReadsItBack()
        {
            var adapter = new PostgreDatabaseAdapter(_setting);
            adapter.UpdateDatabaseSchema(false);
            // AccessControlService is given an InterfaceFake database service that reports a layer
            // as available and hands out the adapter's real structural layer.
            var databaseService = new InterfaceFake<IDatabaseService>()
                .Returns("get_IsDatabaseLayerAvailable", true)
                .Returns("get_StructuralDatabaseLayer", adapter.StructuralDatabaseLayer);
            var accessControl = new AccessControlService(databaseService.Object);
            var deviceInfo = new DeviceInfo
            {
                Name = "Recorder", HumanReadableDeviceName = "Recorder 1", PlantNodeName = "Recorder 1", DeviceType = DeviceType.MemographM,
                SerialNumber = "SN-1", VersionNumber = "1.0", OnlineSetting = new OnlineCommunicationSetting(string.Empty),
                OrderCode = string.Empty, OrderIdent = string.Empty, ProgramInformation = string.Empty, EnpVersion = string.Empty
            };
            var configInfo = new ConfigurationInfo { Tag = "cfg", PlantNodeName = "cfg", ConfigNumber = 1 };
            // One analog channel, tagged T1, is attached to the configuration so that the
            // read-back can check its tag.
            configInfo.AddChannels(new IChannel[] { new AnalogChannel { ChannelNumber = 1, Tag = "T1", MeasurementUnit = "C", IntegrationDimension = string.Empty } });

            var layer = adapter.StructuralDatabaseLayer;
            var created = layer.CreateIfNewDevice(accessControl, deviceInfo, configInfo);
            // Creating the same device and configuration again must return the existing device and
            // add no second Configuration row.
            var again = layer.CreateIfNewDevice(accessControl, deviceInfo, configInfo);
            // GetDevice loads the device together with its configurations and their channels.
            var read = layer.GetDevice(created.Device.DatabaseId);

            Assert.Equal(created.Device.DatabaseId, again.Device.DatabaseId);
            Assert.Equal(1, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM \"Configuration\";")));
            Assert.Equal("SN-1", read.Result.SerialNumber);
            Assert.Single(read.Result.Configurations);
            Assert.Equal("T1", read.Result.Configurations[0].Channels[0].Tag);
        }

        [Fact]
        public void StructuralLayer_CreatesATemplateFolder_AndFindsItByName()
        {
            var adapter = new PostgreDatabaseAdapter(_setting);
            adapter.UpdateDatabaseSchema(false);

            // A new, unsaved TemplateNode is passed as the first argument, and the folder is named
            // "Plant A".
            var folder = adapter.StructuralDatabaseLayer.CreateTemplateFolderNode(new Jalvirio.Fdm.Common.BusinessEntities.Templates.TemplateNode(), "Plant A");
            var found = adapter.StructuralDatabaseLayer.GetNodeByNameAndType("Plant A", TemplateNodeType.FolderNode);

            // Looking the name up with FolderNode as the type must find the very node that was
            // just created.
            Assert.Equal(folder.DatabaseId, found.DatabaseId);
        }
    }
}
