/*
 * Describes a plant node by its name, its type and the names of certain ancestors, with an
 * optional device and configuration, for binary serialization. The public constructor walks up the
 * parent chain once to build the path. The protected constructor and GetObjectData exchange five
 * named values plus a version byte.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.ArchivService.Settings.Binaries
{
	[Serializable]
	internal class PlantNodeInfo : ISerializable
	{
		private const byte FDM_VERSION_NUMBER = 0x0;

		public PlantNodeInfo(IPlantNode plantNode)
		{
			var path = new List<string>();
			// The walk starts at the immediate parent and ends at the root, so the node itself
			// never appears in the path and a node without a parent gets an empty path.
			for (var current = plantNode.Parent; current != null; current = current.Parent)
			{
				// Only factory, test site, function unit and marketing location ancestors go into
				// the path. Ancestors of other types are skipped, but the walk continues through
				// them.
				if (current.PlantNodeType == PlantNodeType.Factory || current.PlantNodeType == PlantNodeType.TestSite || current.PlantNodeType == PlantNodeType.FunctionUnit || current.PlantNodeType == PlantNodeType.MarketingLocation)
				{
					// Inserting at index 0 reverses the upward walk so the path reads from the
					// root down. Example: parent FunctionUnit "B" under Factory "A" gives [B],
					// then [A, B].
					path.Insert(0, current.Name);
				}
			}

			Path = path;
			NodeType = plantNode.PlantNodeType;
			Name = plantNode.Name;
		}

		protected PlantNodeInfo(SerializationInfo info, StreamingContext context)
		{
			Name = info.GetString("Name");
			NodeType = (PlantNodeType)info.GetValue("NodeType", typeof(PlantNodeType));
			Path = (IList<string>)info.GetValue("Path", typeof(IList<string>));
			Device = (IDevice)info.GetValue("Device", typeof(IDevice));
			Configuration = (IConfiguration)info.GetValue("Configuration", typeof(IConfiguration));
		}

		public string Name { get; private set; }

		public IList<string> Path { get; private set; }

		public PlantNodeType NodeType { get; private set; }

		/// <summary>
		/// The public constructor leaves Device and Configuration null, and they are serialized as
		/// null unless a caller assigns them.
		/// </summary>
		public IDevice Device { get; set; }

		public IConfiguration Configuration { get; set; }

		[SecurityPermission(SecurityAction.Demand, SerializationFormatter=true)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("FdmVersionNumber", FDM_VERSION_NUMBER);
			info.AddValue("Name", Name);
			info.AddValue("NodeType", NodeType);
			info.AddValue("Path", Path);
			info.AddValue("Device", Device);
			info.AddValue("Configuration", Configuration);
		}
	}
}
