namespace Jalvirio.Fdm.Common.SharedUserInterfaces
{
	/// <summary>
	/// A window which can be closed by the window manager.
	/// </summary>
	public interface IClosingWindow
	{
		/// <summary>
		/// Gets the unique identifier of the window.
		/// </summary>
		string UUID { get; }
	}
}
