/*
 * Root of the saved plant view XML: a PlantView element with one PlantNode element per list entry.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Jalvirio.Fdm.Common.TopologyService
{
	[XmlRoot("PlantView", IsNullable = false)]
	public class PlantViewSettings
	{
		public PlantViewSettings()
		{
			PlantNodes = new List<PlantNodeSetting>();
		}

		[XmlElement("PlantNode")]
		public List<PlantNodeSetting> PlantNodes;
	}
}
