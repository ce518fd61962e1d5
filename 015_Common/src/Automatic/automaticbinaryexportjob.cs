/*
 * Holds the settings of a recurring binary export job on top of the shared job fields: a trigger
 * distance kept as text, a time span type, file and directory names, a UNC path and a linked
 * device. The class attributes pair each query name and database key with its SQL text and the
 * parameter names it binds, and the AutomaticField attributes tie each property to a column name
 * and database type. An instance is built in one of four ways: with defaults, as a copy (which
 * Clone uses), from parallel column-name and value arrays of a database row, or from serialization
 * data. GetObjectData writes a version byte followed by the fields. The deserializing constructor
 * reads TimeSpanType only when that byte is above 0.
 */
using System;
using System.Data;
using System.Security;
using System.Security.Permissions;
using System.Runtime.Serialization;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Resources;

namespace Jalvirio.Fdm.Common.BusinessEntities.Automatic
{
  /// <summary>
  /// This class represents an automatic binary export job item stored in the FDM database.
  /// </summary>
  [Serializable]
  [AutomaticQuery(
    Name = "Insert",
    DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
    QueryKey = AutomaticQueryAttribute.QueryKeys.Insert,
    Query = @"INSERT INTO ""AutomaticBinaryExportJob"" (""name"", ""host"", ""activ"", ""trigger"", ""fileName"", ""dirName"", ""uncFilePath"",""timeSpan"", ""timeSpanType"", ""device"") VALUES (@name, @host, @activ, @trigger, @fileName, @dirName, @uncFilePath, @timeSpan, @timeSpanType, @device)  RETURNING ""id"";",
    Params = "name;host;activ;trigger;fileName;dirName;uncFilePath;timeSpan;timeSpanType;device")]
  [AutomaticQuery(
    Name = "SelectAll",
    DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
    QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
    Query = @"SELECT j.name, j.host, j.activ, j.fileName, j.dirName, j.uncFilePath, j.timeSpan, j.TimeSpanType, j.id AS ""jobid"", j.name AS ""jobname"", t.eventPeriod, t.interval, t.month, t.day, t.hour, t.min, t.sec, t.id AS ""triggerid"", d.onlineSetting, d.id AS ""deviceid"" FROM ""AutomaticBinaryExportJob"" j, ""AutomaticJobTrigxer"" t, ""Device"" d WHERE (t.id=j.trigxer AND d.id=j.device)")]
  [AutomaticQuery(
    Name = "Delete",
    DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
    QueryKey = AutomaticQueryAttribute.QueryKeys.Delete,
    Query = @"DELETE FROM ""AutomaticBinaryExportJob"" WHERE ""AutomaticBinaryExportJob"".id=:id",
    Params = "id")]
  [AutomaticQuery(
    Name = "Update",
    DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
    QueryKey = AutomaticQueryAttribute.QueryKeys.Update,
    Query = @"UPDATE ""AutomaticBinaryExportJob"" SET ""name""= @name, ""host""=@host, ""activ""=@activ, ""fileName""= @fileName, ""dirName""= @dirName, ""uncFilePath""= @uncFilePath, ""timeSpan""= @timeSpan, ""timeSpanType""=@timeSpanType, ""device""= @device WHERE ""id""=@id;", Params = "name;host;activ;fileName;dirName;uncFilePath;timeSpan;timeSpanType;device;id")]
  [AutomaticQuery(
    Name = "SelectByHostAndDevice",
    DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
    QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
    Query = @"SELECT *, j.""id"" AS ""jobid"", j.""name"" AS ""jobname"" FROM ""AutomaticBinaryExportJob"" j INNER JOIN(SELECT *, t.""id"" AS ""triggerid"" FROM ""AutomaticJobTrigger"" t)AS t ON t.id = j.trigger INNER JOIN(SELECT *, d.""id"" AS ""deviceid"" FROM ""Device"" d)AS d ON d.id = j.device WHERE j.""host""=@host AND d.""id""= @deviceId;",
    Params = "host;deviceId")]
  [AutomaticQuery(
    Name = "SelectByHost",
    DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
    QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
    Query = @"SELECT *, j.""id"" AS ""jobid"", j.""name"" AS ""jobname"" FROM ""AutomaticBinaryExportJob"" j INNER JOIN(SELECT *, t.""id"" AS ""triggerid"" FROM ""AutomaticJobTrigger"" t)AS t ON t.id = j.trigger INNER JOIN(SELECT *, d.""id"" AS ""deviceid"" FROM ""Device"" d)AS d ON d.id = j.device WHERE j.""host"" = @host;",
    Params = "host")]
  [AutomaticQuery(
    Name = "SelectByDevice",
    DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
    QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
    Query = @"SELECT *, j.id AS ""jobid"", j.""name"" AS ""jobname"" FROM ""AutomaticBinaryExportJob"" j INNER JOIN(SELECT *, t.id AS triggerid FROM ""AutomaticJobTrigger"" t)AS t ON t.id = j.trigger INNER JOIN(SELECT *, d.""id"" AS ""deviceid"" FROM ""Device"" d)AS d ON d.id = j.device WHERE d.""id""= @deviceId;",
    Params = "deviceId")]
  [AutomaticQuery(
    Name = "SelectById",
    DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
    QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
    Query = @"SELECT *, j.id AS ""jobid"", j.""name"" AS ""jobname"" FROM ""AutomaticBinaryExportJob"" j INNER JOIN(SELECT *, t.id AS triggerid FROM ""AutomaticJobTrigger"" t)AS t ON t.id = j.trigger INNER JOIN(SELECT *, d.""id"" AS ""deviceid"" FROM ""Device"" d)AS d ON d.id = j.device WHERE j.""id""= @id;",
    Params = "id")]
  [AutomaticQuery(
  Name = "SelectAll",
  DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
  QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
  Query = @"SELECT *, j.""id"" AS ""jobid"", j.""name"" AS ""jobname"" FROM ""AutomaticBinaryExportJob"" j INNER JOIN(SELECT *, t.""id"" AS ""triggerid"" FROM ""AutomaticJobTrigger"" t)AS t ON t.id = j.trigger INNER JOIN(SELECT *, d.""id"" AS ""deviceid"" FROM ""Device"" d)AS d ON d.id = j.device;")]
  [AutomaticQuery(
    Name = "Delete",
    DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
    QueryKey = AutomaticQueryAttribute.QueryKeys.Delete,
    Query = @"DELETE FROM ""AutomaticBinaryExportJob"" WHERE ""id""=@id;",
    Params = "id")]
  [AutomaticQuery(
    Name = "Update",
    DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
    QueryKey = AutomaticQueryAttribute.QueryKeys.Update,
    Query = @"UPDATE ""AutomaticBinaryExportJob"" SET ""name""= @name, ""host""=@host, ""activ""=@activ, ""fileName""= @fileName, ""dirName""= @dirName, ""uncFilePath""= @uncFilePath, ""timeSpan""= @timeSpan, ""timeSpanType""=@timeSpanType, ""device""= @device WHERE ""id""=@id;", Params = "name;host;activ;fileName;dirName;uncFilePath;timeSpan;timeSpanType;device;id")]
  [AutomaticQuery(
    Name = "SelectByHostAndDevice",
    DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
    QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
    Query = @"SELECT *, j.""id"" AS ""jobid"", j.""name"" AS ""jobname"" FROM ""AutomaticBinaryExportJob"" j INNER JOIN(SELECT *, t.""id"" AS ""triggerid"" FROM ""AutomaticJobTrigger"" t)AS t ON t.id = j.trigxer INNER JOIN(SELECT *, d.""id"" AS ""deviceid"" FROM ""Device"" d)AS d ON d.id = j.device WHERE j.""host""=@host AND d.""id""= @deviceId;",
    Params = "host;deviceId")]
  [AutomaticQuery(
    Name = "SelectByHost",
    DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
    QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
    Query = @"SELECT *, j.""id"" AS ""jobid"", j.""name"" AS ""jobname"" FROM ""AutomaticBinaryExportJob"" j INNER JOIN(SELECT *, t.""id"" AS ""triggerid"" FROM ""AutomaticJobTrigger"" t)AS t ON t.id = j.trigxer INNER JOIN(SELECT *, d.""id"" AS ""deviceid"" FROM ""Device"" d)AS d ON d.id = j.device WHERE j.""host"" = @host;",
    Params = "host")]
  [AutomaticQuery(
    Name = "SelectByDevice",
    DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
    QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
    Query = @"SELECT *, j.""id"" AS ""jobid"", j.""name"" AS ""jobname"" FROM ""AutomaticBinaryExportJob"" j INNER JOIN(SELECT *, t.""id"" AS ""triggerid"" FROM ""AutomaticJobTrigger"" t)AS t ON t.id = j.trigxer INNER JOIN(SELECT *, d.""id"" AS ""deviceid"" FROM ""Device"" d)AS d ON d.id = j.device WHERE d.""id""= @deviceId;",
    Params = "deviceId")]
  [AutomaticQuery(
    Name = "SelectById",
    DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
    QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
    Query = @"SELECT *, j.""id"" AS ""jobid"", j.""name"" AS ""jobname"" FROM ""AutomaticBinaryExportJob"" j INNER JOIN(SELECT *, t.""id"" AS ""triggerid"" FROM ""AutomaticJobTrigger"" t)AS t ON t.id = j.trigxer INNER JOIN(SELECT *, d.""id"" AS ""deviceid"" FROM ""Device"" d)AS d ON d.id = j.device WHERE j.""id""= @id;",
    Params = "id")]
  [AutomaticQuery(
  Name = "SelectAll",
  DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
  QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
  Query = @"SELECT *, j.""id"" AS ""jobid"", j.""name"" AS ""jobname"" FROM ""AutomaticBinaryExportJob"" j INNER JOIN(SELECT *, t.""id"" AS ""triggerid"" FROM ""AutomaticJobTrigger"" t)AS t ON t.id = j.trigxer INNER JOIN(SELECT *, d.""id"" AS ""deviceid"" FROM ""Device"" d)AS d ON d.id = j.device;")]
  [AutomaticQuery(
    Name = "Insert",
    DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
    QueryKey = AutomaticQueryAttribute.QueryKeys.Insert,
    Query = @"INSERT INTO ""AutomaticBinaryExportJob"" (""name"", ""host"", ""activ"", ""trigxer"", ""fileName"", ""dirName"", ""uncFilePath"", ""timeSpan"", ""timeSpanType"", ""device"") VALUES (@name, @host, @activ, @trigger, @fileName, @dirName, @uncFilePath, @timeSpan, @timeSpanType, @device)  ; SELECT SCOPE_IDENTITY();",
    Params = "name;host;activ;trigger;fileName;dirName;uncFilePath;timeSpan;timeSpanType;device")]
  [AutomaticQuery(
    Name = "Delete",
    DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
    QueryKey = AutomaticQueryAttribute.QueryKeys.Delete,
    Query = @"DELETE FROM ""AutomaticBinaryExportJob"" WHERE ""id""=@id;",
    Params = "id")]
  [AutomaticQuery(
    Name = "Update",
    DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
    QueryKey = AutomaticQueryAttribute.QueryKeys.Update,
    Query = @"UPDATE ""AutomaticBinaryExportJob"" SET name=:name, host=:host, activ=:activ, fileName= :fileName, dirName=:dirName, uncFilePath=:uncFilePath, timeSpan=:timeSpan, timeSpanType=:timeSpanType, device=:device WHERE ""AutomaticBinaryExportJob"".id=:id", Params = "name;host;activ;fileName;dirName;uncFilePath;timeSpan;timeSpanType;device;id")]
  [AutomaticQuery(
    Name = "SelectByHostAndDevice",
    DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
    QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
    Query = @"SELECT j.name, j.host, j.activ, j.fileName, j.dirName, j.uncFilePath, j.timeSpan, j.TimeSpanType, j.id AS ""jobid"", j.name AS ""jobname"", t.eventPeriod, t.interval, t.month, t.day, t.hour, t.min, t.sec, t.id AS ""triggerid"", d.onlineSetting, d.id AS ""deviceid"" FROM ""AutomaticBinaryExportJob"" j, ""AutomaticJobTrigxer"" t, ""Device"" d WHERE (j.host=:host AND d.id=:deviceId AND j.device=:deviceId AND j.trigxer=t.id)",
    Params = "host;deviceId")]
  [AutomaticQuery(
    Name = "SelectByHost",
    DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
    QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
    Query = @"SELECT j.name, j.host, j.activ, j.fileName, j.dirName, j.uncFilePath, j.timeSpan, j.TimeSpanType, j.id AS ""jobid"", j.name AS ""jobname"", t.eventPeriod, t.interval, t.month, t.day, t.hour, t.min, t.sec, t.id AS ""triggerid"", d.onlineSetting, d.id AS ""deviceid"" FROM ""AutomaticBinaryExportJob"" j, ""AutomaticJobTrigxer"" t, ""Device"" d WHERE (j.host=:host AND t.id=j.trigxer AND d.id=j.device)",
    Params = "host")]
  [AutomaticQuery(
    Name = "SelectByDevice",
    DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
    QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
    Query = @"SELECT j.name, j.host, j.activ, j.fileName, j.dirName, j.uncFilePath, j.timeSpan, j.TimeSpanType, j.id AS ""jobid"", j.name AS ""jobname"", t.eventPeriod, t.interval, t.month, t.day, t.hour, t.min, t.sec, t.id AS ""triggerid"", d.onlineSetting, d.id AS ""deviceid"" FROM ""AutomaticBinaryExportJob"" j, ""AutomaticJobTrigxer"" t, ""Device"" d WHERE (t.id=j.trigxer AND d.id=:deviceId AND j.device=:deviceId)",
    Params = "deviceId")]
  [AutomaticQuery(
    Name = "SelectById",
    DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
    QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
    Query = @"SELECT j.name, j.host, j.activ, j.fileName, j.dirName, j.uncFilePath, j.timeSpan, j.TimeSpanType, j.id AS ""jobid"", j.name AS ""jobname"", t.eventPeriod, t.interval, t.month, t.day, t.hour, t.min, t.sec, t.id AS ""triggerid"", d.onlineSetting, d.id AS ""deviceid"" FROM ""AutomaticBinaryExportJob"" j, ""AutomaticJobTrigxer"" t, ""Device"" d WHERE (t.id=j.trigxer AND d.id=j.device AND j.id=:id)",
    Params = "id")]
  [AutomaticQuery(
    Name = "Insert",
    DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
    QueryKey = AutomaticQueryAttribute.QueryKeys.Insert,
    Query = @"BEGIN INSERT INTO ""AutomaticBinaryExportJob"" (id, name, host, activ, fileName, dirName, uncFilePath, timeSpan, timeSpanType, trigxer, device) VALUES (automaticbinaryexportjob_seq.NEXTVAL, :name, :host, :activ, :fileName, :dirName, :uncFilePath, :timeSpan, :timeSpanType, :trigger, :device); SELECT automaticbinaryexportjob_seq.CURRVAL INTO :1 FROM DUAL; END;",
    Params = "name;host;activ;fileName;dirName;uncFilePath;timeSpan;timeSpanType;trigger;device;id")]
  public sealed class AutomaticBinaryExportJob : AutomaticJobBase
  {
    #region Private Constants

    // Written as "FdmVersionNumber" by GetObjectData. The deserializing constructor reads
    // TimeSpanType only when the stored number is greater than 0, so a stream written with 0
    // leaves TimeSpanType at its enum default. New fields can be gated the same way by raising
    // this value.
    private const byte FDM_VERSION_NUMBER = 1;

    #endregion

    #region Constructors

    /// <summary>
    /// C'Tor.
    /// </summary>
    public AutomaticBinaryExportJob()
      : this((IDevice)new Device())
    {
    }

    /// <summary>
    /// C'Tor. Takes a device to link it to the automatic job item.
    /// </summary>
    /// <param name="device">Device item to link to the automatic job item.</param>
    public AutomaticBinaryExportJob(IDevice device)
      : base()
    {
      // Stores whatever device is passed in. The parameterless constructor passes a new Device, so
      // the device is not null on that path.
      Device = device;
      // The trigger distance is stored as text, not as a System.TimeSpan, so this default string
      // is what reaches the database and the serializer.
      TimeSpan = "00.00:10:00";
      TimeSpanType = TimeSpanType.Custom;
      // The name and path fields start as empty strings rather than null. The row constructor does
      // not chain through here, so it only guarantees this for UNCFilePath.
      FileName = string.Empty;
      DirName = string.Empty;
      UNCFilePath = string.Empty;
    }

    /// <summary>
    /// C'Tor. Creates a clone of the specified class instance.
    /// </summary>
    /// <param name="orig">The instance to clone.</param>
    public AutomaticBinaryExportJob(AutomaticBinaryExportJob orig)
      : base((AutomaticJobBase)orig)
    {
      // Copies the Device reference instead of cloning the device, so the copy and the original
      // share one device object.
      Device = orig.Device;
      DirName = orig.DirName;
      UNCFilePath = orig.UNCFilePath;
      FileName = orig.FileName;
      TimeSpan = orig.TimeSpan;
      TimeSpanType = orig.TimeSpanType;
    }

    /// <summary>
    /// C'Tor. Create a object instance.
    /// </summary>
    /// <param name="objs">The object field and values array.</param>
    public AutomaticBinaryExportJob(params object[] objs)
      : base(objs)
    {
      // Properties whose columns are absent from the row are never assigned on this path.
      // TimeSpan, FileName and DirName then stay null, and TimeSpanType stays at its enum default.
      try
      {
        // objs[0] holds the column names and objs[1] holds the values at matching indexes. If objs
        // has fewer than two elements or other array types, the exception is caught below.
        String[] database_names = (String[])objs[0];
        Object[] database_values = (Object[])objs[1];

        // The values array must be at least as long as the names array; otherwise the index error
        // ends the loop through the catch.
        for (int i = 0; i < database_names.Length; i++)
        {
          // Lower-casing makes the match case-insensitive, so a column reported as TIMESPANTYPE
          // still hits its case. Names with no case, such as jobid or triggerid, are skipped here;
          // the base constructor and Device receive the same arrays.
          switch (database_names[i].ToLower())
          {
            case "timespan":
              // The 'as' cast gives null for any value that is not a string, such as a database
              // null marker.
              TimeSpan = database_values[i] as string;
              break;

            case "timespantype":
              // Parses the value's text form, which accepts a member name or a number. For
              // example, a stored Int16 of 1 becomes "1" and maps to the member with value 1. A
              // value whose text is empty makes Enum.Parse throw, which skips the remaining
              // columns and Device.
              TimeSpanType = (TimeSpanType)Enum.Parse(typeof(TimeSpanType), database_values[i].ToString());
              break;

            case "filename":
              FileName = database_values[i] as string;
              break;

            case "dirname":
              DirName = database_values[i] as string;
              break;

            case "uncfilepath":
              UNCFilePath = database_values[i] as string;
              // Only UNCFilePath is normalised from null to empty; the other strings can keep a
              // null taken from the row.
              UNCFilePath = UNCFilePath ?? string.Empty;
              break;

          } // End of switch...
        } //End of for...

        // Runs only after the whole loop succeeds. Device is built from the complete objs array,
        // so it reads its own columns from the same names and values. If an earlier step throws,
        // Device stays unset.
        Device = new Device(objs);
      }
      catch (Exception ex)
      {
        // The exception is logged but not rethrown, so the caller receives an object filled only
        // up to the failing step.
        logger.Fatal(ex, "AutomaticBinaryExportJob Error while initialization!");
      }
    }

    /// <summary>
    /// Constructor is called when the job item is retrieved by the formatter.
    /// </summary>
    public AutomaticBinaryExportJob(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
      // Deserialize the version number first.
      byte versionNumber = info.GetByte("FdmVersionNumber");

      // The remaining items depend on the version number of the Fdm product.
      TimeSpan = info.GetString("TimeSpan");
      // Keys match those written by GetObjectData. A missing key makes SerializationInfo throw
      // rather than return null.
      FileName = info.GetString("FileName");
      DirName = info.GetString("DirName");
      UNCFilePath = info.GetString("UNCFilePath");
      // Read back as IDevice, the type used when it was written.
      Device = (IDevice)info.GetValue("Device", typeof(IDevice));

      // Streams stamped with version 0 carry no TimeSpanType entry, and reading it would throw.
      if (versionNumber > 0)
      {
        // This info is only available for versions > 0
        TimeSpanType = (TimeSpanType)info.GetInt16("TimeSpanType");
      }
    }

    #endregion

    #region Properties

    /// <summary>
    /// The time span (trigger distance) between two executions.
    /// </summary>
    [AutomaticField(Name = "timeSpan", DbType = DbType.String)]
    public String TimeSpan { get; set; }

    /// <summary>
    /// The TimeSpanType
    /// </summary>
    [AutomaticField(Name = "timeSpanType", DbType = DbType.Int16)]
    public TimeSpanType TimeSpanType { get; set; }

    /// <summary>
    /// The filename used for all meausurement files.
    /// </summary>
    [AutomaticField(Name = "fileName", DbType = DbType.String)]
    public String FileName { get; set; }

    /// <summary>
    /// The dirname of the folder of the measurement files.
    /// </summary>
    [AutomaticField(Name = "dirName", DbType = DbType.String)]
    public String DirName { get; set; }

    /// <summary>
    /// The uncFilePath.
    /// </summary>
    [AutomaticField(Name = "uncFilePath", DbType = DbType.String)]
    public String UNCFilePath { get; set; }

    /// <summary>
    /// The device item associted with the automatic job item.
    /// </summary>
    [AutomaticField(Name = "device", IsRef = true, SaveRef = false, DbType = DbType.Object)]
    public IDevice Device { get; set; }

    /// <summary>
    /// Gets the type of the job.
    /// </summary>
    public override ExecutedJobTypes JobType
    {
      // Fixed for this class, so every instance reports the binary export job type whatever its
      // field values.
      get { return ExecutedJobTypes.BinaryExport; }
    }

    #endregion

    #region Object Methods

    /// <summary>
    /// Checks if the specified job equals the instance.
    /// </summary>
    /// <param name="other">The job to check against.</param>
    /// <returns>True if the objects are equal, if not, false.</returns>
    public override Boolean Equals(IAutomaticJob other)
    {
      // Requires the exact runtime type. Null or any other IAutomaticJob implementation returns
      // false before the cast.
      if ((null == other) || (other.GetType() != typeof(AutomaticBinaryExportJob)))
      {
        return false;
      }

      // Cannot fail, because the type check above already matched exactly.
      AutomaticBinaryExportJob act = (AutomaticBinaryExportJob)other;

      // Compares the base fields first; the fields of this class are checked only when those
      // agree.
      if (base.Equals(other))
      {
        // Each string is compared null-safely: two nulls are equal, and one null against text is
        // not. string.Equals is ordinal and case-sensitive, so "Export" and "export" differ.
        // Device is not compared here.
        if (TimeSpan != null ? TimeSpan.Equals(act.TimeSpan) : act.TimeSpan == null)
          if (DirName != null ? DirName.Equals(act.DirName) : act.DirName == null)
                if (UNCFilePath != null ? UNCFilePath.Equals(act.UNCFilePath) : act.UNCFilePath == null)
                    if (FileName != null ? FileName.Equals(act.FileName) : act.FileName == null)
                            return TimeSpanType.Equals(act.TimeSpanType);
      }

      // Reached when the base comparison fails or any of the four strings differs.
      return false;
    }

    /// <summary>
    /// Clones the automatic binary export job item.
    /// </summary>
    /// <returns>The created clone of the original instance.</returns>
    public override object Clone()
    {
      // Goes through the copy constructor, so the clone shares the original's Device reference.
      return new AutomaticBinaryExportJob(this);
    }

    #endregion

    #region ISerializable

    /// <summary>
    /// Method for serializing the AutomaticBinaryExportJob class instance.
    /// </summary>
    /// <param name="info">SerializationInfo</param>
    /// <param name="context">StreamingContext</param>
    [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      // Lets the base class add its own entries, which the base deserializing constructor reads
      // back.
      base.GetObjectData(info, context);

      // Stamps the current layout version so the reader knows TimeSpanType is present.
      info.AddValue("FdmVersionNumber", FDM_VERSION_NUMBER);
      info.AddValue("TimeSpan", TimeSpan);
      info.AddValue("FileName", FileName);
      info.AddValue("DirName", DirName);
      info.AddValue("UNCFilePath", UNCFilePath);
      // Stored as an object, so the device itself must be serializable for the formatter to write
      // it.
      info.AddValue("Device", Device);
      // Written as Int16 to match the GetInt16 read in the deserializing constructor. This matches
      // the Int16 database type declared on the property.
      info.AddValue("TimeSpanType", (Int16)TimeSpanType);
    }

    #endregion
  }
}
