#region Using Directives

using System.Windows.Forms;

#endregion

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.FileDialog
{
	/// <summary>
	/// The selected path has changed its state.
	/// </summary>
	/// <param name="sender">The file dialog.</param>
	/// <param name="filePath">The selected file path.</param>
	public delegate void PathChangedEventHandler(IWin32Window sender, string filePath);
}
