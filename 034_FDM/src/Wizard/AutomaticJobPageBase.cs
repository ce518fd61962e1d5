/*
 * Base wizard page for editing an automatic job. It connects the wizard's Save default button and
 * a save toolbar item to one save routine, which writes the job and then records an audit trail
 * event. The Save controls stay enabled only while the page is both valid and dirty. Activate,
 * when moving forward, finds the Save and Cancel buttons among those passed in, subscribes the
 * click handlers, loads the job and relabels Cancel as Close; Deactivate reverses this. Subclasses
 * provide Job, IsDirty, IsValid, LoadAutomaticJob and UpdatedAuditTrail.
 */
namespace Jalvirio.Fdm.Plugin.AutomaticPlugin.Wizard
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    using Jalvirio.Fdm.Common.Interfaces;
    using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
    using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
    using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
    using Jalvirio.Fdm.Common.Interfaces.DatabaseService.Automatic;
    using Jalvirio.Fdm.Common.Interfaces.Enums;
    using Jalvirio.Fdm.Common.Interfaces.Wizard;
    using Jalvirio.Fdm.Common.Resources.Automatic;
    using Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic;
    using Jalvirio.Shared.Logging;

    public class AutomaticJobPageBase : UserControl, IWizardPage, IAutomaticLastPage, IAutomaticClosePage
    {
        /// <summary>
        /// Raised through FirePageStateChanged to tell the wizard whether moving on to the next
        /// page is allowed.
        /// </summary>
        public event EventHandler<PageStateChangedEventArgs> PageStateChanged;

        /// <summary>
        /// This page's own toolbar collection, exposed through ToolBarItems; it is separate from
        /// the engine's ToolBarItems used by EnableDeleteButton.
        /// </summary>
        private readonly IToolBarItemCollection toolbarItems = new ToolBarItemCollection();
        private readonly EventLogger logger = EventLogger.Instance;

        protected AutomaticJobPageBase()
        {
        }

        /// <summary>
        /// Caches the engine and its WizardState. With the parameterless constructor both stay
        /// null, so every member that reads WizardState or WizardEngine needs this constructor.
        /// </summary>
        protected AutomaticJobPageBase(AutomaticWizardEngine engine)
            : this()
        {
            WizardEngine = engine;
            WizardState = engine.WizardState;
        }

        /// <summary>
        /// Must be assigned before Activate or Deactivate runs, because both set its Enabled
        /// without a null check.
        /// </summary>
        public ToolBarButtonInfo SaveToolbarItem { get; set; }

        protected EventLogger Logger
        {
            get
            {
                return logger;
            }
        }

        protected DefaultButton SaveButton { get; set; }
        protected DefaultButton CancelButton { get; set; }

        protected virtual IAutomaticJob Job { get; set; }
        protected AutomaticWizardEngine WizardEngine { get; private set; }
        protected AutomaticWizardState WizardState { get; private set; }


        /// <summary>
        /// Only raises the event when a handler is attached; allowNext is passed through unchanged.
        /// </summary>
        protected void FirePageStateChanged(bool allowNext)
        {
            if (PageStateChanged != null)
            {
                PageStateChanged(this, new PageStateChangedEventArgs(allowNext));
            }
        }

        protected virtual bool IsDirty { get; set; }

        protected virtual void LoadAutomaticJob()
        {
        }

        protected bool IsModifyAccessAllowed
        {
            get { return WizardState.AccessControlService.IsAllowed(PermissionType.AutomaticModifyActions); }
        }

        protected bool IsStartStopAccessAllowed
        {
            get { return WizardState.AccessControlService.IsAllowed(PermissionType.AutomaticStartStopActions); }
        }

        protected bool IsAccessLicensed
        {
            get
            {
                var licenseType = WizardState.AccessControlService.Licensing.CurrentLicense;
                // The license check combines the current license from the access control service
                // with the current Job.
                return AutomaticEntityHelper.Instance.IsAccessLicensed(Job, licenseType);
            }
        }

        protected void ShowUnsupportedDialog(IWin32Window owner)
        {
            AutomaticEntityHelper.Instance.ShowNotLicensedDialog(owner);
        }

        protected void UpdatePageState()
        {
            // Save is enabled only when both flags hold. For example, IsValid true with IsDirty
            // false leaves both the toolbar item and the button disabled.
            SaveToolbarItem.Enabled = SaveButton.Enabled = (IsValid && IsDirty);
        }

        protected void EnableDeleteButton(bool enabled)
        {
            // Toggles the engine's toolbar item at index 1, so that collection must hold at least
            // two items.
            WizardEngine.ToolBarItems[1].Enabled = enabled;
        }

        /// <summary>
        /// Keeps the first button of Cancel type. If there is none, CancelButton keeps its earlier
        /// value. The cast requires each match to be a concrete DefaultButton.
        /// </summary>
        protected void SetCancelButton(IEnumerable<IDefaultButton> defaultButtons)
        {
            foreach (var defaultButton in defaultButtons)
            {
                if (defaultButton.ButtonType == DefaultButtonType.Cancel)
                {
                    CancelButton = (DefaultButton)defaultButton;
                    return;
                }
            }
        }

        protected void ChangeCancelButton(bool toClose)
        {
            // Relabeling is skipped when no Cancel button has been found.
            if (CancelButton == null)
            {
                return;
            }

            CancelButton.Text = toClose 
                                    ? Common.Resources.SharedUserInterface.Resources.Str_Close 
                                    : Common.Resources.SharedUserInterface.Resources.Str_Cancel;
        }

        /// <summary>
        /// Saves the job first and then writes the audit event. An exception from either step shows
        /// an error box and returns false, so a failed audit write still leaves the job stored in
        /// the database.
        /// </summary>
        protected virtual bool SaveAutomaticJobChanges()
        {
            try
            {
                WizardState.DatabaseService.AutomaticDatabaseLayer.InsertOrUpdateAutomaticJob(Job);

                WizardState.AuditTrailService.CreateAuditTrailEvent(UpdatedAuditTrail);
                

                return true;
            }
            catch (Exception)
            {
                MessageBox.Show(
                    this,
                    Common.Resources.Automatic.Resources.StrDatabaseSaveError,
                    Common.Resources.Automatic.Resources.StrError,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }

            return false;
        }

        /// <summary>
        /// Null settings count as nothing to save and return true. A missing DatabaseService logs a
        /// fatal entry and returns false.
        /// </summary>
        protected bool SaveAutomaticSettings(IAutomaticServiceSettings settings)
        {
            if (settings == null)
            {
                return true;
            }

            if (WizardState.DatabaseService == null)
            {
                logger.Fatal("AutomaticJobBase v Error. Settings or DatabaseService == null");
                return false;
            }

            try
            {
                //if id is < 0 no automatic is in the database there is no need to change it
                if (settings.Id < 0)
                {
                    return true;
                }

                var automaticDbLayer = WizardState.DatabaseService.AutomaticDatabaseLayer;
                // Succeeds when the database layer returns a non-null result. Any exception is
                // logged and falls through to false.
                return automaticDbLayer.UpdateAutomaticSettings(settings) != null;
            }
            catch (Exception exception)
            {
                logger.Error(exception, "AutomaticJobBase SaveAutomaticSettings Database Error");
            }

            return false;
        }
        
        /// <summary>
        /// The default is Undefined; subclasses override it to choose the audit event type logged
        /// after a save.
        /// </summary>
        protected virtual AuditTrailEventType UpdatedAuditTrail
        {
            get { return AuditTrailEventType.Undefined; }
        }

        /// <summary>
        /// T selects the job type for the existence check. For example, a job whose Id is not
        /// stored and whose Activ is false returns false, while a stored job returns true whatever
        /// Activ is.
        /// </summary>
        protected bool IsSavingAllowed<T>()
        {
            if (Job == null)
            {
                return false;
            }

            var automaticDbLayer = WizardState.DatabaseService.AutomaticDatabaseLayer;
            if (automaticDbLayer.ExistsAutomaticJob<T>(Job.Id))
            {
                //that means that only data will be changed, not when the status changes as here
                return true;
            }

            //a new automatic can only be saved if it is marked as active!!
            if (Job.Activ)
            {
                return true;
            }

            return false;
        } 

        /// <summary>
        /// Casts each button before checking its type and subscribes only the first Save-type
        /// button.
        /// </summary>
        private void AddSaveButtonListener(IEnumerable<IDefaultButton> defaultButtons)
        {
            if (defaultButtons == null)
            {
                return;
            }

            DefaultButton button;
            foreach (var defaultButton in defaultButtons)
            {
                button = (DefaultButton)defaultButton;
                if (button.ButtonType == DefaultButtonType.Save)
                {
                    button.ButtonClick += OnSaveButtonClick;
                    return;
                }
            }
        }

        private void RemoveSaveButtonListener()
        {
            // Without a Save button there is no subscription to remove, so nothing is done.
            if (SaveButton == null)
            {
                return;
            }

            SaveButton.ButtonClick -= OnSaveButtonClick;
        }

        private void RemoveSaveToolBarItemListener()
        {
            if (SaveToolbarItem == null)
            {
                return;
            }

            SaveToolbarItem.ButtonClick -= OnSaveToolBarItemClick;
        }

        private void AddSaveToolBarItemListener()
        {
            if (SaveToolbarItem == null)
            {
                return;
            }

            SaveToolbarItem.ButtonClick += OnSaveToolBarItemClick;
        }

        private void SetSaveButton(IEnumerable<IDefaultButton> defaultButtons)
        {
            if (defaultButtons == null)
            {
                return;
            }

            DefaultButton button;
            foreach (var defaultButton in defaultButtons)
            {
                button = (DefaultButton)defaultButton;
                if (button.ButtonType == DefaultButtonType.Save)
                {
                    SaveButton = button;
                    return;
                }
            }
        }

        protected virtual void OnSaveToolBarItemClick(object sender, EventArgs e)
        {
            // The bool result of the save is ignored here and in OnSaveButtonClick; both routes
            // call the same save.
            SaveAutomaticJobChanges();
        }

        protected virtual void OnSaveButtonClick(object sender, EventArgs e)
        {
            SaveAutomaticJobChanges();
        }

        protected virtual void OnAutomaticTemplateIdsChanged(object sender, AutomaticReplaceTemplateIdsEventArgs evtArgs)
        {  
        }

        public IToolBarItemCollection ToolBarItems { get { return toolbarItems; } }

        public virtual void Deactivate()
        {
            // Unsubscribes both click routes before hiding the Save button and disabling the
            // toolbar item, then restores the Cancel label.
            RemoveSaveButtonListener();
            RemoveSaveToolBarItemListener();

            SaveToolbarItem.Enabled = SaveButton.Visible = false;
            ChangeCancelButton(false);
        }

        public virtual bool IsValid
        {
            get { return true; }
        }

        public UserControl Page
        {
            get { return this; }
        }

        public virtual void Activate(ICollection<IDefaultButton> defaultButtons, bool goForward)
        {
            // Going backward skips the lookups and reuses the buttons found on an earlier forward
            // activation.
            if (goForward)
            {
                // SaveButton has to be found here, before it is made visible below.
                SetSaveButton(defaultButtons);
                AddSaveButtonListener(defaultButtons);
                AddSaveToolBarItemListener();

                SaveButton.Visible = true;

                // The job is loaded before the enabled state is computed at the end, because
                // IsValid and IsDirty in subclasses may depend on it.
                LoadAutomaticJob();
                SetCancelButton(defaultButtons);
                ChangeCancelButton(true);
            }
            SaveToolbarItem.Enabled = SaveButton.Enabled = (IsValid && IsDirty);
        }

        public virtual string HeaderString { get; set; }

        public virtual void Close(bool isForced)
        {}
    }
}
