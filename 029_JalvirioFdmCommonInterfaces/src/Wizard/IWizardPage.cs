namespace Jalvirio.Fdm.Common.Interfaces.Wizard
{
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;

	public interface IWizardPage
	{
		IToolBarItemCollection ToolBarItems { get; }

		#region Operations
		void Activate(ICollection<IDefaultButton> defaultButtons, bool forward);

		void Deactivate();

		string HeaderString { get; }

		/// <summary>
		/// Gets the user control that should be displayed in the wizard.
		/// </summary>
		/// <value>The page.</value>
		UserControl Page { get; }

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="IWizardPage"/> is valid.
		/// For example after user input to indicate wrong user input.
		/// </summary>
		/// <value><c>true</c> if valid; otherwise, <c>false</c>.</value>
		bool IsValid { get; }
		#endregion Operations

		#region Events
		event EventHandler<PageStateChangedEventArgs> PageStateChanged;
		#endregion
	}
}
