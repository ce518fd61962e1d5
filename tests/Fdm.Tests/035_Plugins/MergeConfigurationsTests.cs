/*
 * Runs the merge-configurations activity on two configurations of one device whose data integrity
 * differs, one original and one imported. The database layer is faked to give them adjacent date
 * ranges and to record whether a merge is called. The activity type is not public, so it is
 * created through reflection. Windows messages are pumped until its Completed event reports a
 * result, and the test expects an error naming the incompatibility, no merge, and an emptied
 * selection.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Plugin.DataManagementPlugin.MergeConfigurationsWizard;
using Xunit;

namespace Fdm.Tests.DataManagement
{
  public class MergeConfigurationsTests
  {
    [Fact]
    public void ConfigurationsOfAnotherDataIntegrityAreNotMergedAndTheFailureIsReported()
    {
      var original = new Configuration { DatabaseId = 20, DataIntegrity = DataIntegrityType.OriginalData };
      var other = new Configuration { DatabaseId = 21, DataIntegrity = DataIntegrityType.ImportedData };
      var device = new Device { DatabaseId = 10 };
      device.Configurations.Add(original);
      device.Configurations.Add(other);
      var root = new InterfaceFake<IPlantNode>().Returns("get_Children", new List<IPlantNode>()).Object;
      var topology = new InterfaceFake<ITopologyService>().Returns("get_RootNode", root).Object;
      // The wizard state gets only the topology service and the selected device. Its other
      // arguments are null.
      var state = new MergeConfigurationsWizardState(topology, null, null, null, null, null) { SelectedDevice = device };
      state.SelectedConfigurations.Add(original);
      state.SelectedConfigurations.Add(other);
      bool merged = false;
      var structural = new InterfaceFake<IStructuralDatabaseLayer>()
        .On("GetPartialConfigurationRange", args => (long)args[0] == 20
            ? new Period(new DateTime(2024, 1, 1), new DateTime(2024, 2, 1)) : new Period(new DateTime(2024, 2, 1), new DateTime(2024, 3, 1)))
        .On("MergeConfigurations", args => { merged = true; return MergeConfigurationsResult.Successful; }).Object;

      Type activityType = typeof(MergingPage).Assembly.GetType("Jalvirio.Fdm.Plugin.DataManagementPlugin.MergeConfigurationsWizard.MergeConfigurationsActivity");
      // The constructor may be non-public, so non-public instance binding is included.
      var activity = (IActivity)Activator.CreateInstance(activityType, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null,
                                                         new object[] { state, structural, topology, null }, null);
      ActivityResultInfo result = null;
      activity.Completed += info => result = info;
      activity.Begin();
      var watch = Stopwatch.StartNew();
      // Pumps Windows messages while waiting, for up to 20 seconds, for Completed to set the
      // result.
      while (result == null && watch.Elapsed < TimeSpan.FromSeconds(20))
      {
        Application.DoEvents();
      }

      Assert.False(merged);
      Assert.Equal(ActivityResultState.Error, result.ResultState);
      // Formatting the resource with empty arguments gives its fixed text, which the result
      // description must contain.
      Assert.Contains(string.Format(Jalvirio.Fdm.Common.Resources.DataManagement.Resources.Str_ConfigurationsNotComaptible, string.Empty, string.Empty), result.ResultDescription);
      // The failed merge is expected to clear the selected configurations.
      Assert.Empty(state.SelectedConfigurations);
    }
  }
}
