/*
 * Form that shows the log file named by the controller, with one numbered line per file line. It
 * loads once when shown. After that, it reloads and scrolls to the end when a FileSystemWatcher
 * reports a change, at most once per 30 seconds. Synchronized methods lock on the form instance,
 * so watcher reloads and the initial load never overlap. Closing the form detaches the watcher
 * handler.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Automatic.TrayIconApplication.Forms
{
	public partial class FdmTrayIconEventLog : Form
	{
		#region Enums

		public enum LogLevels
		{
			None,

			Info,

			Warn,

			Error,

			Fatal,

			/// <summary>
			/// Used for debugging only.
			/// </summary>
			Debug
		}

		#endregion

		#region Properties...

		private readonly EventLogger logger = EventLogger.GetLogger("FdmWindowsLogger");
		/// <summary>
		/// Time of the last reload. It is set when the watcher starts, so changes during the first
		/// 30 seconds are ignored.
		/// </summary>
		private DateTime lastLogViewUpdate = DateTime.MinValue;
		private FileSystemWatcher watchFile;

		#endregion Properties...

		#region Constructors and Initlialisers...

		public FdmTrayIconEventLog()
		{
			InitializeComponent();
			InitializeUI();
			InitializeFileWatcher();
		}

		private void InitializeUI()
		{
			Text = string.Format(Jalvirio.Fdm.Automatic.Resources.Text.TxtKeyDialogText, EH.Fdm.Common.Branding.Properties.Resources.ApplicationName);
			Icon = EH.Fdm.Common.Branding.Properties.Resources.ApplicationIcon16x16;
		}

		private void InitializeFileWatcher()
		{
			lastLogViewUpdate = DateTime.Now;
			string logFilePath = FdmTrayIconController.Instance.LogFilePath;
			watchFile = new FileSystemWatcher(Path.GetDirectoryName(logFilePath), Path.GetFileName(logFilePath)) { EnableRaisingEvents = true };
			watchFile.Changed += OnFileChanged;
		}

		#endregion Constructors and Initlialisers...

		[MethodImpl(MethodImplOptions.Synchronized)]
		private void LoadEventLog(bool goToEnd)
		{
			try
			{
				string logFilePath = FdmTrayIconController.Instance.LogFilePath;
				if (!File.Exists(logFilePath))
				{
					// Watcher events arrive off the UI thread, so control updates are marshalled
					// through Invoke.
					richTextBox1.Invoke(new MethodInvoker(() =>
					{
						richTextBox1.Clear();
						richTextBox1.Text = Jalvirio.Fdm.Automatic.Resources.Text.TxtKeyNotLogEntriesAvailable;
					}));
					return;
				}

				richTextBox1.Invoke(new MethodInvoker(() =>
				{
					richTextBox1.Clear();
					richTextBox1.Text = "";
					richTextBox1.Refresh();
					richTextBox1.Update();
					if (File.Exists(logFilePath))
					{
						string[] lines = File.ReadAllLines(logFilePath);
						if (lines == null)
						{
							return;
						}
						int lineNumber = 0;
						foreach (string line in lines)
						{
							// Numbering starts at zero, so a file whose first line is Start shows
							// "0 - Start".
							richTextBox1.AppendText(string.Format("{0} - {1}\n", lineNumber++, line));
						}
					}
					if (goToEnd)
					{
						// Placing the caret after the last character and scrolling to it brings
						// the newest entries into view.
						richTextBox1.SelectionLength = 0;
						richTextBox1.SelectionStart = richTextBox1.Text.Length;
						richTextBox1.ScrollToCaret();
					}
				}));
			}
			catch (Exception exc)
			{
				logger.Error("FdmTrayIconEventLog.LoadEventLog Error. Message: {0}", exc.Message);
			}
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		private void OnFileChanged(object sender, FileSystemEventArgs e)
		{
			if (e.ChangeType == WatcherChangeTypes.Changed)
			{
				// Changes inside the 30-second window are dropped, not queued. A change 10 seconds
				// after a reload leaves the view unchanged until a later change arrives.
				if (DateTime.Now.Subtract(lastLogViewUpdate) > new TimeSpan(0, 0, 30))
				{
					lastLogViewUpdate = DateTime.Now;
					LoadEventLog(true);
				}
			}
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		private void FdmTrayIconEventLog_Load(object sender, EventArgs e)
		{
			LoadEventLog(false);
		}

		private void FdmTrayIconEventLog_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (watchFile != null)
			{
				// Unsubscribing stops further reloads into a form that is closing.
				watchFile.Changed -= OnFileChanged;
			}
		}
	}
}
