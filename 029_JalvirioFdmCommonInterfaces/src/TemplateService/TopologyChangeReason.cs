/*
 * Topology change reasons; some later members are aliases sharing an earlier member's value.
 */
namespace Jalvirio.Fdm.Common.Interfaces.TemplateService
{
	public enum TopologyChangeReason
	{
		Refresh,
		NodeMoved,
		NodeRenamed,
		FolderAdded,
		TemplateAdded,
		NodeRemoved,
		/// <summary>
		/// Create is 3 and CreateTemplate 4, the same as FolderAdded and TemplateAdded.
		/// </summary>
		Create = FolderAdded,
		CreateTemplate = TemplateAdded,
		NameChanged = 8,
		ReName = NodeRenamed,
		Remove = NodeRemoved,
		TopologyDeleted = 11,
		TopologyLoading = 12
	}
}
