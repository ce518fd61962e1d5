/*
 * Pairs a configuration with the name of the plant node it belongs to and makes the pair
 * binary-serializable. GetObjectData writes a version byte and both values under fixed keys, and
 * the protected constructor reads the same keys back when the formatter rebuilds the object.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;

namespace Jalvirio.Fdm.Common.ArchivService.Settings.Binaries
{
	[Serializable]
	public class ConfigurationSetting : ISerializable
	{
		private const byte FDM_VERSION_NUMBER = 0x0;

		public ConfigurationSetting(IConfiguration configuration, string plantNodeName)
		{
			Configuration = configuration;
			PlantNodeName = plantNodeName;
		}

		protected ConfigurationSetting(SerializationInfo info, StreamingContext context)
		{
			Configuration = (IConfiguration)info.GetValue("Configuration", typeof(IConfiguration));
			// PlantNodeName is stored as a plain string, so GetString returns it without a cast.
			PlantNodeName = info.GetString("PlantNodeName");
		}

		public IConfiguration Configuration { get; private set; }

		public string PlantNodeName { get; private set; }

		/// <summary>
		/// The demand limits GetObjectData to callers that hold serialization formatter permission.
		/// </summary>
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter=true)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("FdmVersionNumber", FDM_VERSION_NUMBER);
			info.AddValue("Configuration", Configuration);
			info.AddValue("PlantNodeName", PlantNodeName);
		}
	}
}
