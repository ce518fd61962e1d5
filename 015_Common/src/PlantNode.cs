namespace Jalvirio.Fdm.Common.BusinessEntities
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Runtime.Serialization;
	using System.Security.Permissions;
	using Jalvirio.Fdm.Common.Interfaces;
	using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
	using Jalvirio.Fdm.Common.Interfaces.Enums;
	using Jalvirio.Fdm.Common.Interfaces.Exceptions;
	using System.Text.RegularExpressions;

	/// <summary>
	/// Base class for displaying hierarchical data in a left tree control
	/// 
	/// Before updating this class, consider updating the PopulateNodes method of the FileTreeControl to display your new node type.
	/// </summary>
	[Serializable]
	public sealed class PlantNode : IPlantNode, ISerializable
	{
		/// <summary>
		/// Version of this class. Change this on class modifications!
		/// *** Use fractional parts for version 0! (i.e. 0, 0.1, 0.2, 0.3, ..., 1, 1.1, ...)***
		/// </summary>
		private const byte FdmVersionNumber = 0;

		/// <summary>
		/// Name length restriction
		/// </summary>
		public const Int32 MAX_NAME_LENGTH = 255;

		/// <summary>
		/// Backing field for Children.
		/// </summary>
		private IList<IPlantNode> _children;

		/// <summary>
		/// Type of the node.
		/// </summary>
		private PlantNodeType _plantNodeType = PlantNodeType.Undefined;

		/// <summary>
		/// Initializes a new instance of the <see cref="PlantNode"/> class.
		/// </summary>
		public PlantNode()
		{
			DeviceOrConfigurationId = -1;
			CanSee = true;
		}

		/// <summary>
		/// Gets or sets database id.
		/// </summary>
		public Int32 DatabaseId { get; set; }

		/// <summary>
		/// Gets or sets name of this node.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Determines if a user has visibility rights to this item. CanSee accounts for the
		/// visibility on all objects below this one in the tree as well.
		/// </summary>
		public Boolean CanSee { get; set; }

		/// <summary>
		/// Gets or sets time range in which device/configuration is active. Configuration ranges are calculates as follows:
		/// Starttime = first daily reference of configuration. Endtime = last daily reference of configuration
		/// </summary>
		public IPeriod Range { get; set; }

		/// <summary>
		/// Gets or sets id of corresponding device or configuration.
		/// </summary>
		public long DeviceOrConfigurationId { get; set; }

		/// <summary>
		/// Gets or sets type of node.
		/// </summary>
		/// <exception cref="TopologyWriteOncePropertyException"></exception>
		public PlantNodeType PlantNodeType
		{
			get
			{
				return _plantNodeType;
			}

			set
			{
				if (_plantNodeType != PlantNodeType.Undefined)
				{
					throw new TopologyWriteOncePropertyException("PlantNodeType can only be set once.");
				}

				_plantNodeType = value;
			}
		}

		/// <summary>
		/// This is the node that was the previous parent of this node
		/// </summary>
		public IPlantNode Parent { get; set; }

		/// <summary>
		/// This is the list of child nodes of this node
		/// </summary>
		public IList<IPlantNode> Children
		{
			get
			{
				// ReSharper disable ConvertIfStatementToNullCoalescingExpression
				if (_children == null)
				{ 
					_children = new List<IPlantNode>();
				}

				// ReSharper restore ConvertIfStatementToNullCoalescingExpression
				return _children;
			}
		}

		/// <summary>
		/// Gets or sets access level. Current access level to the resource to which this node belongs to.
		/// </summary>
		public AccessLevel Access { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this is expanded in the tree view.
		/// </summary>
		public Boolean IsExpanded { get; set; }

		/// <summary>
		/// Adds child to this node.
		/// </summary>
		/// <param name="child">child</param>
		public void AddChild(IPlantNode child)
		{
			this.Children.Add(child);
			child.Parent = this;
		}

		/// <summary>
		/// Remove child from this node.
		/// </summary>
		/// <param name="child">child</param>
		public void RemoveChild(IPlantNode child)
		{
			this.Children.Remove(child);
			child.Parent = null;
		}

		/// <summary>
		/// Find a child node of this node.
		/// </summary>
		/// <param name="predicate">predicate</param>
		/// <returns>found or null</returns>
		public IPlantNode Find(Predicate<IPlantNode> predicate)
		{
			if (predicate(this))
			{
				return this;
			}

			foreach (IPlantNode node in this.Children)
			{
				var result = node.Find(predicate);
				if (result != null)
				{
					return result;
				}
			}

			return null;
		}

		/// <summary>
		/// PopoulateNodeObjectData method is called to serialize the current parent to the info.
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("FdmVersionNumber", FdmVersionNumber);
			info.AddValue("Name", Name);
			info.AddValue("DatabaseId", DatabaseId);
			info.AddValue("PlantNodeType", PlantNodeType);
			info.AddValue("Parent", Parent);
			info.AddValue("Children", Children);
		}

		/// <summary>
		/// Create a unique name by appending a number. Format (nm) where n = 0-9, m = 0-9.
		/// </summary>
		/// <param name="rawName">name</param>
		/// <param name="parent">parent node</param>
		/// <param name="ignoreNode">node to be ignored</param>
		/// <returns>unique name</returns>
		public static string CreateUniqueName(string rawName, IPlantNode parent, IPlantNode ignoreNode)
		{
			// In root no name duplicates exist
			if (parent == null)
			{
				return rawName;
			}

			bool hit = false;
			int highestNameCount = -1;
			string escapedString = Regex.Escape(rawName);
			string escapedBase = Regex.Escape(Regex.Replace(rawName, @"(.*)( \(([0-9]*)\)){1}$", "$1"));
			string searchTerm = escapedBase + @"( \(([0-9]*)\)){0,1}$";
			foreach (IPlantNode node in parent.Children)
			{
				if (!node.Equals(ignoreNode))
				{
					Match matches = Regex.Match(node.Name, searchTerm);
					if (matches.Success)
					{
						if (node.Name.Equals(rawName))
						{
							hit = true;
						}

						int currentNameCount;
						if (matches.Groups[2].Captures.Count == 0)
						{
							currentNameCount = 0;
						}
						else
						{
							int test;
							if (int.TryParse(matches.Groups[2].Captures[0].Value, out test))
							{
								currentNameCount = Int32.Parse(matches.Groups[2].Captures[0].Value, CultureInfo.InvariantCulture);
							}
							else
							{
								currentNameCount = 0;
							}
						}

						if (currentNameCount > highestNameCount)
						{
							highestNameCount = currentNameCount;
						}
					}
				}
			}

			if (hit)
			{
				string name = Regex.Unescape(escapedBase);
				string number = string.Format(CultureInfo.InvariantCulture, " ({0})", highestNameCount + 1);
				if (name.Length + number.Length > MAX_NAME_LENGTH)
				{
					string tmpName = name.Remove(MAX_NAME_LENGTH - number.Length);
					return tmpName + number;
				}
				else
				{
					return name + number;
				}
			}
			else
			{
				return rawName;
			}
		}
	}
}
