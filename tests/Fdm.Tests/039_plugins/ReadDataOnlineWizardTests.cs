using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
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
using SharedUserInterface = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources;

namespace Fdm.Tests.ReadDataOnline
{
  public class ReadDataOnlineWizardTests
  {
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
      for (var end = DateTime.Now.AddSeconds(60); !condition(); Thread.Sleep(20))
      {
        if (DateTime.Now > end) return false;
        Application.DoEvents();
      }
      return true;
    }

    private static void Next(WizardHost host)
    {
      var buttons = (IEnumerable<IDefaultButton>)typeof(WizardHost).GetField("_defaultButtonCollection", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(host);
      ((DefaultButton)buttons.Single(b => b.ButtonType == DefaultButtonType.Next)).OnButtonClick();
    }

    // The read-out as a user runs it, behind the licence check (the test's access control answers a FamilyPack
    // licence): the wizard opens at the plant's device page with its memory card button, a new device's interface is
    // Ethernet with automatic detection, the recorder stand-in is found and identified, and both channels' values are stored.
    [Fact]
    public void ANewRecorderIsFoundOverEthernetReadAndItsValuesStored()
    {
      string name = "fdm_online_" + Guid.NewGuid().ToString("N");
      var setting = new PostgreConnectionSetting(null);
      setting.ConnectionString = new NpgsqlConnectionStringBuilder(setting.ConnectionString) { Database = name, Pooling = false }.ConnectionString;
      new PostgreDatabaseAdapter(setting).UpdateDatabaseSchema(false);
      try
      {
        using (var recorder = new Recorder(RecorderSettings.Parse(new[]
        {
          "program=ELU00001", "serial=SN27", "tag=Boiler 27", "start=2026-03-01 08:00:00", "interval=60",
          "channel=Temp;C;0;100;1;20.5,21", "channel=Flow;m3/h;0;500;1;120,130"
        }), 0))
        using (var form = new Form())
        {
          recorder.Start();
          var database = new DatabaseService(setting);
          var licensing = new InterfaceFake<ILicensing>().Returns("get_CurrentLicense", LicenseType.FamilyPack).Object;
          var accessControl = new InterfaceFake<IAccessControlService>().On("IsAllowed", args => true).Returns("get_Licensing", licensing).Object;
          var auditTrail = new AuditTrailService(database, accessControl);
          var topology = new TopologyService(database, auditTrail, accessControl);
          var options = new InterfaceFake<IOptionService>().Object;
          var deviceAccess = new DeviceAccessService(database, accessControl, options) { AuditTrailService = auditTrail, TopologyService = topology };
          topology.CreateNodeAddTo(topology.RootNode, PlantNodeType.Site, 0);
          var services = new InterfaceFake<IServiceManager>().Returns("get_AccessControlService", accessControl).Returns("get_OptionService", options)
            .Returns("get_DatabaseService", database).Returns("get_TopologyService", topology).Returns("get_AuditTrailService", auditTrail)
            .Returns("get_DeviceAccessService", deviceAccess).Returns("get_TemplateService", new InterfaceFake<ITemplateService>().Object).Object;
          Type engineType = typeof(ReadDataOnlinePlugin).Assembly.GetType("Jalvirio.Fdm.Plugin.ReadDataOnline.Wizard.ReadDataOnlineWizardEngine");
          object engine = Activator.CreateInstance(engineType, BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { services }, null);

          var host = new WizardHost(engine) { Dock = DockStyle.Fill };
          form.Controls.Add(host);
          form.Show();
          Assert.Contains(AllControls(host), c => c.GetType().Name == "DeviceSelectionPage");
          Assert.Contains(AllControls(host), c => c is Button && c.Text == SharedUserInterface.Str_MemoryCardInDevice);

          Next(host); // a new device
          ((ComboBox)Find(host, "m_SettingsType")).SelectedIndex = 1; // Ethernet, found by the automatic detection
          Find(host, "m_ServerAddress").Text = "127.0.0.1";
          Find(host, "m_EthernetPort").Text = recorder.Port.ToString();
          Next(host);

          Assert.True(WaitFor(() => Find(host, "m_labelSerialNumber").Text == "SN27"), Find(host, "m_errorInfoLabel").Text);
          Assert.Equal("Boiler 27", Find(host, "m_labelTag").Text);
          Assert.Equal("Ecograph", Find(host, "m_labelDeviceType").Text);

          Next(host);
          Assert.True(WaitFor(() => AllControls(host).Any(c => c is Button && c.Text == SharedUserInterface.Str_Close)), Find(host, "m_statusLabel").Text);
          Assert.Equal(Color.Green, Find(host, "m_statusLabel").ForeColor);
          long deviceId;
          using (var connection = new NpgsqlConnection(setting.ConnectionString))
          {
            connection.Open();
            deviceId = (long)new NpgsqlCommand("SELECT \"id\" FROM \"Device\"", connection).ExecuteScalar();
          }
          IDevice device = database.StructuralDatabaseLayer.GetDevice(deviceId).Result;
          Assert.Equal("SN27", device.SerialNumber);
          var values = device.Configurations.Single().Channels.OrderBy(c => c.ChannelNumber)
            .Select(c => database.MeasurementDatabaseLayer.GetAnalogMeasurements(c, new Period(Start, Start.AddHours(1)), 100).Results.Select(v => v.Value));
          Assert.Equal(new[] { new[] { 20.5f, 21f }, new[] { 120f, 130f } }, values);
        }
      }
      finally
      {
        NpgsqlConnection.ClearAllPools();
        using (var connection = new NpgsqlConnection(new NpgsqlConnectionStringBuilder(setting.ConnectionString) { Database = "postgres" }.ConnectionString))
        {
          connection.Open();
          new NpgsqlCommand("DROP DATABASE IF EXISTS \"" + name + "\" WITH (FORCE);", connection).ExecuteNonQuery();
        }
      }
    }
  }
}
