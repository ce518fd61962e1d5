/*
 * Holds the saved view state of one plant tree node as an IPlantNode, so it can be passed where a
 * node is expected. It is serialized to XML as an entry of PlantViewSettings.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Xml.Serialization;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.TopologyService
{
	public class PlantNodeSetting : IPlantNode, ISerializable
	{
		/// <summary>
		/// Only DatabaseId and IsExpanded have XmlAttribute. Every other property is XmlIgnore, so
		/// an XML round trip keeps just these two values, written as attributes.
		/// </summary>
		[XmlAttribute]
		public Int32 DatabaseId { get; set; }

		[XmlIgnore]
		public String Name { get; set; }

		[XmlIgnore]
		public Boolean CanSee { get; set; }

		[XmlIgnore]
		public IPeriod Range { get; set; }

		[XmlIgnore]
		public Int64 DeviceOrConfigurationId { get; set; }

		[XmlIgnore]
		public PlantNodeType PlantNodeType { get; set; }

		[XmlIgnore]
		public IPlantNode Parent { get; set; }

		[XmlIgnore]
		public IList<IPlantNode> Children
		{
			get { return null; }
		}

		[XmlIgnore]
		public AccessLevel Access { get; set; }

		[XmlAttribute]
		public Boolean IsExpanded { get; set; }

		public void AddChild(IPlantNode child)
		{
		}

		public void RemoveChild(IPlantNode child)
		{
		}

		public IPlantNode Find(Predicate<IPlantNode> predicate)
		{
			return null;
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
		}
	}
}
