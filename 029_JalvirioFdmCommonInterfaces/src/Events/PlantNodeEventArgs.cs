using System;

namespace Jalvirio.Fdm.Common.Interfaces.Events
{
    /// <summary>
    /// Event arguments for a Plant Navigator event.
    /// </summary>
    public class PlantNodeEventArgs : EventArgs
    {
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="node">A plant topology node.</param>
		public PlantNodeEventArgs(IPlantNode node)
		{
			Node = node;
		}

		/// <summary>
		/// Gets the corresponding plant node.
		/// </summary>
		public IPlantNode Node { get; private set; }
	}
}
