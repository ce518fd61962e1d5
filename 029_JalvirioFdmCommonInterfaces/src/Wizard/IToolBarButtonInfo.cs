namespace Jalvirio.Fdm.Common.Interfaces.Wizard
{
	using System;
	using System.Drawing;

	/// <summary>
	/// Provides information about a button in a tool bar. The object is being used
	/// to switch buttons on and off in case of changes of the state.
	/// </summary>
	public interface IToolBarButtonInfo : IToolbarItem
	{
		#region Events
		/// <summary>
		/// Occurs when Checked or Visible property changed and the UI has to be updated.
		/// </summary>
		event EventHandler<ToolBarButtonChangedEventArgs> ButtonStateChanged;

		/// <summary>
		/// Signals the UI that the current button wants to be unchecked.
		/// </summary>
		event EventHandler<EventArgs> ResetCheckStateButtonRaised;
		#endregion Events

		#region Properties
		bool Visible { get; set; }

		string TooltipText { get; set; }

		Image Image { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="Jalvirio.Fdm.Common.Interfaces.Wizard.IToolBarButtonInfo"/> uses the checked property
		/// to show the check state as border on the button.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if show check state; otherwise, <c>false</c>.
		/// </value>
		bool ShowCheckState { get; set; }
		#endregion Properties

		#region Operations
		void OnButtonClick();

		/// <summary>
		/// Resets the state of the check button.
		/// </summary>
		void ResetCheckStateButton();

		#endregion Operations
	}
}
