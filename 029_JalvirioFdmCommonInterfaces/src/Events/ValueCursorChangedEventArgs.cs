using System;

namespace Jalvirio.Fdm.Common.Interfaces.Events
{
    /// <summary>
    /// Event arguments class for value cursor changed for measurement data access.
    /// </summary>
    public class ValueCursorChangedEventArgs:EventArgs
    {
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="timeStamp">The timestamp of the value.</param>
		public ValueCursorChangedEventArgs(DateTime timeStamp)
		{
			TimeStamp = timeStamp;
		}

		/// <summary>
		/// The timestamp of the value.
		/// </summary>
		public DateTime TimeStamp {
            get; private set;
        }
    }
}
