/*
 * Defines the shared state of an automatic job (id, name, host, active flag and trigger) and the
 * ways to create it: with defaults, as a copy, from parallel name/value arrays, or from serialized
 * data. Subclasses supply the job type and Clone. The name/value constructor reads the job fields
 * itself and then hands the same arrays to the trigger's constructor. GetObjectData writes the
 * keys that the serialization constructor reads back.
 */
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;

using System;
using System.Data;
using System.Runtime.Serialization;
using System.Security.Permissions;

using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Common.BusinessEntities.Automatic
{
	[Serializable]
	public abstract class AutomaticJobBase : IAutomaticJob, IAutomaticEntity, IEquatable<IAutomaticJob>, ICloneable, ISerializable
	{
		private const byte FDM_VERSION_NUMBER = 0x00;

		protected readonly EventLogger logger = EventLogger.Instance;

		#region Constructors

		/// <summary>
		///     Standard Konstruktor <see cref="AutomaticJobBase" />
		/// </summary>
		protected AutomaticJobBase()
		{
			// -1 marks a job without a database id; the random GUID gives each new job a distinct
			// name.
			Id = -1;
			Host = System.Environment.MachineName;
			Trigger = new AutomaticJobTrigger();
			Name = Guid.NewGuid().ToString();
			Activ = false;
		}

		/// <summary>
		///     Kopierkonstruktor <see cref="AutomaticJobBase" />
		/// </summary>
		/// <param name="orig">Originalinstanz von <see cref="AutomaticJobBase" /></param>
		protected AutomaticJobBase(AutomaticJobBase orig)
		{
			Id = orig.Id;
			Activ = orig.Activ;
			Host = orig.Host;
			Name = orig.Name;
			Trigger = orig.Trigger != null ? (orig.Trigger as ICloneable).Clone() as IAutomaticJobTrigger : null;
		}

		/// <summary>
		/// objs[0] is a string[] of field names and objs[1] an object[] of values at the same
		/// positions; the shape is checked before any value is read.
		/// </summary>
		protected AutomaticJobBase(params object[] objs) : this()
		{
			if (objs == null || objs.Length != 2 || !(objs[0] is string[]) || !(objs[1] is object[]) ||
				((string[]) objs[0]).Length != ((object[]) objs[1]).Length)
			{
				throw logger.Fatal(new ArgumentException("Can't initialize AutomaticJobBase! Invalid arguments"));
			}

			try
			{
				for (int i = 0; i < ((string[]) objs[0]).Length; i++)
				{
					// Names match without regard to case, and unknown names are skipped.
					switch (((string[]) objs[0])[i].ToLower())
					{
						case "jobid":
							if (((object[]) objs[1])[i] is decimal)
							{
								// A decimal id is converted with Convert.ToInt64, which rounds, so
								// 7.6m becomes 8.
								Id = Convert.ToInt64((decimal) ((object[]) objs[1])[i]);
							}
							else
							{
								Id = (long) ((object[]) objs[1])[i];
							}
							break;
						case "jobname":
							Name = ((object[]) objs[1])[i] as string;
							break;
						case "host":
							Host = ((object[]) objs[1])[i] as string;
							break;
						case "activ":
							// A value that is not a bool is cast to short, so 1 gives true and 0
							// gives false.
							Activ = ((object[]) objs[1])[i] is bool ? (bool) ((object[]) objs[1])[i] : (short) ((object[]) objs[1])[i] > 0;
							break;
					}
				}

				Trigger = new AutomaticJobTrigger(objs);
			}
			catch (Exception ex)
			{
				// The exception is logged and not rethrown, so fields set before the failure keep
				// their values and the rest keep their defaults.
				logger.Fatal(ex, "AutomaticJobBase Error while initialization!");
			}
		}

		/// <summary>
		/// Id is neither written nor read here, so a deserialized job has Id 0.
		/// </summary>
		protected AutomaticJobBase(SerializationInfo info, StreamingContext context)
		{
			Name = info.GetString("Name");
			Host = info.GetString("Host");
			Activ = info.GetBoolean("Activ");
			Trigger = (IAutomaticJobTrigger)info.GetValue("Trigger", typeof(IAutomaticJobTrigger));
		}

		#endregion

		#region IAutomaticJob Members

		[AutomaticField(Name = "id", IsAuto = true, Alias = "jobId", DbType = DbType.Int64, IsKey = true)]
		public long Id { get; set; }

		[AutomaticField(Name = "name", DbType = DbType.String)]
		public string Name { get; set; }

		[AutomaticField(Name = "host", DbType = DbType.String)]
		public string Host { get; set; }

		[AutomaticField(Name = "activ", DbType = DbType.Boolean)]
		public bool Activ { get; set; }

		[AutomaticField(Name = "trigger", IsRef = true, DbType = DbType.Object)]
		public IAutomaticJobTrigger Trigger { get; set; }

		public abstract ExecutedJobTypes JobType { get; }

		public virtual bool Equals(IAutomaticJob other)
		{
			if (other == null)
			{
				return false;
			}

			// Id and Name take no part in equality.
			return Activ == other.Activ && (Host != null ? Host.Equals(other.Host) : other.Host == null) &&
				   (Trigger != null ? Trigger.Equals(other.Trigger) : other.Trigger == null);
		}

		#endregion

		#region IAutomaticEntity Members

		public abstract object Clone();

		#endregion

		public override string ToString()
		{
			return string.Format("Logger: {0}, Id: {1}, Name: {2}, Host: {3}, Activ: {4}, Trigger: {5}", logger, Id, Name, Host, Activ, Trigger);
		}

		[SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// A version byte is written, but the serialization constructor does not read it back.
			info.AddValue("FdmVersionNumberBase", FDM_VERSION_NUMBER);
			info.AddValue("Name", Name);
			info.AddValue("Host", Host);
			info.AddValue("Activ", Activ);
			info.AddValue("Trigger", Trigger);
		}
	}
}
