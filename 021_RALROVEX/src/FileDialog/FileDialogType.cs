namespace Jalvirio.Fdm.Common.SharedUserInterfaces.FileDialog
{
	/// <summary>
	/// The type of a file dialog.
	/// </summary>
	public enum FileDialogType
	{
		OpenFileDlg = 0,

		SaveFileDlg = 1
	}
}
