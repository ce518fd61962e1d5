using Jalvirio.DeviceAccess.Communication.CDI.Detection;
using Jalvirio.Shared.Serialization;
using System;
using System.Runtime.Serialization;
using System.Text;
using Jalvirio.DeviceAccess.Connection.Shared;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT_RSG35;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM_RSG45;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder
{
  public sealed class RecorderDeviceInfo : DeviceInfoBase
  {
    #region Construction

    /// <summary>
    /// ctor using identity.
    /// </summary>
    /// <param name="identity">Unique parameters to identify CDI devices.</param>
    public RecorderDeviceInfo(CDIDeviceIdentity identity)
      : this(identity, Encoding.UTF8.GetString(Encoding.Default.GetBytes(identity.Tag)),
                       Encoding.UTF8.GetString(Encoding.Default.GetBytes(identity.SerialNumber)),
                       Encoding.UTF8.GetString(Encoding.Default.GetBytes(identity.Tag)))
    {
    }

    /// <summary>
    /// ctor using all properties.
    /// </summary>
    /// <param name="identity">Unique parameters to identify CDI devices.</param>
    /// <param name="tag"></param>
    /// <param name="serialNumber"></param>
    /// <param name="name"></param>
    public RecorderDeviceInfo(CDIDeviceIdentity identity, string tag, string serialNumber, string name)
      : base(tag, name, serialNumber)
    {
      int vu = (int)identity.ModuleFirmwareVersion / 10000;
      int vm = ((int)identity.ModuleFirmwareVersion - (vu * 10000)) / 100;
      int vl = (int)identity.ModuleFirmwareVersion - (vu * 10000) - (vm * 100);

      Version = new Version(vu, vm, vl);

      switch (identity.ModuleId)
      {
        case CDIModuleIds.EcographT_RSG35:
          DeviceSubType = DeviceClientBase.DeviceSubTypeKeys.None;
          DeviceType = DeviceClientBase.DeviceTypeKeys.EcographT_RSG35;
          DeviceClient = typeof(EcographT_RSG35Client);
          DeviceFamily = DeviceClientBase.DeviceFamilyKeys.Recorder2;
          break;
        case CDIModuleIds.MemographM_RSG45:
          DeviceSubType = DeviceClientBase.DeviceSubTypeKeys.None;
          DeviceType = DeviceClientBase.DeviceTypeKeys.MemographM_RSG45;
          DeviceClient = typeof(MemographM_RSG45Client);
          DeviceFamily = DeviceClientBase.DeviceFamilyKeys.Recorder2;
          break;

        default:
          throw new ArgumentOutOfRangeException("identity");
      }
    }

    /// <summary>
    /// ctor using object to clone.
    /// </summary>
    /// <param name="orig">Object to clone.</param>
    private RecorderDeviceInfo(IDeviceInfo orig)
      : base(orig)
    {
    }

    #endregion Construction

    #region IDeviceInfo Members

    /// <summary>
    /// Clones device info.
    /// </summary>
    /// <returns>A clone device info.</returns>
    public override object Clone()
    {
      return new RecorderDeviceInfo(this);
    }

    /// <summary>
    /// Serializes the device info.
    /// </summary>
    /// <param name="sw">The SerializationWriter.</param>
    public override void Serialize(SerializationWriter sw)
    {
      try
      {
        base.Serialize(sw);
      }
      catch (SerializationException)
      {
      }
    }

    /// <summary>
    /// Deserializes the device info.
    /// </summary>
    /// <param name="sr">The SerializationReader.</param>
    public override void Deserialize(SerializationReader sr)
    {
      try
      {
        base.Deserialize(sr);
      }
      catch (SerializationException)
      {
      }
    }

    #endregion IDeviceInfo Members
  }
}
