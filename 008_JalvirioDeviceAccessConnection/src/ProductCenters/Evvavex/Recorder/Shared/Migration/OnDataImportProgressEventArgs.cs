using System;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration
{
	/// <summary>
	/// Definition of OnDataImportProgressEventArgs.
	/// </summary>
	public class OnDataImportProgressEventArgs : EventArgs
	{
		/// <summary>
		/// Gets and sets the path.
		/// </summary>
		public String Path { get; set; }

		/// <summary>
		/// Gets and sets the progress.
		/// </summary>
		public double Progress { get; set; }

	}
}
