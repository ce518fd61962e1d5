/*
 * Runs the online read-out wizard end to end against a PostgreSQL database created for each test
 * and a Recorder serving the settings from Boiler() on a port. OpenWizard wires the real audit
 * trail, topology and device access services to that database behind faked licensing and options,
 * makes sure the plant root has a child, and hosts the engine in a WizardHost on a form. The tests
 * press Next through the host's private button collection and pump the message loop with WaitFor
 * until labels change. They then check the stored devices, audit events, plant nodes and channel
 * values through direct SQL and the database service.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTree;
using Jalvirio.Fdm.Common.AuditTrailService;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.DatabaseService;
using Jalvirio.Fdm.Common.DeviceAccessService;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Wizard;
using Jalvirio.Fdm.Common.TopologyService;
using Jalvirio.Fdm.Database.PostgreSqlAdapter;
using Jalvirio.Fdm.Plugin.ReadDataOnline;
using Npgsql;
using PcwRecorder;
using Xunit;
using DataManagementResources = Jalvirio.Fdm.Common.Resources.DataManagement.Resources;
using SharedUserInterface = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources;

namespace Fdm.Tests.ReadDataOnline
{
  public class ReadDataOnlineWizardTests
  {
    /// <summary>
    /// Matches the start line in Boiler(); Values reads the hour that follows it.
    /// </summary>
    private static readonly DateTime Start = new DateTime(2026, 3, 1, 8, 0, 0);

    private static IEnumerable<Control> AllControls(Control control)
    {
      return new[] { control }.Concat(control.Controls.OfType<Control>().SelectMany(AllControls));
    }

    private static Control Find(Control host, string name)
    {
      return AllControls(host).First(c => c.Name == name);
    }

    // Lets the posted events of the services and the detection run until the condition holds.
    private static bool WaitFor(Func<bool> condition)
    {
      // Polls every 20 ms for up to 60 seconds and pumps messages so that handlers posted to the
      // UI thread run; on timeout it returns false, and the caller's assert shows a label's text.
      for (var end = DateTime.Now.AddSeconds(60); !condition(); Thread.Sleep(20))
      {
        if (DateTime.Now > end) return false;
        Application.DoEvents();
      }
      return true;
    }

    private static void Next(WizardHost host)
    {
      // The buttons can only be reached through the host's private field; Single throws unless
      // there is exactly one Next button.
      var buttons = (IEnumerable<IDefaultButton>)typeof(WizardHost).GetField("_defaultButtonCollection", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(host);
      ((DefaultButton)buttons.Single(b => b.ButtonType == DefaultButtonType.Next)).OnButtonClick();
    }

    private static void WithDatabase(Action<PostgreConnectionSetting> test)
    {
      // Each test gets a freshly named database; pooling is turned off so that no idle pooled
      // connection stays open to it.
      string name = "fdm_online_" + Guid.NewGuid().ToString("N");
      var setting = new PostgreConnectionSetting(null);
      // Keeps the default setting's connection string and swaps in the new database name.
      setting.ConnectionString = new NpgsqlConnectionStringBuilder(setting.ConnectionString) { Database = name, Pooling = false }.ConnectionString;
      new PostgreDatabaseAdapter(setting).UpdateDatabaseSchema(false);
      try
      {
        test(setting);
      }
      finally
      {
        NpgsqlConnection.ClearAllPools();
        // The drop runs from the postgres database, because a database cannot be dropped over a
        // connection to itself.
        using (var connection = new NpgsqlConnection(new NpgsqlConnectionStringBuilder(setting.ConnectionString) { Database = "postgres" }.ConnectionString))
        {
          connection.Open();
          // WITH (FORCE) makes PostgreSQL end sessions still connected before the drop.
          new NpgsqlCommand("DROP DATABASE IF EXISTS \"" + name + "\" WITH (FORCE);", connection).ExecuteNonQuery();
        }
      }
    }

    private static RecorderSettings Boiler()
    {
      // The channel lines end with their values, 20.5 and 21 for Temp and 120 and 130 for Flow;
      // these are exactly what Values must read back.
      return RecorderSettings.Parse(new[]
      {
        "program=ELU00001", "serial=SN27", "tag=Boiler 27", "start=2026-03-01 08:00:00", "interval=60",
        "channel=Temp;C;0;100;1;20.5,21", "channel=Flow;m3/h;0;500;1;120,130"
      });
    }

    // The services as the application joins them, behind the licence check (the test's access control answers a
    // FamilyPack licence), and the read-out wizard opened on them at its device page.
    private static WizardHost OpenWizard(DatabaseService database, Form form)
    {
      var licensing = new InterfaceFake<ILicensing>().Returns("get_CurrentLicense", LicenseType.FamilyPack).Object;
      // IsAllowed answers true for every request.
      var accessControl = new InterfaceFake<IAccessControlService>().On("IsAllowed", args => true).Returns("get_Licensing", licensing).Object;
      var auditTrail = new AuditTrailService(database, accessControl);
      var topology = new TopologyService(database, auditTrail, accessControl);
      var options = new InterfaceFake<IOptionService>().Object;
      var deviceAccess = new DeviceAccessService(database, accessControl, options) { AuditTrailService = auditTrail, TopologyService = topology };
      // A site is added only when the root has no children, so a database left with one is not
      // given a second.
      if (!topology.HasChildren(topology.RootNode))
        topology.CreateNodeAddTo(topology.RootNode, PlantNodeType.Site, 0);
      var services = new InterfaceFake<IServiceManager>().Returns("get_AccessControlService", accessControl).Returns("get_OptionService", options)
        .Returns("get_DatabaseService", database).Returns("get_TopologyService", topology).Returns("get_AuditTrailService", auditTrail)
        .Returns("get_DeviceAccessService", deviceAccess).Returns("get_TemplateService", new InterfaceFake<ITemplateService>().Object).Object;
      Type engineType = typeof(ReadDataOnlinePlugin).Assembly.GetType("Jalvirio.Fdm.Plugin.ReadDataOnline.Wizard.ReadDataOnlineWizardEngine");
      // The engine's constructor is non-public, so it is created through the binding flags with
      // the services as its only argument.
      object engine = Activator.CreateInstance(engineType, BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { services }, null);

      var host = new WizardHost(engine) { Dock = DockStyle.Fill };
      // The form is cleared first because one test opens the wizard twice on the same form.
      form.Controls.Clear();
      form.Controls.Add(host);
      form.Show();
      return host;
    }

    // Reads a new recorder over Ethernet, found by the automatic detection, to the end, which names the new device.
    private static void ReadNewRecorder(WizardHost host, Recorder recorder)
    {
      Next(host); // a new device
      ((ComboBox)Find(host, "m_SettingsType")).SelectedIndex = 1; // Ethernet, found by the automatic detection
      Find(host, "m_ServerAddress").Text = "127.0.0.1";
      Find(host, "m_EthernetPort").Text = recorder.Port.ToString();
      Next(host);

      // Waits until detection fills in the serial number; on timeout the error label's text
      // becomes the assertion message.
      Assert.True(WaitFor(() => Find(host, "m_labelSerialNumber").Text == "SN27"), Find(host, "m_errorInfoLabel").Text);
      Assert.Equal("Boiler 27", Find(host, "m_labelTag").Text);
      Assert.Equal("Ecograph", Find(host, "m_labelDeviceType").Text);
      Next(host);
      WaitForTheEnd(host);
      // The final status names the new device by the tag from the recorder settings.
      Assert.Equal(string.Format(DataManagementResources.Str_CompletedSuccessNewDeviceCreated, "Boiler 27"), Find(host, "m_statusLabel").Text);
    }

    private static void WaitForTheEnd(WizardHost host)
    {
      // The end is reached once a Close button appears; green status text marks a successful
      // read-out.
      Assert.True(WaitFor(() => AllControls(host).Any(c => c is Button && c.Text == SharedUserInterface.Str_Close)), Find(host, "m_statusLabel").Text);
      Assert.Equal(Color.Green, Find(host, "m_statusLabel").ForeColor);
    }

    /// <summary>
    /// Reads the first column of every row as a 64-bit integer; the default query returns the ids
    /// of all devices.
    /// </summary>
    private static long[] Ids(PostgreConnectionSetting setting, string query = "SELECT \"id\" FROM \"Device\"")
    {
      using (var connection = new NpgsqlConnection(setting.ConnectionString))
      {
        connection.Open();
        var ids = new List<long>();
        using (var reader = new NpgsqlCommand(query, connection).ExecuteReader())
          while (reader.Read())
            ids.Add(reader.GetInt64(0));
        return ids.ToArray();
      }
    }

    private static float[][] Values(DatabaseService database, long deviceId)
    {
      IDevice device = database.StructuralDatabaseLayer.GetDevice(deviceId).Result;
      Assert.Equal("SN27", device.SerialNumber);
      // Channels of every configuration are grouped by channel number, so a channel split over
      // configurations yields one series; each series holds up to 100 values per channel from the
      // first hour, ordered by timestamp.
      return device.Configurations.SelectMany(c => c.Channels).GroupBy(c => c.ChannelNumber).OrderBy(g => g.Key)
        .Select(g => g.SelectMany(c => database.MeasurementDatabaseLayer.GetAnalogMeasurements(c, new Period(Start, Start.AddHours(1)), 100).Results)
          .OrderBy(v => v.Timestamp).Select(v => v.Value).ToArray()).ToArray();
    }

    // The read-out as a user runs it: the wizard opens at the plant's device page with its memory card button, a new
    // device's interface is Ethernet with automatic detection, the recorder stand-in is found and identified, and both
    // channels' values are stored.
    [Fact]
    public void ANewRecorderIsFoundOverEthernetReadAndItsValuesStored()
    {
      WithDatabase(setting =>
      {
        using (var recorder = new Recorder(Boiler(), 0))
        using (var form = new Form())
        {
          recorder.Start();
          var database = new DatabaseService(setting);
          var host = OpenWizard(database, form);
          Assert.Contains(AllControls(host), c => c.GetType().Name == "DeviceSelectionPage");
          Assert.Contains(AllControls(host), c => c is Button && c.Text == SharedUserInterface.Str_MemoryCardInDevice);

          ReadNewRecorder(host, recorder);
          // Temp comes first and Flow second, because the series are ordered by channel number.
          Assert.Equal(new[] { new[] { 20.5f, 21f }, new[] { 120f, 130f } }, Values(database, Ids(setting).Single()));
        }
      });
    }

    // The same recorder read again, its device picked under "Select device" (which shows every device): the values
    // it recorded since go into that device, and no second device or plant node with its serial number is made; the
    // audit trail has the device's creation once.
    [Fact]
    public void AKnownRecorderPickedUnderSelectDeviceIsReadIntoItsDevice()
    {
      WithDatabase(setting =>
      {
        RecorderSettings recorded = Boiler();
        using (var recorder = new Recorder(recorded, 0))
        using (var form = new Form())
        {
          recorder.Start();
          var database = new DatabaseService(setting);
          ReadNewRecorder(OpenWizard(database, form), recorder);
          long deviceId = Ids(setting).Single();
          // The values are added to the settings object the running recorder was built from; the
          // second read must bring back exactly these.
          recorded.Channels[0].Values.Add(22);
          recorded.Channels[1].Values.Add(140);
          var host = OpenWizard(database, form);
          Func<UltraTreeNode, IEnumerable<UltraTreeNode>> nodes = null;
          // nodes is declared as null first so that the lambda can call itself; it lists every
          // node at any depth below the roots.
          nodes = node => new[] { node }.Concat(node.Nodes.Cast<UltraTreeNode>().SelectMany(nodes));
          AllControls(host).OfType<UltraTree>().Single().Nodes.Cast<UltraTreeNode>().SelectMany(nodes)
            .Single(n => ((IPlantNode)n.Tag).PlantNodeType == PlantNodeType.Device).Selected = true;
          Next(host);
          WaitForTheEnd(host);

          Assert.Equal(DataManagementResources.Str_CompletedSuccessExistingDevice, Find(host, "m_statusLabel").Text);
          // DeviceCreated events refer to this device once, so the second read logged no new
          // creation.
          Assert.Equal(new[] { deviceId }, Ids(setting, "SELECT \"deviceOrConfigurationRef\" FROM \"FdmEvent\" WHERE \"eventId\" = " + (int)AuditTrailEventType.DeviceCreated));
          Assert.Equal(new[] { deviceId }, Ids(setting));
          Assert.Equal(new[] { deviceId }, Ids(setting, "SELECT \"deviceOrConfigurationRef\" FROM \"PlantNode\" WHERE \"plantNodeType\" = 4"));
          // Each channel now holds the first read's two values followed by the one that was added.
          Assert.Equal(new[] { new[] { 20.5f, 21f, 22f }, new[] { 120f, 130f, 140f } }, Values(database, deviceId));
        }
      });
    }
  }
}
