using System.Collections.Generic;
using System.Runtime.Serialization;

using System.Linq;
using Jalvirio.Shared.Serialization;
using Jalvirio.DeviceAccess.Connection.Shared.Configuration;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;
using static Jalvirio.DeviceAccess.Connection.Shared.DeviceClientBase;


namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Configuration
{
	/// <summary>
	/// Configuration of all MemographM devices
	/// </summary>
	public sealed class MemographMConfiguration : RecorderBasicConfiguration
	{
		#region Member
		internal ushort MaxLimitCount { get; set; }
		#endregion

		/// <summary>
		/// Groups of all MemographM devices
		/// </summary>
		public List<MemographMGroup> Groups { get; internal set; }

		/// <summary>
		/// Limits of all MemographM devices
		/// </summary>
		public List<MemographMLimit> Limits { get; internal set; }

		/// <summary>
		/// Batches of all MemographM devices
		/// </summary>
		public List<MemographMBatch> Batches { get; internal set; }

		/// <summary>
		/// Analysis of all MemographM devices
		/// </summary>
		public MemographMAnalysis Analysis { get; internal set; }

		/// <summary>
		/// External water of all MemographM devices
		/// </summary>
		public MemographMExternalWater ExternalWater { get; internal set; }

		/// <summary>
		/// Messages of all MemographM devices
		/// </summary>
		public List<MemographMMessage> Messages { get; internal set; }


		/// <summary>
		/// Constructor
		/// </summary>
		public MemographMConfiguration()
		{
			Groups = new List<MemographMGroup>();
			Messages = new List<MemographMMessage>();
			Limits = new List<MemographMLimit>();
			Batches = new List<MemographMBatch>();
		}

		/// <summary>
		/// Copy constructor
		/// </summary>
		/// <param name="orig">MemographM configuration to copy</param>
		private MemographMConfiguration(MemographMConfiguration orig)
			: base(orig)
		{
			Groups = new List<MemographMGroup>();
			if (orig.Groups != null)
				orig.Groups.ForEach(group => Groups.Add(group.Clone() as MemographMGroup));

			Messages = new List<MemographMMessage>();
			if (orig.Messages != null)
				orig.Messages.ForEach(message => Messages.Add(message.Clone() as MemographMMessage));

			Limits = new List<MemographMLimit>();
			if (orig.Limits != null)
				orig.Limits.ForEach(limit => Limits.Add(limit.Clone() as MemographMLimit));

			Batches = new List<MemographMBatch>();
			if (orig.Batches != null)
				orig.Batches.ForEach(batch => Batches.Add(batch.Clone() as MemographMBatch));

			if (orig.ExternalWater != null)
				ExternalWater = orig.ExternalWater.Clone() as MemographMExternalWater;

			if (orig.Analysis != null)
				Analysis = orig.Analysis.Clone() as MemographMAnalysis;

			MaxLimitCount = orig.MaxLimitCount;
		}

		/// <summary>
		/// Get the subtype from logger program
		/// </summary>
		/// <param name="programName">Name of the logger program</param>
		/// <returns>Detected subtype</returns>
		internal static DeviceSubTypeKeys GetSubType(string programName)
		{
			if (string.IsNullOrEmpty(programName) || programName.Length < 3)
				return DeviceSubTypeKeys.None;

			switch (programName[2])
			{
				case 'A':
					return DeviceSubTypeKeys.MemoMA;
				case 'P':
					return DeviceSubTypeKeys.CVM40;
			}
			return DeviceSubTypeKeys.None;
		}

		/// <summary>
		/// Creates a copy of the MemographMConfiguration
		/// </summary>
		/// <returns>MemographMConfiguration copy</returns>
		public override object Clone()
		{
			return new MemographMConfiguration(this);
		}

		public override string ToString()
		{
			return
				string.Format("{0}, Groups: {1}, Limits: {2}, Batches: {3}, Analysis: {4}, ExternalWater: {5}, Messages: {6}, MaxLimitCount: {7}",
							  base.ToString(), Groups, Limits, Batches, Analysis, ExternalWater, Messages, MaxLimitCount);
		}

		#region Serialization

		/// <summary>
		/// Serialize the MemographMConfiguration
		/// </summary>
		/// <param name="sw">SerializationWriter</param>
		public override void Serialize(SerializationWriter sw)
		{
			try
			{
				// RecorderBasicConfiguration
				base.Serialize(sw);

				sw.Write(Groups);
				sw.Write(Limits);
				sw.Write(Batches);
				sw.WriteObject(Analysis);
				sw.WriteObject(ExternalWater);
				sw.Write(Messages);
			}
			catch (SerializationException)
			{ }
		}

		/// <summary>
		/// Deserialize the MemographMConfiguration
		/// </summary>
		/// <param name="sr">SerializationReader</param>
		public override void Deserialize(SerializationReader sr)
		{
			try
			{
				// RecorderBasicConfiguration
				base.Deserialize(sr);

				Groups = sr.ReadList<MemographMGroup>() as List<MemographMGroup>;
				Limits = sr.ReadList<MemographMLimit>() as List<MemographMLimit>;
				Batches = sr.ReadList<MemographMBatch>() as List<MemographMBatch>;
				Analysis = sr.ReadObject(typeof(MemographMAnalysis)) as MemographMAnalysis;
				ExternalWater = sr.ReadObject(typeof(MemographMExternalWater)) as MemographMExternalWater;
				Messages = sr.ReadList<MemographMMessage>() as List<MemographMMessage>;
			}
			catch (SerializationException)
			{ }
		}

		#endregion
	}
}
