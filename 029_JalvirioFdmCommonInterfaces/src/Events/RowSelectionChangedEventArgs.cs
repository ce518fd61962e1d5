using System;

namespace Jalvirio.Fdm.Common.Interfaces.Events
{
    /// <summary>
    /// This class is used for the EventHandler.
    /// </summary>
    public class RowSelectionChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RowSelectionChangedEventArgs"/> class
        /// with the specified value.
        /// </summary>
        /// <param name="isSelected">if set to <c>true</c> something gets "selected".</param>
        public RowSelectionChangedEventArgs(bool isSelected)
        {
            IsSelected = isSelected;
        }

        /// <summary>
        /// Gets or sets a value indicating whether something gets "selected".
        /// </summary>
        /// <value>
        ///   <c>true</c> if something gets "selected"; otherwise, <c>false</c>.
        /// </value>
        public bool IsSelected { get; set; }
    }
}
