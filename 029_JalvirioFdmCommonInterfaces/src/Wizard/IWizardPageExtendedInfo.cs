namespace Jalvirio.Fdm.Common.Interfaces.Wizard
{
	using System;

	public interface IWizardPageExtendedInfo
	{
		event EventHandler<EventArgs> ExtendedHeaderChanged;

		/// <summary>
		/// Information whether the horizontal scrollbar in the extended header text field should be displayed.
		/// </summary>
		bool ShowHorizontalScrollbar { get; }

		string ExtendedText { get; }

		string ExtendedTitle { get; }
	}
}
