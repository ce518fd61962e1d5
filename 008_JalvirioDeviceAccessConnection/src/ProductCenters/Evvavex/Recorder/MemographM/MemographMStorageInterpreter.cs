/*
 * Reads a MemographM record file with the EcographT parsing it inherits, then rebuilds each object
 * that parse produced as its MemographM counterpart. ParseConfiguration converts the returned
 * configuration. ParseRecordData converts the data blocks added during the call, together with
 * their values, reports, messages and configuration. The map of type pairs picks the target type
 * for each object. ToMemographM builds the new object by reflection, copying the fields it shares
 * with the source object.
 */
namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Linq;
  using System.Reflection;

  using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT;
  using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT.Channels;
  using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT.Configuration;
  using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT.Messages;
  using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT.Reports;
  using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Channels;
  using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Configuration;
  using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Messages;
  using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Reports;
  using Jalvirio.DeviceAccess.Connection.Shared.Configuration;
  using Jalvirio.DeviceAccess.Connection.Shared.MassStorage;
  using static Jalvirio.DeviceAccess.Connection.Shared.DeviceRecordData;

  /// <summary>
  /// Class describing MemographM storage interpreter. A MemographM record file has the layout of an
  /// EcographT one under the program name "GM": EcographT's interpreter reads it, and what it read is
  /// handed on in the MemographM types.
  /// </summary>
  public sealed class MemographMStorageInterpreter : EcographTStorageInterpreter
  {
    /// <summary>
    /// Keyed by exact runtime type. A type not listed here, MemographM types included, is passed
    /// through unchanged, so converting an object a second time does nothing.
    /// </summary>
    private static readonly Dictionary<Type, Type> MemographMTypes = new Dictionary<Type, Type>
    {
      { typeof(EcographTConfiguration), typeof(MemographMConfiguration) },
      { typeof(EcographTDataBlock), typeof(MemographMDataBlock) },
      { typeof(EcographTAnalogChannel), typeof(MemographMAnalogChannel) },
      { typeof(EcographTDigitalChannel), typeof(MemographMDigitalChannel) },
      { typeof(EcographTMathChannel), typeof(MemographMMathChannel) },
      { typeof(EcographTAnalogValue), typeof(MemographMAnalogValue) },
      { typeof(EcographTDigitalValue), typeof(MemographMDigitalValue) },
      { typeof(EcographTAnalogReport), typeof(MemographMAnalogReport) },
      { typeof(EcographTDigitalReport), typeof(MemographMDigitalReport) },
      { typeof(EcographTTextMessage), typeof(MemographMTextMessage) },
      { typeof(EcographTGroup), typeof(MemographMGroup) },
      { typeof(EcographTMessage), typeof(MemographMMessage) }
    };

    #region overrides

    /// <summary>
    /// Returns ProgramName
    /// </summary>
    protected override string GetProgramName()
    {
      // This name is the only thing the inherited parser gets from this class to tell a MemographM
      // file apart.
      return "GM";
    }

    /// <summary>
    /// Returns mass storage parse configuration
    /// </summary>
    public override MassStorageQuality ParseConfiguration(FileStream stream, out IDeviceConfiguration config)
    {
      // The base parser fills config first; a null config stays null, because ToMemographM returns
      // null unchanged.
      var quality = base.ParseConfiguration(stream, out config);
      config = ToMemographM(config);
      return quality;
    }

    /// <summary>
    /// Returns mass storage record data quality; the data blocks read from the stream are MemographM ones
    /// </summary>
    public override MassStorageQuality ParseRecordData(FileStream stream, DateTime startTime, DateTime stopTime, MassStorageDeviceRecordData recordData)
    {
      // Counting the blocks before the parse means only blocks added by this call are converted.
      // For example, with 3 blocks present and 2 added, indices 3 and 4 are rebuilt.
      var firstBlock = recordData.DataBlock.Count;
      try
      {
        // The conversion sits in finally, so blocks added before the base parser throws are still
        // converted, and the exception still propagates.
        return base.ParseRecordData(stream, startTime, stopTime, recordData);
      }
      finally
      {
        // Blocks that share one source configuration also get one shared converted configuration,
        // instead of a new copy per block.
        var configs = new Dictionary<IDeviceConfiguration, IDeviceConfiguration>();
        for (var i = firstBlock; i < recordData.DataBlock.Count; i++)
        {
          // The field copy is shallow, so the new block holds the same Values, Reports and
          // Messages lists as the old one. The calls below replace their elements in place.
          var block = (DeviceDataBlockBase)ToMemographM(recordData.DataBlock[i]);
          ToMemographMItems(block.Values);
          ToMemographMItems(block.Reports);
          ToMemographMItems(block.Messages);
          IDeviceConfiguration config;
          if (!configs.TryGetValue(block.DeviceConfiguration, out config))
          {
            configs.Add(block.DeviceConfiguration, config = ToMemographM(block.DeviceConfiguration));
          }

          block.DeviceConfiguration = config;
          // The converted block is written back at the same index, keeping the block order intact.
          recordData.DataBlock[i] = block;
        }
      }
    }

    #endregion overrides

    #region private

    /// <summary>
    /// Returns the MemographM counterpart of an EcographT object: both share their base class, whose values are taken over
    /// </summary>
    private static T ToMemographM<T>(T item) where T : class
    {
      Type type;
      // Null, or a type without an entry in the map, is returned as it is.
      if (item == null || !MemographMTypes.TryGetValue(item.GetType(), out type))
      {
        return item;
      }

      // The target type must have a parameterless constructor, or Activator.CreateInstance throws.
      var result = Activator.CreateInstance(type);
      // This walks from the target's base class up to, but not including, object. Fields declared
      // on the target type itself keep their constructor values. DeclaredOnly reads each level's
      // own fields, private ones included, exactly once.
      for (var baseType = type.BaseType; baseType != typeof(object); baseType = baseType.BaseType)
      {
        foreach (var field in baseType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
        {
          // References are copied, not cloned, so nested objects and lists are shared with the
          // source.
          field.SetValue(result, field.GetValue(item));
        }
      }

      var config = result as MemographMConfiguration;
      if (config != null)
      {
        var ecographTConfig = (EcographTConfiguration)(object)item;
        ToMemographMItems(config.Channels);
        // Groups and messages are appended to the new configuration's own lists from the source's
        // lists. The <object> type argument makes the lookup use the runtime type. Each element
        // must end up as the MemographM type, or the cast throws.
        config.Groups.AddRange(ecographTConfig.Groups.Select(group => (MemographMGroup)ToMemographM<object>(group)));
        config.Messages.AddRange(ecographTConfig.Messages.Select(message => (MemographMMessage)ToMemographM<object>(message)));
      }

      return (T)result;
    }

    /// <summary>
    /// Replaces each element in place by index, so the list keeps its order and count. The list
    /// must not be null.
    /// </summary>
    private static void ToMemographMItems<T>(List<T> items) where T : class
    {
      for (var i = 0; i < items.Count; i++)
      {
        items[i] = ToMemographM(items[i]);
      }
    }

    #endregion private

    #region Properties

    /// <summary>
    /// Gets the DeviceClient Type.
    /// </summary>
    public override Type DeviceClient
    {
      // Names the client type that belongs with this interpreter.
      get { return typeof(MemographMClient); }
    }

    #endregion Properties
  }
}
