/*
 * Checks the merge-devices wizard's activity against fakes. The first selected device is the
 * target, and each later one is merged into it through the structural layer, in selection order. A
 * merge that fails turns the whole result into an error whose text names the failed pair. Only one
 * audit event, carrying the target's id, is expected while one merge succeeds.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Plugin.DataManagementPlugin.MergeDevicesWizard;
using Xunit;

namespace Fdm.Tests.DataManagement
{
  public class MergeDevicesTests
  {
    /// <summary>
    /// Builds a plant node whose Name and DeviceOrConfigurationId getters answer the given values;
    /// merges are checked by name and audit events by id.
    /// </summary>
    private static IPlantNode Node(string name, long deviceId)
    {
      return new InterfaceFake<IPlantNode>().Returns("get_Name", name).Returns("get_DeviceOrConfigurationId", deviceId).Object;
    }

    // Runs the merging page's activity as the wizard does and pumps messages until it reports its result.
    private static ActivityResultInfo Merge(MergeDevicesWizardState state, IStructuralDatabaseLayer structural, IAuditTrailService auditTrail)
    {
      // The topology fake answers GetDevice with an empty device fake, so the activity gets a
      // device object for whatever id it asks about.
      var topology = new InterfaceFake<ITopologyService>().Returns("GetDevice", new InterfaceFake<IDevice>().Object).Object;
      Type activityType = typeof(MergeDevicesWizardState).Assembly.GetType("Jalvirio.Fdm.Plugin.DataManagementPlugin.MergeDevicesWizard.MergeDevicesActivity");
      // The activity type is found by full name and built with non-public constructors allowed;
      // the arguments must follow its constructor's order: state, structural layer, topology,
      // audit trail.
      var activity = (IActivity)Activator.CreateInstance(activityType, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null,
                                                         new object[] { state, structural, topology, auditTrail }, null);
      ActivityResultInfo result = null;
      // The handler is attached before Begin, so a result reported during Begin is not missed.
      activity.Completed += info => result = info;
      activity.Begin();
      var watch = Stopwatch.StartNew();
      // Completion can arrive through the message queue, so messages are pumped; after 20 seconds
      // without a result the loop ends and null is returned.
      while (result == null && watch.Elapsed < TimeSpan.FromSeconds(20))
      {
        Application.DoEvents();
      }

      return result;
    }

    [Fact]
    public void TheOtherSelectedDevicesAreMergedIntoTheFirstOneAndAFailureIsReported()
    {
      var state = new MergeDevicesWizardState(null, null, null, null, null, null);
      IPlantNode target = Node("Tank 1", 11), merged = Node("Tank 1 (new)", 12), overlapping = Node("Tank 2", 13);
      state.SelectedDevices.Add(target);
      state.SelectedDevices.Add(merged);
      state.SelectedDevices.Add(overlapping);
      var merges = new List<string>();
      var structural = new InterfaceFake<IStructuralDatabaseLayer>().On("MergeDevices", args =>
      {
        merges.Add(((IPlantNode)args[0]).Name + " -> " + ((IPlantNode)args[1]).Name);
        // Only the third node fails, with overlapping timespans; the second node's merge succeeds.
        return ReferenceEquals(args[0], overlapping) ? MergeDevicesResult.ErrorOverlappingTimespans : MergeDevicesResult.Successful;
      }).Object;
      var audited = new List<long>();
      var auditTrail = new InterfaceFake<IAuditTrailService>().On("CreateAuditTrailEventForDevice", args =>
      {
        Assert.Equal(AuditTrailEventType.MergingDevicesMerged, args[0]);
        // args[2] is the id of the audited device; the one successful merge, into Tank 1, records
        // 11.
        audited.Add((long)args[2]);
        return null;
      }).Object;

      ActivityResultInfo result = Merge(state, structural, auditTrail);

      // The second and third devices are each merged into the first, in selection order.
      Assert.Equal(new[] { "Tank 1 (new) -> Tank 1", "Tank 2 -> Tank 1" }, merges);
      // The failed merge adds no audit event.
      Assert.Equal(new[] { 11L }, audited);
      Assert.Equal(ActivityResultState.Error, result.ResultState);
      Assert.Contains("Tank 2 -> Tank 1", result.ResultDescription);
    }
  }
}
