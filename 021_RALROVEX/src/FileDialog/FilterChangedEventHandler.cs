#region Using Directives

using System.Windows.Forms;

#endregion

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.FileDialog
{
	/// <summary>
	/// The filter of the file dialog has changed its state.
	/// </summary>
	/// <param name="sender">The file dialog.</param>
	/// <param name="index">The filter index.</param>
	public delegate void FilterChangedEventHandler(IWin32Window sender, int index);
}
