/*
 * Holds one device's identity, type and subtype, ordering data and online communication setting,
 * and moves that data along three paths. One path is a name/value array constructor for rows,
 * another is .NET ISerializable, and the third is a hand-written BinaryWriter/BinaryReader format.
 * Both persisted formats start with a version byte and write every field in a fixed order. On
 * reading, fields that later versions added are first reset to defaults and then read only if the
 * stored version is high enough. The subtype family checks feed the merge decision in
 * TargetDeviceCanBeMerged.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.IO;
using System.Security.Permissions;
using Jalvirio.Shared.Logging;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using IDevice = Jalvirio.Fdm.Common.Interfaces.BusinessEntities.IDevice;
using IConfiguration = Jalvirio.Fdm.Common.Interfaces.BusinessEntities.IConfiguration;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Jalvirio.Fdm.Common.BusinessEntities;

namespace Jalvirio.Fdm.Common.BusinessEntities
{
  [Serializable]
  public class Device : IDevice, IBusinessEntity, IBinaryDataAccess, ISerializable
  {
    /// <summary>
    /// Version stamp written first by both persisted formats. A stored value of 1 or more means the
    /// order, program, EnpVersion, manufacturer and status fields follow, and 2 or more means
    /// HumanReadableDeviceName follows too. Raising it needs a matching version check in both
    /// readers.
    /// </summary>
    private const byte FdmVersionNumber = 2;

    private string m_name;
    private string _humanReadableDeviceName;
    private IList<IConfiguration> m_configurations;
    private string m_serialNumber;
    private string m_versionNumber;
    private IOnlineCommunicationSetting m_communicationSetting;
    private string m_orderIdent;
    private string m_orderCode;
    private string m_programInformation;
    private string m_enpVersion;
    /// <summary>
    /// Shared logger instance; the params constructor logs through it, and its Fatal call also
    /// returns the exception that is thrown for bad arguments.
    /// </summary>
    private readonly EventLogger m_logger = EventLogger.Instance;

    /// <summary>
    /// Gives every field a defined value, including a non-null communication setting, so a device
    /// built here never returns null from CommunicationSetting.
    /// </summary>
    public Device()
    {
      m_communicationSetting = new OnlineCommunicationSetting();
      OrderCode = string.Empty;
      OrderIdent = string.Empty;
      ProgramInformation = string.Empty;
      EnpVersion = string.Empty;
      ManufacturerIdent = 0;
      Status = DeviceStatus.Undefined;
      HumanReadableDeviceName = string.Empty;
    }

    /// <summary>
    /// Constructor of class.
    /// </summary>
    /// <param name="objs">Object array. array[0] = string[] with field name, array[1] = object[] with field values</param>
    public Device(params object[] objs) : this()
    {
      // Accepts exactly two arrays of equal length, names at index 0 and values at index 1. For
      // example, {new[]{"DeviceId","SerialNumber"}, new object[]{5m,"A1"}} is accepted. Any other
      // shape is logged as fatal and thrown.
      if (objs == null || objs.Length != 2 || !(objs[0] is string[]) || !(objs[1] is object[]) ||
          ((string[])objs[0]).Length != ((object[])objs[1]).Length)
      {
        throw m_logger.Fatal(new ArgumentException("Can't initialize Device! Invalid arguments"));
      }

      // A failure while applying a value, such as a failed cast, is logged and not rethrown. The
      // object then keeps the entries applied before the failing one plus the parameterless
      // defaults.
      try
      {
        for (int i = 0; i < ((string[])objs[0]).Length; i++)
        {
          // Names are matched after ToLower, so "DeviceId" and "DEVICEID" both hit the first case.
          // Unknown names are ignored, and a repeated name lets its later value win.
          switch (((string[])objs[0])[i].ToLower())
            {
              case "deviceid":
                {
                  // A decimal id is converted, so 42m becomes 42L. Any other value must be a boxed
                  // long, because unboxing an int or a null here throws and ends in the catch.
                  if (((object[])objs[1])[i] is decimal)
                  DatabaseId = Convert.ToInt64((decimal)((object[])objs[1])[i]);
                  else
                  DatabaseId = (long)((object[])objs[1])[i];
                  break;
                }
              case "onlinesetting":
                {
                  // A value that is not a string turns into null through the as cast and is handed
                  // to the OnlineCommunicationSetting constructor in that form.
                  CommunicationSetting = new OnlineCommunicationSetting(((object[])objs[1])[i] as string);
                  break;
                }
              case "serialnumber":
                {
                  // A value that is not a string makes this cast throw. A null value is stored but
                  // reads back as empty through the getter.
                  SerialNumber = (string)((object[])objs[1])[i];
                  break;
                }
            }
        }
      }
      catch (Exception e)
      {
        m_logger.Fatal(e, "Device Error while initialization!");
      }
    }

    #region IDevice Members

    public long DatabaseId { get; set; }

    public DataIntegrityType DataIntegrity { get; set; }

    /// <summary>
    /// The getter turns a null backing field into an empty string, so reads never yield null even
    /// after null was assigned; the writers depend on this because BinaryWriter.Write(string)
    /// rejects null.
    /// </summary>
    public string Name
    {
      get
      {
        if (m_name == null)
        {
          m_name = string.Empty;
        }
        return m_name;
      }
      set
      {
        m_name = value;
      }
    }

    public string HumanReadableDeviceName
    {
      get
      {
        if (_humanReadableDeviceName == null)
        {
          _humanReadableDeviceName = string.Empty;
        }
        return _humanReadableDeviceName;
      }
      set
      {
        _humanReadableDeviceName = value;
      }
    }

    public DeviceType DeviceType { get; set; }

    public short Subtype { get; set; }

    public string SerialNumber
    {
      get
      {
        if (m_serialNumber == null)
        {
          m_serialNumber = string.Empty;
        }
        return m_serialNumber;
      }
      set
      {
        m_serialNumber = value;
      }
    }

    public string VersionNumber
    {
      get
      {
        if (m_versionNumber == null)
        {
          m_versionNumber = string.Empty;
        }
        return m_versionNumber;
      }
      set
      {
        m_versionNumber = value;
      }
    }

    /// <summary>
    /// The list is created on first read, so callers can add to it without a null check. Assigning
    /// null only lasts until the next read, which creates a new empty list.
    /// </summary>
    public IList<IConfiguration> Configurations
    {
      get
      {
        if (m_configurations == null)
        {
          m_configurations = new List<IConfiguration>();
        }
        return m_configurations;
      }
      set
      {
        m_configurations = value;
      }
    }

    public IOnlineCommunicationSetting CommunicationSetting
    {
      get
      {
        return m_communicationSetting;
      }
      set
      {
        // Null is replaced by a new default setting, which keeps this property non-null for
        // SupportLiveView and both writers, since they dereference it.
        m_communicationSetting = value ?? new OnlineCommunicationSetting();
      }
    }

    /// <summary>
    /// Same null-to-empty rule as Name; the IsNullOrEmpty test only swaps one empty string for
    /// another in the empty case.
    /// </summary>
    public string OrderCode
    {
      get
      {
        if (string.IsNullOrEmpty(m_orderCode))
          m_orderCode = string.Empty;

        return m_orderCode;
      }
      set
      {
        m_orderCode = value;
      }
    }

    public string OrderIdent
    {
      get
      {
        if (string.IsNullOrEmpty(m_orderIdent))
          m_orderIdent = string.Empty;

        return m_orderIdent;
      }
      set
      {
        m_orderIdent = value;
      }
    }

    public string ProgramInformation
    {
      get
      {
        if (string.IsNullOrEmpty(m_programInformation))
          m_programInformation = string.Empty;

        return m_programInformation;
      }
      set
      {
        m_programInformation = value;
      }
    }

    public string EnpVersion
    {
      get
      {
        if (string.IsNullOrEmpty(m_enpVersion))
          m_enpVersion = string.Empty;

        return m_enpVersion;
      }
      set
      {
        m_enpVersion = value;
      }
    }

    public int ManufacturerIdent { get; set; }

    public DeviceStatus Status { get; set; }

    /// <summary>
    /// Casts the numeric Subtype to SubDeviceType. A number with no named member passes through
    /// unchanged and matches none of the family checks below.
    /// </summary>
    public SubDeviceType SubtypeInfo
    {
      get { return (SubDeviceType)Subtype; }
    }

    public bool IsLiquiline
    {
      get
      {
        if (SubtypeInfo == SubDeviceType.Liquiline150 ||
            SubtypeInfo == SubDeviceType.Liquiline160 ||
            SubtypeInfo == SubDeviceType.Liquiline170 ||
            SubtypeInfo == SubDeviceType.Liquiline180
          )
          return true;

        return false;
      }
    }

    public bool IsLiquistation
    {
      get
      {
        if (SubtypeInfo == SubDeviceType.Liquistation50 ||
            SubtypeInfo == SubDeviceType.Liquistation51 ||
            SubtypeInfo == SubDeviceType.Liquistation52 ||
            SubtypeInfo == SubDeviceType.Liquistation53 ||
            SubtypeInfo == SubDeviceType.Liquistation54 ||
            SubtypeInfo == SubDeviceType.Liquistation55 ||
            SubtypeInfo == SubDeviceType.Liquistation56
          )
          return true;

        return false;
      }
    }

    public bool IsLiquiport
    {
      get
      {
        if (SubtypeInfo == SubDeviceType.Liquiport20)
          return true;

        return false;
      }
    }

    /// <summary>
    /// The DeviceType must match, and then an equal Subtype is enough. For two FlowFusionAnalyzer
    /// devices with different subtypes, both being Liquiline also merges, and Liquistation and
    /// Liquiport count as one family. For example, Liquistation52 with Liquiport20 merges, while
    /// Liquiline150 with Liquistation50 does not.
    /// </summary>
    public bool TargetDeviceCanBeMerged(IDevice targetDevice)
    {
      if (targetDevice.DeviceType != DeviceType)
        return false;

      if (targetDevice.Subtype == Subtype)
        return true;

      if (DeviceType.FlowFusionAnalyzer == targetDevice.DeviceType && DeviceType.FlowFusionAnalyzer == DeviceType)
      {
        if (targetDevice.IsLiquiline && IsLiquiline)
          return true;

        if (targetDevice.IsLiquistation || targetDevice.IsLiquiport)
        {
          if (IsLiquistation || IsLiquiport)
            return true;
        }
      }

      return false;
    }

    /// <summary>
    /// The communication type is checked first: Undefined, Simulation and OpcServer rule out live
    /// view for every device type. Past that, only the five device types listed below return true.
    /// </summary>
    public bool SupportLiveView()
    {
      switch (CommunicationSetting.CommunicationType)
      {
        case OnlineCommunicationType.Undefined:
        case OnlineCommunicationType.Simulation:
        case OnlineCommunicationType.OpcServer: return false;
      }

      switch (DeviceType)
      {
        case DeviceType.SensorProbe:
        case DeviceType.FlowFusionAnalyzer:
        case DeviceType.ColorimetricProbe:
        case DeviceType.DoseMaster:
        case DeviceType.MasterFlex: return true;
      }

      return false;
    }

    #endregion

    #region ISerializable Members

    /// <summary>
    /// Does not chain to the parameterless constructor, so it sets every default itself before
    /// reading. Key names must match GetObjectData exactly, including "SubType" for Subtype.
    /// DatabaseId and Configurations are neither written nor read, so a deserialized device has id
    /// 0 and an empty configuration list.
    /// </summary>
    public Device(SerializationInfo info, StreamingContext context)
    {
      var version = info.GetByte("FdmVersionNumber");
      DataIntegrity = (DataIntegrityType)info.GetValue("DataIntegrity", typeof(DataIntegrityType));
      Name = info.GetString("Name");
      DeviceType = (DeviceType)info.GetValue("DeviceType", typeof(DeviceType));
      Subtype = info.GetInt16("SubType");
      SerialNumber = info.GetString("SerialNumber");
      VersionNumber = info.GetString("VersionNumber");
      // The setting travels as its Settings string and is rebuilt through the string constructor.
      m_communicationSetting = new OnlineCommunicationSetting(info.GetString("CommunicationSetting"));
      OrderCode = string.Empty;
      OrderIdent = string.Empty;
      ProgramInformation = string.Empty;
      EnpVersion = string.Empty;
      ManufacturerIdent = 0;
      Status = DeviceStatus.Undefined;

      //Get the extra fields after the last determined fdm version number.
      if (version >= 1)
      {
        OrderCode = info.GetString("OrderCode");
        OrderIdent = info.GetString("OrderIdent");
        ProgramInformation = info.GetString("ProgramInformation");
        EnpVersion = info.GetString("EnpVersion");
        ManufacturerIdent = info.GetInt32("ManufacturerIdent");
        Status = (DeviceStatus)info.GetValue("Status", typeof(DeviceStatus));
      }
      HumanReadableDeviceName = string.Empty;
      if (version >= 2)
      {
        HumanReadableDeviceName = info.GetString("HumanReadableDeviceName");
      }
    }

    /// <summary>
    /// Always writes the current version and every field, so the version checks in the reading
    /// constructor only come into play for data stamped with a lower number.
    /// </summary>
    [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      if (info == null)
      {
        throw new ArgumentNullException("info");
      }

      //Save the version of the device.
      info.AddValue("FdmVersionNumber", FdmVersionNumber);

      info.AddValue("DataIntegrity", DataIntegrity);
      info.AddValue("Name", Name);
      info.AddValue("DeviceType", DeviceType);
      info.AddValue("SubType", Subtype);
      info.AddValue("SerialNumber", SerialNumber);
      info.AddValue("VersionNumber", VersionNumber);
      info.AddValue("CommunicationSetting", m_communicationSetting.Settings);

      info.AddValue("OrderCode", OrderCode);
      info.AddValue("OrderIdent", OrderIdent);
      info.AddValue("ProgramInformation", ProgramInformation);
      info.AddValue("EnpVersion", EnpVersion);
      info.AddValue("ManufacturerIdent", ManufacturerIdent);
      info.AddValue("Status", Status);
      info.AddValue("HumanReadableDeviceName", HumanReadableDeviceName);
    }

    #endregion

    #region Implementation of IBinaryDataAccess

    /// <summary>
    /// The write order is the format itself and must mirror ReadBinaryData exactly, because the
    /// stream carries no field names to resync on. DataIntegrity and DeviceType are written as one
    /// byte each and Status as an int. A null writer writes nothing.
    /// </summary>
    public void WriteBinaryData(BinaryWriter writer)
    {
      if (writer == null)
        return;

      //Save the version of the device.
      writer.Write(FdmVersionNumber);

      writer.Write((byte)DataIntegrity);
      writer.Write(Name);
      writer.Write((byte)DeviceType);
      writer.Write(Subtype);
      writer.Write(SerialNumber);
      writer.Write(VersionNumber);
      writer.Write(m_communicationSetting.Settings);
      writer.Write(OrderCode);
      writer.Write(OrderIdent);
      writer.Write(ProgramInformation);
      writer.Write(EnpVersion);
      writer.Write(ManufacturerIdent);
      writer.Write((int)Status);
      writer.Write(HumanReadableDeviceName);
    }

    /// <summary>
    /// Reads in write order. The later-version fields are reset before the version checks, so an
    /// instance reused for a version-0 stream does not keep values from an earlier read. A stream
    /// that ends early throws from the reader.
    /// </summary>
    public void ReadBinaryData(BinaryReader reader)
    {
      if (reader == null)
        return;

      var version = reader.ReadByte();

      DataIntegrity = (DataIntegrityType)reader.ReadByte();
      Name = reader.ReadString();
      DeviceType = (DeviceType)reader.ReadByte();
      Subtype = reader.ReadInt16();
      SerialNumber = reader.ReadString();
      VersionNumber = reader.ReadString();
      m_communicationSetting = new OnlineCommunicationSetting(reader.ReadString());
      OrderCode = string.Empty;
      OrderIdent = string.Empty;
      ProgramInformation = string.Empty;
      EnpVersion = string.Empty;
      ManufacturerIdent = 0;
      Status = DeviceStatus.Undefined;

      //Get the extra fields after the last determined fdm version number.
      if (version >= 1)
      {
        OrderCode = reader.ReadString();
        OrderIdent = reader.ReadString();
        ProgramInformation = reader.ReadString();
        EnpVersion = reader.ReadString();
        ManufacturerIdent = reader.ReadInt32();
        Status = (DeviceStatus)reader.ReadInt32();
      }

      HumanReadableDeviceName = string.Empty;
      if (version >= 2)
      {
        HumanReadableDeviceName = reader.ReadString();
      }
    }

    #endregion
  }
}
