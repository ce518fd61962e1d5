using System.Collections.Generic;



namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Configuration
{
	/// <summary>
	/// List of device limits
	/// </summary>
	public sealed class MemographMLimitList : List<MemographMLimit>, System.ICloneable
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public MemographMLimitList()
		{}

		/// <summary>
		/// Copy Constructor
		/// </summary>
		/// <param name="orig">Object to copy</param>
		private MemographMLimitList(MemographMLimitList orig)
		{
			orig.ForEach(limit => this.Add(limit.Clone() as MemographMLimit));
		}

		/// <summary>
		/// Returns the copy of MemographMLimitList
		/// </summary>
		/// <returns>MemographMLimitList copy</returns>
		public object Clone()
		{
			return new MemographMLimitList(this);
		}
	}
}
