/*
 * End-to-end test of the visualization plug-in's change-template wizard against a test database. A
 * CSV file is imported to create a device, a template over one of its channels is saved, and the
 * wizard is run in a real WizardHost on a shown form. Steps are advanced by pressing the Next
 * button through reflection, a tree cell is changed the way a user click would change it, and a
 * timer answers the confirmation dialog. The result is checked by reading the template back from
 * the database until it holds both channels.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTree;
using Jalvirio.Fdm.Common.ArchivService;
using Jalvirio.Fdm.Common.AuditTrailService;
using Jalvirio.Fdm.Common.BusinessEntities.Templates;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.OptionService;
using Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections;
using Jalvirio.Fdm.Common.SharedUserInterfaces.TemplateView;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Wizard;
using Jalvirio.Fdm.Common.TemplateService;
using Jalvirio.Fdm.Common.TopologyService;
using Jalvirio.Fdm.Plugin.Visualization;
using Xunit;
using VisualizationResources = Jalvirio.Fdm.Common.Resources.Visualization.Resources;

namespace Fdm.Tests.VisualizationTests
{
  public class EditTemplateWizardTests
  {
    /// <summary>
    /// Polls the condition every 20 ms and pumps Windows messages between polls, so UI work and
    /// events on the form keep running; it returns false if the condition still fails after 60
    /// seconds.
    /// </summary>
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
      // The wizard's buttons sit in a private field, so reflection fetches them and the one of
      // type Next is clicked as a user would.
      var buttons = (IEnumerable<IDefaultButton>)typeof(WizardHost).GetField("_defaultButtonCollection", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(host);
      ((DefaultButton)buttons.Single(b => b.ButtonType == DefaultButtonType.Next)).OnButtonClick();
    }

    // Edit template as a user runs it (licence FamilyPack) on the template of an imported device: the template, its
    // devices, the channel step with its create-new button, a channel added and Update confirmed; the saved template
    // holds the new choice, and the create-new button is hidden again on the last step.
    [Fact]
    public void EditTemplateGoesThroughItsStepsAndUpdatesTheTemplateWithTheChangedChannels()
    {
      using (var database = new TestDatabase())
      using (var form = new Form())
      {
        var accessControl = new LicensedAccessControl(database.Service, LicenseType.FamilyPack);
        var auditTrail = new AuditTrailService(database.Service, accessControl);
        var topology = new TopologyService(database.Service, auditTrail, accessControl);
        // Refreshed so that RootNode, the import target below, is loaded.
        topology.Refresh();
        string file = Path.Combine(Path.GetTempPath(), "fdm_edit_" + Guid.NewGuid().ToString("N") + ".csv");
        // A temporary CSV with a header naming two channels, Temp and Flow, then a units line and
        // two rows of values, so the import creates one device with those channels.
        File.WriteAllLines(file, new[] { "dd.MM.yyyy HH:mm;Temp;Flow", ";C;m3/h", "01.01.2024 00:00;20;100", "01.01.2024 00:01;21;110" });
        bool imported = false;
        var archive = new ArchivService(new OptionService(), database.Service, topology, auditTrail, accessControl);
        // The import signals its end through ActionComplete, which WaitFor polls.
        archive.ActionComplete += (s, e) => imported = true;
        archive.ImportFromCsv(topology.RootNode, file);
        Assert.True(WaitFor(() => imported), "the import did not end");
        File.Delete(file);

        // Single relies on the import having created exactly one device with exactly one
        // configuration.
        var device = database.Service.StructuralDatabaseLayer.GetAllDevices().Results.Single();
        var configuration = device.Configurations.Single();
        var templates = new TemplateService(database.Service, accessControl);
        templates.Refresh();
        var saved = new VisualizationTemplate(AnalysisType.Instantaneous) { Name = "Tank A" };
        saved.AddTemplateData(new List<ITemplateData> { new TemplateData(device.DatabaseId, configuration.DatabaseId, AnalysisType.Instantaneous, new List<ITemplateChannelData> { new TemplateChannelData(configuration.Channels.Single(c => c.Tag == "Temp")) }) });
        ITemplateNode node = templates.CreateTemplateNode(templates.RootNode, "Tank A", saved);

        // Refreshed again so the topology contains the imported device the wizard will list.
        topology.Refresh();
        var services = new InterfaceFake<IServiceManager>().Returns("get_AccessControlService", accessControl)
          .Returns("get_DatabaseService", database.Service).Returns("get_TopologyService", topology).Returns("get_AuditTrailService", auditTrail)
          .Returns("get_TemplateService", templates).Returns("get_OptionService", new InterfaceFake<IOptionService>().Object)
          .Returns("get_DeviceAccessService", new InterfaceFake<IDeviceAccessService>().Object).Object;
        // The engine type is loaded by name from the plug-in assembly and created through
        // reflection with the services as its argument.
        Type engineType = typeof(VisualizationPlugin).Assembly.GetType("Jalvirio.Fdm.Plugin.Visualization.ChangeTemplate.ChangeTemplateWizardEngine");
        var host = new WizardHost(Activator.CreateInstance(engineType, services)) { Dock = DockStyle.Fill };
        form.Controls.Add(host);
        form.Show();

        // The saved template is chosen on the first page before the first Next.
        VisualizationPluginTests.AllControls(host).OfType<TemplateView>().Single().SelectedTemplateNode = node;
        Next(host); // its devices
        Next(host); // its channels
        Func<Button> createNew = () => VisualizationPluginTests.AllControls(host).OfType<Button>().SingleOrDefault(b => b.Text == VisualizationResources.Str_SaveAs);
        Assert.True(createNew() != null && createNew().Visible);

        var page = VisualizationPluginTests.AllControls(host).OfType<SelectBatchSettingsAndChannels>().Single();
        var tree = VisualizationPluginTests.AllControls(page).OfType<UltraTree>().Single();
        // The channel nodes lie three levels down: the root nodes, then two levels of children.
        // Flow is found by the name in its ChildSelection tag.
        var flow = tree.Nodes.Cast<UltraTreeNode>().SelectMany(n => n.Nodes.Cast<UltraTreeNode>()).SelectMany(n => n.Nodes.Cast<UltraTreeNode>())
          .Single(n => ((ChildSelection)n.Tag).ChildName == "Flow");
        var selection = flow.Cells["ColumnSelection"];
        selection.Value = true; // as a click on its box does
        ((CellValueChangedEventHandler)typeof(UltraTree).GetField("CellValueChanged", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(tree))(tree, new CellValueChangedEventArgs(selection, true));

        // the question whether to update the template is answered Yes
        var timer = new System.Windows.Forms.Timer { Interval = 300 };
        // Every 300 ms each open form other than the test form, such as the question dialog, gets
        // DialogResult Yes, which closes a modal dialog; the timer runs while Next blocks on that
        // dialog.
        timer.Tick += (s, e) => Application.OpenForms.Cast<Form>().Where(f => f != form).ToList().ForEach(f => f.DialogResult = DialogResult.Yes);
        timer.Start();
        Next(host); // Update
        timer.Stop();

        Func<IVisualizationTemplate> stored = () => (IVisualizationTemplate)database.Service.StructuralDatabaseLayer.GetVisualizationTemplate(node.VisualizationTemplateRef);
        // The stored template is polled until it has two channels, since the update may finish
        // after Next returns.
        Assert.True(WaitFor(() => stored().TemplateData.Single().ChannelData.Count == 2));
        Assert.Equal(new[] { "Flow", "Temp" }, stored().TemplateData.Single().ChannelData.Select(c => c.Channel.Tag).OrderBy(t => t));
        Assert.False(createNew() != null && createNew().Visible);
      }
    }
  }
}
