/*
 * Wraps a tree of template folders and templates, and adds change notification and audit logging
 * around it. The constructor uses a database-backed tree when a database service is given and a
 * dummy tree when it is not. With a database service it also subscribes to connection-setting
 * changes so the tree is rebuilt. The node edits and the template update pass the work to the
 * tree. Only when the tree reports success do they raise TopologyChanged (plus TemplateSaved for
 * template content) and, if an audit trail service was supplied, write an audit event. The Can*
 * queries pass straight through, and Dispose detaches the database subscription.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Jalvirio.Fdm.Common.BusinessEntities.Templates;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Common.TemplateService
{
	/// <summary>
	/// The audit trail and topology services are optional. When either is null, the audit entries
	/// or the topology-based device names are skipped.
	/// </summary>
	public class TemplateService : ITemplateService, IServiceBase, IDisposable
	{
		private readonly IAuditTrailService _auditTrailService;
		/// <summary>
		/// Does all the storage and lookup work. It is assigned once in the constructor and is
		/// never null afterwards.
		/// </summary>
		private readonly ITemplateNodeTree _nodeTree;
		private readonly EventLogger _logger = EventLogger.Instance;
		private readonly IDatabaseService _databaseService;
		/// <summary>
		/// Used only to find device display names for audit text, and may be null.
		/// </summary>
		private readonly ITopologyService _topologyService;

		public TemplateService(
			IDatabaseService databaseService,
			IAccessControlService accessControlService,
			IAuditTrailService auditTrailService = null,
			ITopologyService topologyService = null
			)
		{
			_auditTrailService = auditTrailService;
			_databaseService = databaseService;
			_topologyService = topologyService;

			// Without a database service no event subscription is made, so Dispose has nothing to
			// detach.
			if (_databaseService != null)
			{
				_nodeTree = new DatabaseTemplateNodeTree(_databaseService, accessControlService);

				// While this handler is attached, the database service holds a reference to this
				// instance; Dispose removes it.
				_databaseService.ConnectionSettingChanged += OnDatabaseServiceConnectionSettingChanged;
			}
			else
			{
				_nodeTree = new DummyTemplateNodeTree();
			}
		}

		#region Implementation of IServiceBase

		public string Name
		{
			get { return "Jalvirio.Fdm.Common.TemplateService"; }
		}

		#endregion

		#region Implementation of ITemplateService

		#region Events

		public event EventHandler<TopologyChangedEventArgs> TopologyChanged;

		public event EventHandler<TemplateInfoEventArgs> TemplateSaved;

		#endregion

		public ITemplateNode RootNode
		{
			get { return _nodeTree.RootNode; }
		}

		public bool IsTemplateAvailable
		{
			get { return IsTemplateNodeAvailable(_nodeTree.RootNode); }
		}

		public int MaxTemplateNameLength
		{
			// The limit is a fixed 60 characters and is not checked anywhere in this class.
			get { return 60; }
		}

		/// <summary>
		/// Walks the tree depth-first from the root. Only Visualization or LiveTemplate nodes whose
		/// VisualizationTemplateRef equals the id count, so a folder with a matching ref never
		/// matches.
		/// </summary>
		public bool ExistsTemplate(long templateDatabaseId)
		{
			return IsTemplateNodeAvailable(_nodeTree.RootNode, templateDatabaseId);
		}

		public bool Refresh()
		{
			bool result = _nodeTree.Rebuild();
			// The event is raised with a null node and an empty name whatever Rebuild returns, so
			// listeners reload even after a failed rebuild.
			FireTopologyChanged(null, string.Empty, TopologyChangeReason.Refresh);
			return result;
		}

		public ChangePermission CanMoveNode(ITemplateNode movingNode, ITemplateNode parentNode)
		{
			return _nodeTree.CanMoveNode(movingNode, parentNode);
		}

		public bool MoveNode(ITemplateNode movingNode, ITemplateNode parentNode)
		{
			// A null node returns false before the tree is touched, which keeps movingNode.Name
			// below from throwing.
			if (movingNode == null)
			{
				return false;
			}

			bool result = _nodeTree.MoveNode(movingNode, parentNode);
			if (result)
			{
				// On success the event carries the moved node with reason Refresh, and the audit
				// entry records only its name.
				FireTopologyChanged(movingNode, movingNode.Name, TopologyChangeReason.Refresh);
				if (_auditTrailService != null)
				{
					_auditTrailService.CreateAuditTrailEvent(AuditTrailEventType.TemplateNodeMoved, movingNode.Name);
				}
			}
			return result;
		}

		public ChangePermission CanRenameNode(ITemplateNode node, string newNodeName)
		{
			return _nodeTree.CanRenameNode(node, newNodeName);
		}

		public bool RenameNode(ITemplateNode node, string newNodeName)
		{
			if (node == null)
			{
				return false;
			}

			// Read before the tree call so the audit text can show the old name next to the new
			// one.
			string currentNodeName = node.Name;

			bool result = _nodeTree.RenameNode(node, newNodeName);
			if (result)
			{
				// The event reports the requested newNodeName rather than reading the name back
				// from the node.
				FireTopologyChanged(node, newNodeName, TopologyChangeReason.ReName);
				if (_auditTrailService != null)
				{
					string dataValue = string.Format(CultureInfo.InvariantCulture, Common.Resources.AuditTrail.Resources.TemplateNodeRenamedInfo, 
						currentNodeName, newNodeName);
					_auditTrailService.CreateAuditTrailEvent(AuditTrailEventType.TemplateNodeRenamed, dataValue);
				}
			}
			return result;
		}

		public ChangePermission CanCreateFolderNode(ITemplateNode parentNode, string folderName)
		{
			return _nodeTree.CanCreateFolderNode(parentNode, folderName);
		}

		public ITemplateNode CreateFolderNode(ITemplateNode parentNode, string folderName)
		{
			ITemplateNode resultNode = _nodeTree.CreateFolderNode(parentNode, folderName);

			// A null result means the tree refused or failed, and then no event or audit entry is
			// produced.
			if (resultNode != null)
			{
				FireTopologyChanged(resultNode, folderName, TopologyChangeReason.Create);
				if (_auditTrailService != null)
				{
					string dataValue = string.Format(CultureInfo.InvariantCulture, Common.Resources.AuditTrail.Resources.TemplateNodeType,
						Common.Resources.AuditTrail.Resources.Folder, resultNode.Name);
					_auditTrailService.CreateAuditTrailEvent(AuditTrailEventType.TemplateNodeCreated, dataValue);
				}
			}
			return resultNode;
		}

		public ChangePermission CanCreateTemplateNode(ITemplateNode parentNode, string nodeName, IVisualizationTemplate template)
		{
			return _nodeTree.CanCreateTemplateNode(parentNode, nodeName, template);
		}

		public ITemplateNode CreateTemplateNode(ITemplateNode parentNode, string nodeName, ITemplate template)
		{
			ITemplateNode resultNode = _nodeTree.CreateTemplateNode(parentNode, nodeName, template);

			// On success the topology event comes first, then TemplateSaved, then an audit entry
			// that joins the node-type text and the per-device content summary with "; ".
			if (resultNode != null)
			{
				FireTopologyChanged(resultNode, nodeName, TopologyChangeReason.CreateTemplate);
				FireTemplateSaved(template);
				if (_auditTrailService != null)
				{
					StringBuilder sb = new StringBuilder();
					sb.AppendFormat(CultureInfo.InvariantCulture, Common.Resources.AuditTrail.Resources.TemplateNodeType, 
						Common.Resources.AuditTrail.Resources.Template, resultNode.Name);
					sb.Append("; ");
					sb.Append(CreateTemplateHumanReadableInformation(template));
					_auditTrailService.CreateAuditTrailEvent(AuditTrailEventType.TemplateNodeCreated, sb.ToString());
				}
			}
			return resultNode;
		}

		public bool CanRemove(ITemplateNode node)
		{
			return _nodeTree.CanRemove(node);
		}

		public bool RemoveNode(ITemplateNode node)
		{
			if (node == null)
			{
				return false;
			}

			// Parent and name are captured before removal so the event can name the former parent
			// as the changed node.
			ITemplateNode oldParentNode = node.Parent;
			string nodeName = node.Name;

			bool result = _nodeTree.RemoveNode(node);
			if (result)
			{
				FireTopologyChanged(oldParentNode, nodeName, TopologyChangeReason.Remove);
				if (_auditTrailService != null)
				{
					_auditTrailService.CreateAuditTrailEvent(AuditTrailEventType.TemplateNodeDeleted, node.Name);
				}
			}
			return result;
		}

		public ITemplate GetVisualizationTemplate(ITemplateNode node)
		{
			return _nodeTree.GetVisualizationTemplate(node);
		}

		public bool UpdateVisualizationTemplate(ITemplate visualizationTemplate)
		{
			// A throwaway node is built only to look up the stored template by its id. The node
			// type comes from the runtime type: an IVisualizationTemplate gives Visualization, and
			// any other ITemplate gives LiveTemplate.
			TemplateNode templateNode = new TemplateNode
			                            {
				                            VisualizationTemplateRef = visualizationTemplate.Id,
				                            NodeType = visualizationTemplate is IVisualizationTemplate
					                                       ? TemplateNodeType.Visualization
					                                       : TemplateNodeType.LiveTemplate
			                            };
			// This lookup has to run before the update, or it could return the content just saved
			// and the old/new audit text would show no difference.
			ITemplate oldVisualizationTemplate = _nodeTree.GetVisualizationTemplate(templateNode);

			bool result = _nodeTree.UpdateVisualizationTemplate(visualizationTemplate);
			if (result)
			{
				FireTemplateSaved(visualizationTemplate);
				if (_auditTrailService != null)
				{
					// A null old template means nothing was stored under that id, so only the name
					// is logged as TemplateSaved. Otherwise old and new summaries are logged as
					// TemplateNodeUpdated.
					if (oldVisualizationTemplate == null)
					{
						_auditTrailService.CreateAuditTrailEvent(AuditTrailEventType.TemplateSaved, visualizationTemplate.Name);
					}
					else
					{
						string newData = CreateTemplateHumanReadableInformation(visualizationTemplate);
						string oldData = CreateTemplateHumanReadableInformation(oldVisualizationTemplate);
						string dataValue = string.Format(CultureInfo.InvariantCulture, Common.Resources.AuditTrail.Resources.TemplateOldNew, 
							visualizationTemplate.Name, oldData, newData);
						_auditTrailService.CreateAuditTrailEvent(AuditTrailEventType.TemplateNodeUpdated, dataValue);
					}
				}
			}
			return result;
		}

		public ITemplateNode GetTemplateNodeByName(string nodeName)
		{
			// Visualization nodes are searched first, and LiveTemplate nodes only when none
			// matches, so when both types share a name the visualization node is returned.
			ITemplateNode retNode = _nodeTree.GetNodeByNameAndType(nodeName, TemplateNodeType.Visualization);
			return retNode ?? _nodeTree.GetNodeByNameAndType(nodeName, TemplateNodeType.LiveTemplate);
		}

		#endregion

		/// <summary>
		/// Builds one entry per device using the TemplateContent format, numbered from 1, with "; "
		/// between entries and ", " between channel names. Any exception is logged, and whatever
		/// text was built so far is returned, so a lookup failure cannot stop the audit write.
		/// </summary>
		private string CreateTemplateHumanReadableInformation(ITemplate template)
		{
			StringBuilder sb = new StringBuilder();
			int contentCount = 1;

			try
			{
				IVisualizationTemplate visualizationTemplate = template as IVisualizationTemplate;
				if (visualizationTemplate != null)
				{
					foreach (ITemplateData data in visualizationTemplate.TemplateData)
					{
						if (sb.Length > 0)
						{
							sb.Append("; ");
						}

						string deviceName = string.Empty;
						// The topology node name is used when the topology service is present and
						// yields a non-empty name. Otherwise the name falls back to the database
						// device record.
						if (_topologyService != null)
						{
							var device = _databaseService.StructuralDatabaseLayer.GetDevice(data.DeviceDatabaseId);
							if (device != null)
							{
								IPlantNode deviceNode = _topologyService.GetDeviceNode(device.Result);
								if (deviceNode != null)
								{
									deviceName = deviceNode.Name;
								}
							}
						}
						if (string.IsNullOrEmpty(deviceName))
						{
							var device = _databaseService.StructuralDatabaseLayer.GetDevice(data.DeviceDatabaseId);
							deviceName = device.Result.Name;
						}

						var sbChannels = new StringBuilder();
						foreach (ITemplateChannelData channelData in data.ChannelData)
						{
							if (sbChannels.Length > 0)
							{
								sbChannels.Append(", ");
							}
							sbChannels.Append(channelData.Channel.Tag);
						}
						sb.AppendFormat(CultureInfo.InvariantCulture, Common.Resources.AuditTrail.Resources.TemplateContent,
							contentCount, deviceName, sbChannels);
						contentCount++;
					}
				}

				// A template implementing both interfaces gets both sections, and numbering
				// continues from the visualization entries. Example: live channels A and B on
				// serial S1 and C on S2 give two entries, numbered 1 and 2, with channel lists "A,
				// B" and "C".
				var fOcTemplate = template as ILiveViewTemplate;
				if (fOcTemplate != null)
				{
					var deviceChannels = new Dictionary<string, IList<Fdm.LiveDataInterfaces.ILiveChannel>>();
					foreach (ILiveChannelSelection selection in fOcTemplate.SelectedLiveChannels)
					{
						var serialNumber = selection.LiveChannel.Device.SerialNumber;
						// Channels are grouped by device serial number, so a device appears once
						// however many of its channels are selected.
						if (deviceChannels.ContainsKey(serialNumber))
						{
							deviceChannels[serialNumber].Add(selection.LiveChannel);
						}
						else
						{
							deviceChannels.Add(serialNumber, new List<Fdm.LiveDataInterfaces.ILiveChannel> { selection.LiveChannel });
						}
					}

					foreach (IList<Fdm.LiveDataInterfaces.ILiveChannel> foundationChannels in deviceChannels.Values)
					{
						if (sb.Length > 0)
						{
							sb.Append("; ");
						}

						// Index 0 is always present, because a list is only created together with
						// its first channel.
						var deviceName = foundationChannels[0].Device.Name;

						var sbChannels = new StringBuilder();
						foreach (Fdm.LiveDataInterfaces.ILiveChannel channel in foundationChannels)
						{
							if (sbChannels.Length > 0)
							{
								sbChannels.Append(", ");
							}
							sbChannels.Append(channel.Name);
						}

						sb.AppendFormat(CultureInfo.InvariantCulture, Common.Resources.AuditTrail.Resources.TemplateContent,
							contentCount, deviceName, sbChannels);
						contentCount++;
					}
				}
			}
			catch (Exception ex)
			{
				_logger.Error(ex);
			}

			return sb.ToString();
		}

		/// <summary>
		/// Depth-first search that stops at the first Visualization or LiveTemplate node. A null
		/// root or a tree of only folders gives false.
		/// </summary>
		private static bool IsTemplateNodeAvailable(ITemplateNode parent)
		{
			if (parent == null)
			{
				return false;
			}

			if (parent.NodeType == TemplateNodeType.Visualization || parent.NodeType == TemplateNodeType.LiveTemplate)
			{
				return true;
			}

			foreach (ITemplateNode child in parent.Children)
			{
				bool result = IsTemplateNodeAvailable(child);
				if (result)
				{
					return true;
				}
			}

			return false;
		}

		private static bool IsTemplateNodeAvailable(ITemplateNode parent, long databaseId)
		{
			if (parent == null)
			{
				return false;
			}

			if (parent.NodeType == TemplateNodeType.Visualization || parent.NodeType == TemplateNodeType.LiveTemplate)
			{
				if (parent.VisualizationTemplateRef == databaseId)
				{
					return true;
				}
			}

			foreach (ITemplateNode child in parent.Children)
			{
				bool result = IsTemplateNodeAvailable(child, databaseId);
				if (result)
				{
					return true;
				}
			}

			return false;
		}

		private void FireTopologyChanged(ITemplateNode node, string nodeName, TopologyChangeReason reason)
		{
			// The delegate is copied first so a handler removed on another thread between the
			// check and the call cannot leave a null to invoke.
			var handler = TopologyChanged;
			if (handler != null)
			{
				handler(this, new TopologyChangedEventArgs(node, nodeName, reason));
			}
		}

		private void FireTemplateSaved(ITemplate visualizationTemplate)
		{
			var handler = TemplateSaved;
			if (handler == null) return;
			handler(this, new TemplateInfoEventArgs(visualizationTemplate));
		}

		private void OnDatabaseServiceConnectionSettingChanged(object sender, EventArgs e)
		{
			// Only DatabaseException is caught and logged as fatal. Any other exception from
			// Refresh propagates to the code that raised the connection event.
			try
			{
				Refresh();
			}
			catch (DatabaseException ex)
			{
				_logger.Fatal(ex);
			}
		}

		#region IDisposable Support

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Only detaches from the database service. A repeated call just repeats the unsubscribe,
		/// which has no effect.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing && _databaseService != null)
			{
				_databaseService.ConnectionSettingChanged -= OnDatabaseServiceConnectionSettingChanged;
			}
		}

		#endregion
	}
}
