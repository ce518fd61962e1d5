/*
 * Wizard page that configures an automatic binary export job and an automatic delete job through
 * two job controls. Both controls read from and write back to a shared ExportWizardState. On
 * forward activation the page initializes both controls from the state, using the first selected
 * device, and copies their jobs into the state. It then sets modify and start/stop access from
 * permissions combined with the job license. It also registers once for the parent form's Closing
 * event and warns when the binary job is unlicensed. Reading IsValid pushes dirty flags and
 * service settings into the state before it reports whether both controls are valid. HeaderString
 * picks the step numbers according to the file type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic;
using Str = Jalvirio.Fdm.Common.Resources.Export.Resources;
using Jalvirio.Fdm.Common.Resources.Automatic;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Plugin.Export.Wizard
{
    [ToolboxItem(false)]
    public partial class AutomaticBinaryPage : UserControl, IWizardPage
    {
        #region Events
        public event EventHandler<PageStateChangedEventArgs> PageStateChanged;
        #endregion

        #region Readonly values
        /// <summary>
        /// Set only by the parameterized constructor; the members that read it require that
        /// constructor to have been used.
        /// </summary>
        private readonly ExportWizardState wizardState;
        private readonly EventLogger logger = EventLogger.Instance;
        /// <summary>
        /// Created once and returned by ToolBarItems; nothing on this page adds items to it.
        /// </summary>
        private readonly IToolBarItemCollection m_toolbarItems = new ToolBarItemCollection();
        #endregion

        #region Constructors
        public AutomaticBinaryPage()
        {
            InitializeComponent();
        }

        public AutomaticBinaryPage(ExportWizardState wizardState) : this()
        {
            this.wizardState = wizardState;
            InitializeUI();
        }
        #endregion

        #region Private methods
        private void InitializeUI()
        {
           InitializeUICulture();
        }

        private void InitializeUICulture()
        {
          binaryGroupBox.Text = Jalvirio.Fdm.Common.Resources.Automatic.Resources.StrBinaryGroupBox;
          deleteGroupBox.Text = Jalvirio.Fdm.Common.Resources.Automatic.Resources.StrDeleteGroupBox;
       }

        /// <summary>
        /// Set once the Closing handler is attached, so repeated forward activations never attach
        /// it twice.
        /// </summary>
        private Boolean ExistsClosingListener { get; set; }

       private Boolean IsModifyAccessAllowed
        {
            get
            {
                return wizardState.AccessControlService.IsAllowed(PermissionType.ExportAutomatic);
            }
        }

        private Boolean IsStartStopAccessAllowed
        {
            get
            {
                return wizardState.AccessControlService.IsAllowed(PermissionType.ExportAutomaticJobControl);
            }
        }

        /// <summary>
        /// Checks the license for the given job, separately from user permissions; Activate
        /// requires both.
        /// </summary>
        private bool IsAllowedLicensed(AutomaticJobBase job)
        {
            var license = wizardState.AccessControlService.Licensing.CurrentLicense;
            return AutomaticEntityHelper.Instance.IsAccessLicensed(job, license);
        }

        private static void ShowUnsupportedDialog(IWin32Window owner)
        {
            AutomaticEntityHelper.Instance.ShowNotLicensedDialog(owner);
        }

        /// <summary>
        /// Releases the binary export job control when the surrounding form closes.
        /// </summary>
        private void AutomaticExcelPage_Closing(object sender, CancelEventArgs e)
        {
            automaticBinaryExportJobControl.Release();
        }
        #endregion

        #region IWizardPage implementation

        public IToolBarItemCollection ToolBarItems
        {
            get
            {
                return m_toolbarItems;
            }
        }

        public virtual void Deactivate()
        {
        }

        public bool IsValid
        {
            get
            {
                // Reading this property has side effects: every read copies both controls' dirty
                // flags into the wizard state.
                wizardState.IsBinaryExportDirty = automaticBinaryExportJobControl.IsDirty;
                wizardState.IsDeleteValuesDirty = automaticDeleteJobControl.IsDirty;
                // Service settings reach the state only when the network identity is valid, so
                // invalid settings never overwrite earlier ones.
                if (automaticBinaryExportJobControl.IsNetworkIdentityValid())
                {
                    wizardState.AutomaticServiceSettings = automaticBinaryExportJobControl.ServiceSettings;
                }
                return automaticDeleteJobControl.IsValid && automaticBinaryExportJobControl.IsValid;
            }
        }

        public UserControl Page
        {
            get
            {
                return this;
            }
        }

        private void FirePageStateChanged(Boolean allowNext)
        {
            if (PageStateChanged != null)
            {
                PageStateChanged(this, new PageStateChangedEventArgs(allowNext));
            }
        }

        public void Activate(ICollection<IDefaultButton> defaultButtons, Boolean goForward)
        {
            // Daten an Seite übergeben, die hierher gesprungen wird
            if (goForward)
            {
                // Runs only when moving forward, so stepping back onto this page keeps the
                // controls as they are. At least one device must be selected, since index 0 is
                // read.
                automaticBinaryExportJobControl.Initialize(wizardState.DatabaseService, wizardState.SelectedDevices[0], wizardState.OptionService ,wizardState.TimeSlots, wizardState.FileName, wizardState.FilePath);
                automaticDeleteJobControl.Initialize(wizardState.DatabaseService, wizardState.SelectedDevices[0], wizardState.TimeSlots);

                // Definierten Job in den State übernehmen
                wizardState.BinaryJobSettings = automaticBinaryExportJobControl.Job;
                wizardState.DeleteJobSettings = automaticDeleteJobControl.Job;

                // Determine the access
                automaticBinaryExportJobControl.SetModifyAccess(this.IsModifyAccessAllowed && this.IsAllowedLicensed(automaticBinaryExportJobControl.Job));
                // Access needs both the permission and the license. For example, a user with the
                // ExportAutomaticJobControl permission still gets no start/stop access when the
                // job is unlicensed.
                automaticBinaryExportJobControl.SetStartStopAccess(this.IsStartStopAccessAllowed && this.IsAllowedLicensed(automaticBinaryExportJobControl.Job));
                automaticDeleteJobControl.SetModifyAccess(this.IsModifyAccessAllowed && this.IsAllowedLicensed(automaticDeleteJobControl.Job));
                automaticDeleteJobControl.SetStartStopAccess(this.IsStartStopAccessAllowed && this.IsAllowedLicensed(automaticDeleteJobControl.Job));

               // Register for the closing event of the surrounding form.
               if (ParentForm != null && !ExistsClosingListener)
               {
                  // If ParentForm is null on this activation, the flag stays false, so a later
                  // forward activation can still subscribe.
                  ExistsClosingListener = true;
                  ParentForm.Closing += AutomaticExcelPage_Closing;
               }

               // When the binary export job is not supported for the current license.
               if (!IsAllowedLicensed(automaticBinaryExportJobControl.Job))
               {
                  // The dialog appears on every forward activation while the binary job stays
                  // unlicensed.
                  ShowUnsupportedDialog(this);
               }
            }
            // Buttons werden aktiviert/deaktiviert
            FirePageStateChanged(true);
        }

        public String HeaderString
        {
            get
            {
                // The step numbers formatted into the common title depend on the file type: Binary
                // gives 5 and 6, and any other type gives 7 and 8. The automatic title is appended
                // in both cases.
                if (wizardState.FileType != FileFormatType.Binary)
                {
                    return 
                        String.Format(CultureInfo.InvariantCulture, Str.Str_Title_CommonSteps, 7, 8) + Str.Str_Title_Automatic;
                }

                else
                {
                    return
                        String.Format(CultureInfo.InvariantCulture, Str.Str_Title_CommonSteps, 5, 6) + Str.Str_Title_Automatic;
                }
            }
        }
        #endregion

    }
}
