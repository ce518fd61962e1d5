using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.Resources.Automatic;
using Jalvirio.Shared.Logging;
using System.IO;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;

namespace Jalvirio.Fdm.Plugin.AutomaticPlugin.Wizard
{
    /// <summary>
    /// This class adds a new Page for showing the Windows Service Log Data.
    /// </summary>
    [ToolboxItem(false)]
    public partial class AutomaticEventLogPage : UserControl, IWizardPage, IAutomaticLastPage
    {
        private readonly EventLogger logger = EventLogger.Instance;
        private readonly IToolBarItemCollection m_toolbarItems = new ToolBarItemCollection();
        private DateTime lastLogViewUpdate = DateTime.MinValue;
        private FileSystemWatcher watchFile;

        /// <summary>
        /// constructor where engine and wizardstate are copied to local membervariables and user interface is assigned to the Wizard plugin.
        /// </summary>
        /// <param name="engine">Wizard engine</param>
        public AutomaticEventLogPage(AutomaticWizardEngine engine)
        {
            InitializeComponent();
            WizardEngine = engine;
            WizardState = engine.WizardState;
            InitializeUI();
            InitializeFileWatcher();
        }

        private void InitializeUI()
        {
            eventLogLabel.Text = String.Format(Resources.StrAutomaticEventPageLabel, LogFilePath);
            eventLogGroupBox.Text = Resources.StrAutomaticEventPageGroupBox;
        }

        private void InitializeFileWatcher()
        {
            lastLogViewUpdate = DateTime.Now;
            watchFile = new FileSystemWatcher(Path.GetDirectoryName(LogFilePath), Path.GetFileName(LogFilePath))
            {
                EnableRaisingEvents = true
            };
        }

        private void WatchFileChanged(object sender, FileSystemEventArgs e)
        {
            if (e.ChangeType == WatcherChangeTypes.Changed)
            {
                if (DateTime.Now.Subtract(lastLogViewUpdate) > new TimeSpan(0, 0, 30))
                {
                    lastLogViewUpdate = DateTime.Now;
                    LoadEventLog(true);
                }
            }
        }

        private DefaultButton CancelButton { get; set; }

        private void SetCancelButton(System.Collections.Generic.IEnumerable<IDefaultButton> defaultButtons)
        {
            foreach (var b in defaultButtons)
            {
                if (b.ButtonType == DefaultButtonType.Cancel)
                {
                    CancelButton = (DefaultButton)b;
                    return;
                }
            }
        }

        private void ChangeCancelButton(bool toClose)
        {
            if (CancelButton == null)
                return;
            CancelButton.Text = toClose ? Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources.Str_Close : Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources.Str_Cancel;
        }

        private string LogPath
        {
            get
            {
                return PathUtilities.GetSavePath(EH.Fdm.Common.Branding.Properties.Resources.DbConfigPath);
            }
        }

        private string LogFilePath
        {
            get
            {
                return Path.Combine(LogPath, "WindowsServiceLog.txt");
            }
        }

        /// <summary>
        /// Loads the entries from the event log and updates the event log text box.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void LoadEventLog(bool gotToEnd)
        {
            try
            {
                if (eventLogTextBox.IsDisposed || !eventLogTextBox.IsHandleCreated) return;
                if (!File.Exists(LogFilePath))
                    eventLogTextBox.Invoke(new MethodInvoker(() =>
                                               {
                                                   eventLogTextBox.Clear();
                                                   eventLogTextBox.Text = Resources.StrAutomaticEventLogEmptyMessage;
                                               }));
                else
                    eventLogTextBox.BeginInvoke(new MethodInvoker(() =>
                                                           {
                                                               eventLogTextBox.Clear();
                                                               eventLogTextBox.Text = string.Empty;
                                                               eventLogTextBox.Refresh();
                                                               eventLogTextBox.Update();
                                                               if (File.Exists(LogFilePath))
                                                               {
                                                                   string[] lines;
                                                                   try
                                                                   {
                                                                       lines = File.ReadAllLines(LogFilePath);
                                                                   }
                                                                   catch (Exception ex)
                                                                   {
                                                                       logger.Error("AutomaticEventLogPage.LoadEventLog Error. Message: {0}", ex.Message);
                                                                       return;
                                                                   }
                                                                   if (lines == null || lines.Length <= 0)
                                                                   {
                                                                       eventLogTextBox.Text = Resources.StrAutomaticEventLogEmptyMessage;
                                                                       return;
                                                                   }
                                                                   else
                                                                   {
                                                                       int counter = 0;
                                                                       for (int i = 0; i < lines.Length; i++)
                                                                           eventLogTextBox.AppendText(String.Format("{0} - {1}\n", counter++, lines[i]));
                                                                   }
                                                               }
                                                               if (gotToEnd)
                                                               {
                                                                   eventLogTextBox.SelectionLength = 0;
                                                                   eventLogTextBox.SelectionStart = eventLogTextBox.Text.Length;
                                                                   eventLogTextBox.ScrollToCaret();
                                                               }
                                                           }));
            }
            catch (Exception ex)
            {
                logger.Error("AutomaticEventLogPage.LoadEventLog Error. Message: {0}", ex.Message);
            }
        }

        #region IWizardPage im

        /// <summary>
        /// Fires when the state of the page has changed (e.g. from valid to invalid or from allow next to disallow next).
        /// </summary>
        public event EventHandler<PageStateChangedEventArgs> PageStateChanged;

        /// <summary>
        /// Gets the collection of tool bar items which have to be shown in the wizard main tool bar if this page is activated.
        /// </summary>
        /// <value>The tool bar items.</value>
        public IToolBarItemCollection ToolBarItems
        {
            get { return m_toolbarItems; }
        }

        /// <summary>
        /// Called when this page was de-activated. Use this method to deregister any events or perform similar actions.
        /// </summary>
        public virtual void Deactivate()
        {
            ChangeCancelButton(false);
            if (watchFile != null)
                watchFile.Changed -= WatchFileChanged;
        }

        /// <summary>
        /// Gets a value indicating whether is valid. Located inside the class: AutomaticEventLogPage 
        /// </summary>
        /// <value><c>true</c> if this instance is valid; otherwise, <c>false</c>.</value>
        public bool IsValid
        {
            get { return true; }
        }

        /// <summary>
        /// UI-Control for the wizard-plugin
        /// </summary>
        public UserControl Page
        {
            get { return this; }
        }

        /// <summary>
        /// Object which is running this wizard
        /// </summary>
        public AutomaticWizardEngine WizardEngine {get; private set;}

        /// <summary>
        /// The current data which is displayed inside the wizard.
        /// </summary>
        public AutomaticWizardState WizardState {get; private set;}

        #endregion

        private void FirePageStateChanged(bool allowNext)
        {
            if (PageStateChanged != null)
                PageStateChanged(this, new PageStateChangedEventArgs(allowNext));
        }

        /// <summary>
        /// Activate the Wizard and all UI controls.
        /// </summary>
        /// <param name="defaultButtons">All toolbar buttons</param>
        /// <param name="goForward">Allow to go forwards</param>
        public void Activate(System.Collections.Generic.ICollection<IDefaultButton> defaultButtons, bool goForward)
        {
            if (goForward)
            {
                LoadEventLog(false);
                SetCancelButton(defaultButtons);
                ChangeCancelButton(true);
                if (watchFile != null)
                    watchFile.Changed += WatchFileChanged;
            }
            FirePageStateChanged(true);
        }

        /// <summary>
        /// returns the page name.
        /// </summary>
        public string HeaderString
        {
            get { return string.Format(Resources.StrStepOf, AutomaticWizardEngine.STEP_THREE, 3, Resources.StrAutomaticEventPageHeader); }
        }
    }
}
