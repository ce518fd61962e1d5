#region Using Directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Jalvirio.Fdm.Common.Interfaces.Events;

using Infragistics.Win.UltraWinExplorerBar;

#endregion Using Directives

namespace Jalvirio.Fdm.Common.SharedUserInterfaces
{
	/// <summary>
	/// Manages the windows of the main application.
	/// </summary>
	public interface IWindowManager
	{
		/// <summary>
		/// Raised when opening the data management is requested.
		/// </summary>
		event EventHandler<EventArgs> OpenDataManagementRequest;

		/// <summary>
		/// Raised when the visibility of the task pane changed.
		/// </summary>
		event EventHandler<EventArgs> TaskPaneVisibleChanged;

		/// <summary>
		/// Adds a docking window.
		/// </summary>
		/// <param name="title">The window title.</param>
		/// <param name="control">The hosted control.</param>
		/// <param name="initialStyle">The initial dock style.</param>
		/// <param name="tabImage">The tab image.</param>
		/// <returns>The created docking window.</returns>
		DockingWindow AddDockWindow(string title, Control control, DockWindowStyles initialStyle, Image tabImage);

		/// <summary>
		/// Adds a docking window at the first position.
		/// </summary>
		/// <param name="title">The window title.</param>
		/// <param name="control">The hosted control.</param>
		/// <param name="initialStyle">The initial dock style.</param>
		/// <param name="tabImage">The tab image.</param>
		/// <returns>The created docking window.</returns>
		DockingWindow AddDockWindowAtFirstPosition(string title, Control control, DockWindowStyles initialStyle, Image tabImage);

		/// <summary>
		/// Gets the explorer bar group of a task pane group.
		/// </summary>
		/// <param name="taskPaneGroup">The task pane group.</param>
		/// <returns>The explorer bar group.</returns>
		UltraExplorerBarGroup GetTaskPaneGroup(TaskPaneGroup taskPaneGroup);

		/// <summary>
		/// Removes a task pane group.
		/// </summary>
		/// <param name="taskPaneGroup">The task pane group.</param>
		void RemoveTaskPaneGroup(TaskPaneGroup taskPaneGroup);

		/// <summary>
		/// Gets whether a task pane group exists.
		/// </summary>
		/// <param name="taskPaneGroup">The task pane group.</param>
		/// <returns><c>True</c> if the group exists; otherwise, <c>False</c>.</returns>
		bool ExistsTaskPaneGroup(TaskPaneGroup taskPaneGroup);

		/// <summary>
		/// Gets or sets whether the task pane is visible.
		/// </summary>
		bool TaskPaneVisible { get; set; }

		/// <summary>
		/// Gets or sets whether the status bar is visible.
		/// </summary>
		bool StatusbarVisible { get; set; }

		/// <summary>
		/// Gets the task pane.
		/// </summary>
		TaskPaneView TaskPane { get; }

		/// <summary>
		/// Gets the main window.
		/// </summary>
		Form MainWindow { get; }

		/// <summary>
		/// Gets the object used for invoking on the UI thread.
		/// </summary>
		ISynchronizeInvoke InvokeObject { get; }

		/// <summary>
		/// Requests opening the data management view.
		/// </summary>
		void OpenDataManagementViewRequest();

		/// <summary>
		/// Closes all open windows.
		/// </summary>
		/// <returns><c>True</c> if all windows were closed; otherwise, <c>False</c>.</returns>
		bool CloseAllOpenWindows();

		/// <summary>
		/// Forces closing of any window.
		/// </summary>
		void ForceClosingOfAnyWindow();

		/// <summary>
		/// Closes the open window with the given key.
		/// </summary>
		/// <param name="key">The window key.</param>
		void CloseOpenWindow(string key);

		/// <summary>
		/// Gets whether the window with the given key is open.
		/// </summary>
		/// <param name="key">The window key.</param>
		/// <returns><c>True</c> if the window is open; otherwise, <c>False</c>.</returns>
		bool IsWindowOpen(string key);

		/// <summary>
		/// Brings the window with the given key to front.
		/// </summary>
		/// <param name="key">The window key.</param>
		void BringWindowToFront(string key);

		/// <summary>
		/// Tries to close the main window.
		/// </summary>
		void TryCloseMainWindow();

		/// <summary>
		/// Shows or hides the menu entries.
		/// </summary>
		/// <param name="isDisplayed">Whether the menu entries are displayed.</param>
		/// <returns>The result of the operation.</returns>
		bool DisplayMenuEntries(bool isDisplayed);

		/// <summary>
		/// Sends a progress.
		/// </summary>
		/// <param name="progress">The progress value.</param>
		/// <param name="sender">The sender id.</param>
		void SendProgress(int progress, Guid sender);

		/// <summary>
		/// Sends a progress with a text.
		/// </summary>
		/// <param name="progress">The progress value.</param>
		/// <param name="sender">The sender id.</param>
		/// <param name="text">The progress text.</param>
		void SendProgress(int progress, Guid sender, string text);

		/// <summary>
		/// Sends a progress.
		/// </summary>
		/// <param name="args">The progress arguments.</param>
		void SendProgress(ProgressEventArgs args);
	}
}
