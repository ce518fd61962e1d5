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
		Create,
		CreateTemplate,
		NameChanged,
		ReName,
		Remove,
		TopologyDeleted,
		TopologyLoading
	}
}
