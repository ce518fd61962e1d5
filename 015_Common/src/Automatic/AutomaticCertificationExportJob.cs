/*
 * Defines a saved, scheduled job that exports certificates for one device. On top of the trigger
 * and common job data of AutomaticJobBase, it holds the export format, the file name and paths,
 * the file handling and the folder and timestamp flags. The class attributes hold SQL text for
 * SqlServer, Oracle and PostgreSql. The AutomaticField attributes give the column and parameter
 * name that each property maps to. An instance is built with defaults, as a copy, from a database
 * row passed as parallel name and value arrays, or from a serialization stream written by
 * GetObjectData.
 */
using System;
using System.Data;
using System.Runtime.Serialization;
using System.Security.Permissions;

using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.BusinessEntities.Automatic
{
	// Each AutomaticQuery pairs a Name and QueryKey with the SQL for one DatabaseKey, and Params
	// lists the parameter names that statement binds, separated by semicolons. The joined selects
	// alias the job, trigger and device ids as jobid, triggerid and deviceid, so the three id
	// columns stay apart in one result row. Inserts return the new key: PostgreSql through
	// RETURNING id, SqlServer through SCOPE_IDENTITY(), and Oracle by selecting
	// automaticcertexportjob_seq.CURRVAL into :1, which is why only the Oracle Insert lists id at
	// the end of its Params. Table and column names differ per database (trigxer or trigger,
	// AutomaticCertExportJob in Oracle), so a schema change must be repeated in every variant.
	[Serializable]
	[AutomaticQuery(Name = "SelectAll", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
		QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
		Query =
			"SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" FROM \"AutomaticCertificationExportJob\" j INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigxer INNER JOIN(SELECT *, d.\"id\" AS \"deviceid\" FROM \"Device\" d)AS d ON d.id = j.device;"
		)]
	[AutomaticQuery(Name = "Delete", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
		QueryKey = AutomaticQueryAttribute.QueryKeys.Delete,
		Query = "DELETE FROM \"AutomaticCertificationExportJob\" WHERE \"id\"=@id;", Params = "id")]
	[AutomaticQuery(Name = "Update", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
		QueryKey = AutomaticQueryAttribute.QueryKeys.Update,
		Query =
			"UPDATE \"AutomaticCertExportJob\" SET name=:name, host=:host, activ=:activ, device=:device, isCreateFolder=:isCreateFolder, isAddTimestamp=:isAddTimestamp, format=:format, fileName=:fileName, filePath=:filePath, uncFilePath=:uncFilePath, fileHandling=:fileHandling WHERE \"AutomaticCertExportJob\".id=:id",
		Params = "name;host;activ;device;format;fileName;filePath;uncFilePath;fileHandling;isCreateFolder;isAddTimestamp;id"
		)]
	[AutomaticQuery(Name = "SelectByHostAndDevice", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
		QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
		Query =
			"SELECT j.name, j.host, j.activ, j.isAddTimestamp, j.isCreateFolder, j.format, j.fileName, j.filePath, j.uncFilePath, j.fileHandling, j.id AS \"jobid\", j.name AS \"jobname\", t.eventPeriod, t.interval, t.month, t.day, t.hour, t.min, t.sec, t.id AS \"triggerid\", d.onlineSetting, d.id AS \"deviceid\" FROM \"AutomaticCertExportJob\" j, \"AutomaticJobTrigxer\" t, \"Device\" d WHERE (j.host=:host AND d.id=:deviceId AND j.device=:deviceId AND j.trigxer=t.id)",
		Params = "host;deviceId")]
	[AutomaticQuery(Name = "SelectByHost", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
		QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
		Query =
			"SELECT j.name, j.host, j.activ, j.isAddTimestamp, j.isCreateFolder, j.format, j.fileName, j.filePath, j.uncFilePath, j.fileHandling, j.id AS \"jobid\", j.name AS \"jobname\", t.eventPeriod, t.interval, t.month, t.day, t.hour, t.min, t.sec, t.id AS \"triggerid\", d.onlineSetting, d.id AS \"deviceid\" FROM \"AutomaticCertExportJob\" j, \"AutomaticJobTrigxer\" t, \"Device\" d WHERE (j.host=:host AND t.id=j.trigxer AND d.id=j.device)",
		Params = "host")]
	[AutomaticQuery(Name = "SelectByDevice", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
		QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
		Query =
			"SELECT j.name, j.host, j.activ, j.isAddTimestamp, j.isCreateFolder, j.format, j.fileName, j.filePath, j.uncFilePath, j.fileHandling, j.id AS \"jobid\", j.name AS \"jobname\", t.eventPeriod, t.interval, t.month, t.day, t.hour, t.min, t.sec, t.id AS \"triggerid\", d.onlineSetting, d.id AS \"deviceid\" FROM \"AutomaticCertExportJob\" j, \"AutomaticJobTrigxer\" t, \"Device\" d WHERE (t.id=j.trigxer AND d.id=:deviceId AND j.device=:deviceId)",
		Params = "deviceId")]
	[AutomaticQuery(Name = "SelectById", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
		QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
		Query =
			"SELECT j.name, j.host, j.activ, j.isAddTimestamp, j.isCreateFolder, j.format, j.fileName, j.filePath, j.uncFilePath, j.fileHandling, j.id AS \"jobid\", j.name AS \"jobname\", t.eventPeriod, t.interval, t.month, t.day, t.hour, t.min, t.sec, t.id AS \"triggerid\", d.onlineSetting, d.id AS \"deviceid\" FROM \"AutomaticCertExportJob\" j, \"AutomaticJobTrigxer\" t, \"Device\" d WHERE (t.id=j.trigxer AND d.id=j.device AND j.id=:id)",
		Params = "id")]
	[AutomaticQuery(Name = "SelectAll", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
		QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
		Query =
			"SELECT j.name, j.host, j.activ, j.isAddTimestamp, j.isCreateFolder, j.format, j.fileName, j.filePath, j.uncFilePath, j.fileHandling, j.id AS \"jobid\", j.name AS \"jobname\", t.eventPeriod, t.interval, t.month, t.day, t.hour, t.min, t.sec, t.id AS \"triggerid\", d.onlineSetting, d.id AS \"deviceid\" FROM \"AutomaticCertExportJob\" j, \"AutomaticJobTrigxer\" t, \"Device\" d WHERE (t.id=j.trigxer AND d.id=j.device)"
		)]
	[AutomaticQuery(Name = "Insert", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
		QueryKey = AutomaticQueryAttribute.QueryKeys.Insert,
		Query =
			"BEGIN INSERT INTO \"AutomaticCertExportJob\" (id, name, host, activ, trigxer, device, format, fileName, filePath, uncFilePath, fileHandling, isCreateFolder, isAddTimestamp) VALUES (automaticcertexportjob_seq.NEXTVAL, :name, :host, :activ, :trigger, :device, :format, :fileName, :filePath, :uncFilePath, :fileHandling, :isCreateFolder, :isAddTimestamp); SELECT automaticcertexportjob_seq.CURRVAL INTO :1 FROM DUAL; END;",
		Params =
			"name;host;activ;trigger;device;format;fileName;filePath;uncFilePath;fileHandling;isCreateFolder;isAddTimestamp;id")]
	[AutomaticQuery(Name = "Delete", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
		QueryKey = AutomaticQueryAttribute.QueryKeys.Delete,
		Query = "DELETE FROM \"AutomaticCertExportJob\" WHERE \"AutomaticCertExportJob\".id=:id", Params = "id")]
	[AutomaticQuery(Name = "Insert", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
		QueryKey = AutomaticQueryAttribute.QueryKeys.Insert,
		Query =
			"INSERT INTO \"AutomaticCertificationExportJob\" (\"name\", \"host\", \"activ\", \"trigger\", \"device\", \"format\", \"fileName\", \"filePath\", \"uncFilePath\", \"fileHandling\", \"isCreateFolder\", \"isAddTimestamp\") VALUES (@name, @host, @activ, @trigger, @device, @format, @fileName, @filePath, @uncFilePath, @fileHandling, @isCreateFolder, @isAddTimestamp)  RETURNING \"id\";",
		Params =
			"name;host;activ;trigger;device;format;fileName;filePath;uncFilePath;fileHandling;isCreateFolder;isAddTimestamp"
		)]
	[AutomaticQuery(Name = "Update", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
		QueryKey = AutomaticQueryAttribute.QueryKeys.Update,
		Query =
			"UPDATE \"AutomaticCertificationExportJob\" SET \"name\"= @name, \"host\"=@host, \"isCreateFolder\"=@isCreateFolder, \"isAddTimestamp\"=@isAddTimestamp, \"format\"=@format, \"fileName\"=@fileName, \"filePath\"=@filePath, \"uncFilePath\"=@uncFilePath, \"fileHandling\"=@fileHandling, \"activ\"=@activ WHERE \"id\"=@id;",
		Params = "name;host;activ;format;fileName;filePath;uncFilePath;fileHandling;isCreateFolder;isAddTimestamp;id"
		)]
	[AutomaticQuery(Name = "SelectByHostAndDevice", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
		QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
		Query =
			"SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" FROM \"AutomaticCertificationExportJob\" j INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigger INNER JOIN(SELECT *, d.\"id\" AS \"deviceid\" FROM \"Device\" d)AS d ON d.id = j.device WHERE j.\"host\"=@host AND d.\"id\"= @deviceId;",
		Params = "host;deviceId")]
	[AutomaticQuery(Name = "SelectByHost", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
		QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
		Query =
			"SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" FROM \"AutomaticCertificationExportJob\" j INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigger INNER JOIN(SELECT *, d.\"id\" AS \"deviceid\" FROM \"Device\" d)AS d ON d.id = j.device WHERE j.\"host\"=@host;",
		Params = "host")]
	[AutomaticQuery(Name = "SelectByDevice", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
		QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
		Query =
			"SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" FROM \"AutomaticCertificationExportJob\" j INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigger INNER JOIN(SELECT *, d.\"id\" AS \"deviceid\" FROM \"Device\" d)AS d ON d.id = j.device WHERE j.\"device\"= @deviceId;",
		Params = "deviceId")]
	[AutomaticQuery(Name = "SelectById", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
		QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
		Query =
			"SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" FROM \"AutomaticCertificationExportJob\" j INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigger INNER JOIN(SELECT *, d.\"id\" AS \"deviceid\" FROM \"Device\" d)AS d ON d.id = j.device WHERE j.\"id\"= @id;",
		Params = "id")]
	[AutomaticQuery(Name = "SelectAll", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
		QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
		Query =
			"SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" FROM \"AutomaticCertificationExportJob\" j INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigger INNER JOIN(SELECT *, d.\"id\" AS \"deviceid\" FROM \"Device\" d)AS d ON d.id = j.device;")]
	[AutomaticQuery(Name = "SelectByHost", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
		QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
		Query =
			"SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" FROM \"AutomaticCertificationExportJob\" j INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigxer INNER JOIN(SELECT *, d.\"id\" AS \"deviceid\" FROM \"Device\" d)AS d ON d.id = j.device WHERE j.\"host\"=@host;",
		Params = "host")]
	[AutomaticQuery(Name = "Insert", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
		QueryKey = AutomaticQueryAttribute.QueryKeys.Insert,
		Query =
			"INSERT INTO \"AutomaticCertificationExportJob\" (\"name\", \"host\", \"activ\", \"trigxer\", \"device\", \"format\", \"fileName\", \"filePath\", \"uncFilePath\", \"fileHandling\", \"isCreateFolder\", \"isAddTimestamp\") VALUES (@name, @host, @activ, @trigger, @device, @format, @fileName, @filePath, @uncFilePath, @fileHandling, @isCreateFolder, @isAddTimestamp)  ; SELECT SCOPE_IDENTITY();",
		Params =
			"name;host;activ;trigger;device;format;fileName;filePath;uncFilePath;fileHandling;isCreateFolder;isAddTimestamp")]
	[AutomaticQuery(Name = "Update", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
		QueryKey = AutomaticQueryAttribute.QueryKeys.Update,
		Query =
			"UPDATE \"AutomaticCertificationExportJob\" SET \"name\"= @name, \"host\"=@host, \"isCreateFolder\"=@isCreateFolder, \"isAddTimestamp\"=@isAddTimestamp, \"format\"=@format, \"fileName\"=@fileName, \"filePath\"=@filePath, \"uncFilePath\"=@uncFilePath, \"fileHandling\"=@fileHandling, \"activ\"=@activ WHERE \"id\"=@id;",
		Params = "name;host;activ;format;fileName;filePath;uncFilePath;fileHandling;isCreateFolder;isAddTimestamp;id"
		)]
	[AutomaticQuery(Name = "SelectByHostAndDevice", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
		QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
		Query =
			"SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" FROM \"AutomaticCertificationExportJob\" j INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigxer INNER JOIN(SELECT *, d.\"id\" AS \"deviceid\" FROM \"Device\" d)AS d ON d.id = j.device WHERE j.\"host\"=@host AND d.\"id\"= @deviceId;",
		Params = "host;deviceId")]
	[AutomaticQuery(Name = "Delete", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
		QueryKey = AutomaticQueryAttribute.QueryKeys.Delete,
		Query = "DELETE FROM \"AutomaticCertificationExportJob\" WHERE \"id\"=@id;", Params = "id")]
	[AutomaticQuery(Name = "SelectByDevice", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
		QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
		Query =
			"SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" FROM \"AutomaticCertificationExportJob\" j INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigxer INNER JOIN(SELECT *, d.\"id\" AS \"deviceid\" FROM \"Device\" d)AS d ON d.id = j.device WHERE j.\"device\"= @deviceId;",
		Params = "deviceId")]
	[AutomaticQuery(Name = "SelectById", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
		QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
		Query =
			"SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" FROM \"AutomaticCertificationExportJob\" j INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigxer INNER JOIN(SELECT *, d.\"id\" AS \"deviceid\" FROM \"Device\" d)AS d ON d.id = j.device WHERE j.\"id\"= @id;",
		Params = "id")]
	public sealed class AutomaticCertificationExportJob : AutomaticJobBase
	{
		// Written under the key FdmVersionNumber by GetObjectData; the deserializing constructor
		// in this class does not read it back.
		private const byte FDM_VERSION_NUMBER = 0x00;

		#region Constructors

		/// <summary>
		///     Standard Konstruktor <see cref="AutomaticCertificationExportJob" />
		/// </summary>
		public AutomaticCertificationExportJob() : this(new Device())
		{
		}

		/// <summary>
		///     Standard Konstruktor <see cref="AutomaticCertificationExportJob" />
		/// </summary>
		public AutomaticCertificationExportJob(IDevice device)
		{
			// The argument is stored as given, so a null device stays null; the parameterless
			// constructor passes a new Device instead.
			Device = device;

			// Defaults for a new job: PDF output that overwrites existing files, a folder created,
			// no timestamp, and empty rather than null name and path strings.
			Format = ExportFormat.Pdf;
			FileHandling = ExportFileHandling.Override;
			IsCreateFolder = true;
			IsAddTimestamp = false;
			FileName = string.Empty;
			FilePath = string.Empty;
			UncFilePath = string.Empty;
			// Trigger is supplied by the base class and must already be non-null here; a new job
			// starts on a weekly schedule.
			Trigger.EventPeriod = AutomaticTriggerTimeEvents.Weekly;
		}

		/// <summary>
		///     Copy Konstruktor <see cref="AutomaticCertificationExportJob" />
		/// </summary>
		/// <param name="orig">Originalinstanz von <see cref="AutomaticCertificationExportJob" /></param>
		public AutomaticCertificationExportJob(AutomaticCertificationExportJob orig) : base(orig)
		{
			// base(orig) copies the common job data first. The Device reference is shared with the
			// original and not duplicated, so a copy and its source point to the same device
			// object.
			Device = orig.Device;
			Format = orig.Format;
			FileName = orig.FileName;
			FilePath = orig.FilePath;
			UncFilePath = orig.UncFilePath;
			FileHandling = orig.FileHandling;
			IsCreateFolder = orig.IsCreateFolder;
			IsAddTimestamp = orig.IsAddTimestamp;
		}

		// Builds a job from one database row: objs[0] is a string[] of column names and objs[1] an
		// object[] of values at the same indexes, and the same array is passed on to the base and
		// to Device. No defaults are set here, so a column missing from the row leaves its
		// property at the type default: null strings, enum value 0, false.
		public AutomaticCertificationExportJob(params object[] objs) : base(objs)
		{
			try
			{
				// Column names are matched after ToLower, so "FileName" and "filename" both hit
				// the same case; names not listed below are ignored by this loop.
				for (int i = 0; i < ((string[]) objs[0]).Length; i++)
				{
					switch (((string[]) objs[0])[i].ToLower())
					{
						case "format":
							// Enum.Parse accepts a member name or a numeric string, so a stored
							// Int16 of 2 becomes the member with value 2. A null value throws on
							// ToString, and a DBNull gives an empty string that Enum.Parse
							// rejects; both land in the catch.
							Format = (ExportFormat) Enum.Parse(typeof(ExportFormat), ((object[]) objs[1])[i].ToString());
							break;
						case "filename":
							// 'as string' yields null for DBNull or any non-string value instead
							// of throwing.
							FileName = ((object[]) objs[1])[i] as string;
							break;
						case "filepath":
							FilePath = ((object[]) objs[1])[i] as string;
							break;
						case "uncfilepath":
							// A null or DBNull path ends up as an empty string after the next
							// line; FileName and FilePath get no such replacement.
							UncFilePath = ((object[]) objs[1])[i] as string;
							UncFilePath = UncFilePath ?? string.Empty;
							break;
						case "filehandling":
							FileHandling = (ExportFileHandling) Enum.Parse(typeof(ExportFileHandling), ((object[]) objs[1])[i].ToString());
							break;
						case "iscreatefolder":
							// Flags arrive either as bool or as a boxed short, where 1 gives true
							// and 0 gives false; any other boxed type, such as int, throws
							// InvalidCastException on unboxing and goes to the catch.
							IsCreateFolder = ((object[]) objs[1])[i] is bool ? (bool) ((object[]) objs[1])[i] : (short) ((object[]) objs[1])[i] > 0;
							break;
						case "isaddtimestamp":
							IsAddTimestamp = ((object[]) objs[1])[i] is bool ? (bool) ((object[]) objs[1])[i] : (short) ((object[]) objs[1])[i] > 0;
							break;
					}
				}

				// Runs only after the loop succeeds, and builds a new Device from the same row
				// arrays, so each row-built job has its own device object. If the loop throws,
				// this line is skipped and Device stays null.
				Device = new Device(objs);
			}
			catch (Exception ex)
			{
				// Any exception is logged and swallowed. The constructor still returns an object
				// that holds only the properties assigned before the failure.
				logger.Fatal(ex, "AutomaticCertificationExportJob Error while initialization!");
			}
		}

		// Reads the keys GetObjectData writes, including ExportFormat for the Format property. The
		// names must stay identical in both methods, because GetValue and GetString throw
		// SerializationException for a missing entry.
		public AutomaticCertificationExportJob(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			Device = (IDevice) info.GetValue("Device", typeof(IDevice));
			Format = (ExportFormat) info.GetValue("ExportFormat", typeof(ExportFormat));
			FileName = info.GetString("FileName");
			FilePath = info.GetString("FilePath");
			UncFilePath = info.GetString("UncFilePath");
			FileHandling = (ExportFileHandling) info.GetValue("FileHandling", typeof(ExportFileHandling));
			IsCreateFolder = info.GetBoolean("IsCreateFolder");
			IsAddTimestamp = info.GetBoolean("IsAddTimestamp");
		}

		#endregion

		#region IAutomaticCertificationJob Members

		// The SqlServer and PostgreSql Update statements leave the device column unchanged; only
		// the Oracle Update sets device.
		[AutomaticField(Name = "device", IsRef = true, SaveRef = false, DbType = DbType.Object)]
		public IDevice Device { get; set; }

		// Stored as Int16; the row constructor turns the stored number back into the enum with
		// Enum.Parse.
		[AutomaticField(Name = "format", DbType = DbType.Int16)]
		public ExportFormat Format { get; set; }

		[AutomaticField(Name = "fileName", DbType = DbType.String)]
		public string FileName { get; set; }

		[AutomaticField(Name = "filePath", DbType = DbType.String)]
		public string FilePath { get; set; }

		// The row constructor replaces a null or DBNull value with an empty string, unlike
		// FileName and FilePath.
		[AutomaticField(Name = "uncFilePath", DbType = DbType.String)]
		public string UncFilePath { get; set; }

		// Stored as Int16 like Format, and read back through Enum.Parse in the row constructor.
		[AutomaticField(Name = "fileHandling", DbType = DbType.Int16)]
		public ExportFileHandling FileHandling { get; set; }

		// Declared Boolean, but the row constructor also accepts a short, where any value above
		// zero means true.
		[AutomaticField(Name = "isCreateFolder", DbType = DbType.Boolean)]
		public bool IsCreateFolder { get; set; }

		[AutomaticField(Name = "isAddTimestamp", DbType = DbType.Boolean)]
		public bool IsAddTimestamp { get; set; }

		// Returns CertificationExport whatever the job's state.
		public override ExecutedJobTypes JobType
		{
			get { return ExecutedJobTypes.CertificationExport; }
		}

		// The exact runtime type must match, then base data, the enums, both flags and the three
		// strings are compared. Strings use string.Equals, which is ordinal and case-sensitive,
		// and null is handled so two nulls match but null and "" do not. Device is not compared,
		// so two jobs for different devices with the same settings are equal whenever base.Equals
		// is true.
		public override bool Equals(IAutomaticJob other)
		{
			if (other == null || other.GetType() != typeof(AutomaticCertificationExportJob))
			{
				return false;
			}

			var tmp = (AutomaticCertificationExportJob) other;

			return base.Equals(other) && FileHandling == tmp.FileHandling && IsAddTimestamp == tmp.IsAddTimestamp &&
				   IsCreateFolder == tmp.IsCreateFolder && Format == tmp.Format && (FileName != null ? FileName.Equals(tmp.FileName) : tmp.FileName == null) &&
				   (FilePath != null ? FilePath.Equals(tmp.FilePath) : tmp.FilePath == null) &&
				   (UncFilePath != null ? UncFilePath.Equals(tmp.UncFilePath) : tmp.UncFilePath == null);
		}

		#endregion

		#region IAutomaticEntity Members

		// Goes through the copy constructor, so the clone shares the Device object with this
		// instance while the value fields and strings are copied.
		public override object Clone()
		{
			return new AutomaticCertificationExportJob(this);
		}

		#endregion

		// Callers must hold the serialization formatter permission.
		[SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Base data is written first, then this class's entries under the key names the
			// serialization constructor reads.
			base.GetObjectData(info, context);
			info.AddValue("FdmVersionNumber", FDM_VERSION_NUMBER);
			info.AddValue("Device", Device);
			// The key is ExportFormat, not Format; the serialization constructor reads the same
			// key.
			info.AddValue("ExportFormat", Format);
			info.AddValue("FileName", FileName);
			info.AddValue("FilePath", FilePath);
			info.AddValue("UncFilePath", UncFilePath);
			info.AddValue("FileHandling", FileHandling);
			info.AddValue("IsCreateFolder", IsCreateFolder);
			info.AddValue("IsAddTimestamp", IsAddTimestamp);
		}
	}
}
