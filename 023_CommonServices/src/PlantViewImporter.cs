/*
 * Imports a plant hierarchy from a comma-separated text file into the topology tree held by
 * TopologyService. The static ImportTopology builds an instance bound to the topology and database
 * services. That instance checks the header, collects value lines up to the first empty line,
 * gathers the serial numbers of devices already in the tree, and then handles each line in file
 * order. A hashtable maps each imported PlantID to its node so that later lines can name it as
 * their PlantParentID, so a parent line must come before its children. Each line ends as a counted
 * success, a recorded failure carrying the line text, or a silent skip.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.TopologyService
{
	internal class PlantViewImporter
	{
		// business logic: headline rules for struct.txt
		// array: [indexes]
		// INDEX - ITEM
		// 0		PlantID
		// 1		PlantParentID
		// 2		PlantTag
		// 3		PlantNodeType
		// 4		Status
		// 5		Monitored
		// 6		ID
		// 7		ParentID
		// 8		Tag
		// 9		Channel
		// 10		Address
		// 11		DTMName
		// 12		DevType
		// 13		DevVersion
		// 14		SerialNo
		// 15		SerialNoFacePlate
		// 16		OrderCode
		// 17		DevCategory

		private const Int32 COLUMNNUM_PLANTID = 0;
		private const Int32 COLUMNNUM_PLANTPARENTID = 1;
		private const Int32 COLUMNNUM_PLANTNAME = 2;
		private const Int32 COLUMNNUM_PLANTNODETYPE = 3;
		private const Int32 COLUMNNUM_STATUS = 4;
		private const Int32 COLUMNNUM_MONITORED = 5;
		private const Int32 COLUMNNUM_ID = 6;
		private const Int32 COLUMNNUM_PARENTID = 7;
		private const Int32 COLUMNNUM_NAME = 8;
		private const Int32 COLUMNNUM_CHANNEL = 9;
		private const Int32 COLUMNNUM_ADDRESS = 10;
		private const Int32 COLUMNNUM_DTMNAME = 11;
		private const Int32 COLUMNNUM_DEVTYPE = 12;
		private const Int32 COLUMNNUM_DEVVERSION = 13;
		private const Int32 COLUMNNUM_SERIALNO = 14;
		private const Int32 COLUMNNUM_SERIALNOFACEPLATE = 15;
		private const Int32 COLUMNNUM_ORDERCODE = 16;
		/// <summary>
		/// Index 17 is also the column count of a header without DevCategory, which is why
		/// IsHeaderLineValid compares the length with this constant.
		/// </summary>
		private const Int32 COLUMNNUM_DEVCATEGORY = 17;
		private readonly TopologyService m_TopologyService;
		private readonly IDatabaseService m_DatabaseService;

		protected PlantViewImporter(TopologyService topologyService, IDatabaseService databaseService)
		{
			m_TopologyService = topologyService;
			m_DatabaseService = databaseService;
		}

		/// <summary>
		/// Leaves both service fields unset.
		/// </summary>
		protected PlantViewImporter()
		{
		}

		/// <summary>
		/// Entry point: a new importer per call, so parentNodeList and the serial-number snapshot
		/// never carry over between imports.
		/// </summary>
		internal static IImportMessenger ImportTopology(String fileName, TopologyService topologyService,
			IDatabaseService databaseService)
		{
			var sMImporter = new PlantViewImporter(topologyService, databaseService);
			return sMImporter.ImportTopology(fileName);
		}

		protected IImportMessenger ImportTopology(String fileName)
		{
			var cvsLineList = new List<String>();
			var results = new ImportMessenger();

			// Keys are PlantID values exactly as written in the line, without trimming, while
			// lookups in GetParentNode use the trimmed PlantParentID.
			var parentNodeList = new Hashtable();

			// Reads as windows-1252 unless a byte order mark is found, because encoding detection
			// is switched on.
			using (var sr = new StreamReader(fileName, Encoding.GetEncoding("windows-1252"), true))
			{
				// header line
				var titleLine = sr.ReadLine();
				if (titleLine == null)
				{
					throw new FileLoadException("The document's format is invalid");
				}

				// Quotes are removed before splitting, so a comma inside a quoted header name
				// starts a new column and the length check fails.
				if (!IsHeaderLineValid(titleLine.Replace("\"", String.Empty).Split(new[] {','})))
				{
					throw new FileLoadException("The document's format is invalid");
				}

				while (!sr.EndOfStream)
				{
					// no valid value-line, stop reading
					String cvsLineRecords = sr.ReadLine();
					// Reading stops at the first empty line, so any lines after it are ignored.
					if (String.IsNullOrEmpty(cvsLineRecords))
					{
						break;
					}

					// remove ""-sign
					cvsLineRecords = cvsLineRecords.Replace("\"", String.Empty);
					cvsLineList.Add(cvsLineRecords);
				}
			}

			// The snapshot is taken once, before any line is handled, from device serial numbers
			// already in the tree.
			List<String> serialNoList = CreateSerialNoList(m_TopologyService.RootNode);

			foreach (String cvsLineRecord in cvsLineList)
			{
				// split 
				var records = cvsLineRecord.Split(new[] {','});

				// An empty parent ID attaches to the root. Otherwise the parent must be a PlantID
				// from an earlier successful line in this file.
				IPlantNode parentNode = GetParentNode(m_TopologyService.RootNode, parentNodeList, records[COLUMNNUM_PLANTPARENTID].Trim());

				if (parentNode == null)
				{
					results.FailedImport("Invalid parent ID ", cvsLineRecord);
					continue;
				}

				// Runs after the parent check, so a line with both faults is reported as an
				// invalid parent.
				if (!IsCvsLineValid(records))
				{
					results.FailedImport("Invalid Record Data ", cvsLineRecord);
					continue;
				}

				// Only the four ISA_ types map to real node types. TEMPERATURE, VALVE and PRESSURE
				// pass IsCvsLineValid but map to Dummy here and are skipped without being counted.
				PlantNodeType nodeType = GetNodeType(records[COLUMNNUM_PLANTNODETYPE]);
				if (nodeType == PlantNodeType.Dummy)
				{
					// inactive or discard device
					continue;
				}

				// TopologyService decides whether this node type may sit under the parent's type.
				if (!m_TopologyService.IsChildTypeAllowed(nodeType, parentNode.PlantNodeType))
				{
					results.FailedImport("Invalid Record Type ", cvsLineRecord);
					continue;
				}

				if (IsCvsLineImported(records, serialNoList))
				{
					results.FailedImport(
						"A record that has the same information already exists in the database or in previous lines ",
						cvsLineRecord);
					continue;
				}

				//// ok, begin import now
				if (nodeType != PlantNodeType.Device)
				{
					String nodeName = records[COLUMNNUM_PLANTNAME];
					// Reuses an existing child with the same type and name, so importing the same
					// file twice does not duplicate area, site, cell or unit nodes.
					IPlantNode subNode = GetChildNode(parentNode, nodeType, nodeName);

					if (subNode == null)
					{
						// If creation returns null, null is stored under this PlantID, and later
						// lines naming it as parent fail with "Invalid parent ID".
						subNode = m_TopologyService.CreateNodeAddTo(parentNode, nodeType, -1L, false);

						if (subNode != null)
						{
							m_TopologyService.RenameNode(subNode, nodeName, false);
						}
					}

					// Hashtable.Add throws ArgumentException when a PlantID repeats, which ends
					// the whole import instead of recording a failed line.
					parentNodeList.Add(records[COLUMNNUM_PLANTID], subNode);
				}

				results.SuccessImport();
			}

			return results;
		}

		/// <summary>
		/// Linear scan of direct children only. It matches on both type and exact, case-sensitive
		/// name.
		/// </summary>
		private static IPlantNode GetChildNode(IPlantNode parentNode, PlantNodeType plantNodeType, String nodeName)
		{
			foreach (IPlantNode child in parentNode.Children)
			{
				if (child.PlantNodeType == plantNodeType && child.Name == nodeName)
				{
					return child;
				}
			}

			return null;
		}

		/// <summary>
		/// Returns null when the parent ID is neither empty nor registered, for example a parent
		/// listed after its child.
		/// </summary>
		private static IPlantNode GetParentNode(IPlantNode rootNode, IDictionary parentNodeList, String parentId)
		{
			IPlantNode parentNode = null;

			if (String.IsNullOrEmpty(parentId))
			{
				// parent is summit record
				parentNode = rootNode;
			}
			else if (parentNodeList.Contains(parentId))
			{
				// exists, take it
				parentNode = (IPlantNode) parentNodeList[parentId];
			}

			return parentNode;
		}

		/// <summary>
		/// A line passes when its node type is one of the seven known strings. Lines of Device type
		/// must also have at least 13 fields, DevType "Memograph M" and a non-empty SerialNo.
		/// </summary>
		private static Boolean IsCvsLineValid(String[] records)
		{
			// unknown node type, so return invalid
			if (!IsKnownPlantNodeType(records[COLUMNNUM_PLANTNODETYPE]))
			{
				return false;
			}

			if (PlantNodeType.Device == GetNodeType(records[COLUMNNUM_PLANTNODETYPE]))
			{
				if (records.Length < COLUMNNUM_DEVVERSION || records[COLUMNNUM_DEVTYPE] != "Memograph M")
				{
					return false;
				}
					// the serialNo is empty, invalid
				else if (String.IsNullOrEmpty(records[COLUMNNUM_SERIALNO]))
				{
					return false;
				}
			}

			return true;
		}

		private List<String> CreateSerialNoList(IPlantNode rootNode)
		{
			var serialNoList = new List<String>();

			if (rootNode != null)
			{
				// access topology tree, search serial numbers
				RecursiveAccessTopology(rootNode, serialNoList);
			}

			return serialNoList;
		}

		/// <summary>
		/// Depth-first walk that asks the database for each device node's record by
		/// DeviceOrConfigurationId and collects its serial number. A null node throws.
		/// </summary>
		private void RecursiveAccessTopology(IPlantNode plantNode, ICollection<String> serialNoList)
		{
			if (plantNode == null)
			{
				throw new ArgumentNullException("plantNode");
			}

			// if it is device, put its serialNo into list
			if (plantNode.PlantNodeType == PlantNodeType.Device)
			{
				String serialNo =
					m_DatabaseService.StructuralDatabaseLayer.GetDevice(plantNode.DeviceOrConfigurationId).Result.SerialNumber;
				serialNoList.Add(serialNo);
			}

			if (m_TopologyService.HasChildren(plantNode))
			{
				foreach (IPlantNode childNode in plantNode.Children)
				{
					RecursiveAccessTopology(childNode, serialNoList);
				}
			}
		}

		/// <summary>
		/// A Device-type line counts as already imported when its SerialNo matches a serial number
		/// taken from the tree before the loop began.
		/// </summary>
		private static Boolean IsCvsLineImported(String[] records, ICollection<String> serialNoList)
		{
			// record already exist in database
			// it is a device and its serial number already exists
			if (PlantNodeType.Device == GetNodeType(records[COLUMNNUM_PLANTNODETYPE]) &&
			    serialNoList.Contains(records[COLUMNNUM_SERIALNO]))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// The match is exact and case-sensitive. Any other string, including an empty one, yields
		/// Dummy.
		/// </summary>
		private static PlantNodeType GetNodeType(String nodeType)
		{
			switch (nodeType)
			{
				case "ISA_UNIT":
					return PlantNodeType.Unit;

				case "ISA_SITE":
					return PlantNodeType.Site;

				case "ISA_PROCESSCELL":
					return PlantNodeType.ProcessCell;

				case "ISA_AREA":
					return PlantNodeType.Area;

				default:
					return PlantNodeType.Dummy;
			}
		}

		/// <summary>
		/// Accepts 17 or 18 columns. For example, a 17-name header passes when names 0 to 16 match,
		/// and with 18 names the last must be DevCategory. Any other count fails before indexing.
		/// </summary>
		private static Boolean IsHeaderLineValid(String[] titileList)
		{
			if (titileList.Length != COLUMNNUM_DEVCATEGORY && titileList.Length != 18)
			{
				// if there are not columns that interested by software, return invalid
				return false;
			}

			// check that column buildup is like defined above
			if (titileList[COLUMNNUM_PLANTID] != "PlantID")
			{
				return false;
			}

			if (titileList[COLUMNNUM_PLANTPARENTID] != "PlantParentID")
			{
				return false;
			}

			if (titileList[COLUMNNUM_PLANTNAME] != "PlantTag")
			{
				return false;
			}

			if (titileList[COLUMNNUM_PLANTNODETYPE] != "PlantNodeType")
			{
				return false;
			}

			if (titileList[COLUMNNUM_STATUS] != "Status")
			{
				return false;
			}

			if (titileList[COLUMNNUM_MONITORED] != "Monitored")
			{
				return false;
			}

			if (titileList[COLUMNNUM_ID] != "ID")
			{
				return false;
			}

			if (titileList[COLUMNNUM_PARENTID] != "ParentID")
			{
				return false;
			}

			if (titileList[COLUMNNUM_NAME] != "Tag")
			{
				return false;
			}

			if (titileList[COLUMNNUM_CHANNEL] != "Channel")
			{
				return false;
			}

			if (titileList[COLUMNNUM_ADDRESS] != "Address")
			{
				return false;
			}

			if (titileList[COLUMNNUM_DTMNAME] != "DTMName")
			{
				return false;
			}

			if (titileList[COLUMNNUM_DEVTYPE] != "DevType")
			{
				return false;
			}

			if (titileList[COLUMNNUM_DEVVERSION] != "DevVersion")
			{
				return false;
			}

			if (titileList[COLUMNNUM_SERIALNO] != "SerialNo")
			{
				return false;
			}

			if (titileList[COLUMNNUM_SERIALNOFACEPLATE] != "SerialNoFacePlate")
			{
				return false;
			}

			if (titileList[COLUMNNUM_ORDERCODE] != "OrderCode")
			{
				return false;
			}

			// Column 17 is checked only when present, which makes DevCategory optional.
			if (titileList.Length == 18 && titileList[COLUMNNUM_DEVCATEGORY] != "DevCategory")
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Wider than GetNodeType: three extra strings are accepted here although they map to no
		/// node type.
		/// </summary>
		private static Boolean IsKnownPlantNodeType(String nodeType)
		{
			switch (nodeType)
			{
				case "ISA_UNIT":
				case "ISA_SITE":
				case "ISA_PROCESSCELL":
				case "ISA_AREA":
				case "TEMPERATURE":
				case "VALVE":
				case "PRESSURE":
					return true;

				default:
					return false;
			}
		}
	}
}
