namespace Jalvirio.Fdm.Common.Interfaces.Wizard
{
	using System.Drawing;

	/// <summary>
	/// Provides the interface for a wizard engine.
	/// </summary>
	/// <seealso cref="Jalvirio.Fdm.Common.Interfaces.Wizard.IWizardPage"/>
	public interface IWizardEngine
	{
		/// <summary>
		/// Gets the tool bar collection that should be displayed. This collection also represents
		/// its <see cref="Jalvirio.Fdm.Common.Interfaces.Wizard.IToolBarButtonInfo.Visible"/>
		/// and <see cref="Jalvirio.Fdm.Common.Interfaces.Wizard.IToolBarButtonInfo.Image"/> property
		/// so you can also customize the appearance of buttons.
		/// </summary>
		/// <value>The tool bar items.</value>
		IToolBarItemCollection ToolBarItems { get; }

		/// <summary>
		/// Gets an image that is a part of the title bar of the wizard.
		/// </summary>
		/// <value>The header image.</value>
		Image HeaderImage { get; }

		/// <summary> 
		/// Returns true, if the next() operation can be called without problems.
		/// </summary> 
		bool NextPageAvailable { get; }

		/// <summary> 
		/// Returns true, if the previous() operation can be called without problems.
		/// </summary> 
		bool PreviousPageAvailable { get; }

		/// <summary> 
		/// The max page size of all <see cref="Jalvirio.Fdm.Common.Interfaces.Wizard.IWizardPage.Page"/>
		/// available in this engine. This is used for resizing the wizard dialog to look good without
		/// horizontal scrollbars.
		/// </summary> 
		Size MaxPageSize { get; }

		#region Operations
		/// <summary>
		/// Call this method to initialize the engine so it will be ready to use. After a call of this method
		/// the engine should set <see cref="Jalvirio.Fdm.Common.Interfaces.Wizard.IWizardHost.RequestClose"/> event
		/// when it has finished its work.
		/// </summary>
		/// <returns>the first page to display</returns>
		IWizardPage Initialize(IWizardHost wizardHost);

		IWizardPage NextPage();

		IWizardPage PreviousPage();

		/// <summary>
		/// The host should call this method to initiate a help request in an engine.
		/// Hosts provide the ? button in it's title bar. 
		/// </summary>
		void HelpRequest();
		#endregion Operations
	}
}
