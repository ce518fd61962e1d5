using System.ComponentModel;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.Resources.DataManagement;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Wizard;

namespace Jalvirio.Fdm.Application.Plugin.ReadDataOffline.Wizard
{
    /// <summary>
    /// Displays all necessary information while data handling is in progress.
    /// </summary>
    public class WorkingPage : WorkingPageBase
    {
        private readonly IActivity _activity;

        private IContainer components;

        #region Constructor

        /// <summary>
        /// Default constructor of the WorkingPage.
        /// </summary>
        /// <param name="activity"></param>
        public WorkingPage(IActivity activity) : base(activity)
        {
            InitializeComponent();

            _activity = activity;
        }
        #endregion Constructor

        #region Overrides

        /// <summary>
        /// Checks if the Close (X button at the Window) has been clicked.
        /// </summary>
        /// <param name="isForced">If true, the close was forced (most time due application or system exiting),
        /// so no matter what is to do actually it MUST be closed (any message asking for is senseless because it
        /// will not do what user wants to do with it).</param>
        /// <returns>FALSE if the user wants the work to go on, otherwise TRUE.</returns>
        public override bool CloseRequested(bool isForced)
        {
            if (!IsValid)
            {
                if (isForced)
                {
                    _activity.Cancel();
                }
                else
                {
                    DialogResult dialogResult = MessageBox.Show(this,
                                                                Resources.Str_ImportInProgressMBox,
                                                                Resources.Str_ReadDataFromMassStorage,
                                                                MessageBoxButtons.YesNo,
                                                                MessageBoxIcon.Question,
                                                                MessageBoxDefaultButton.Button2);

                    if (dialogResult == DialogResult.No)
                    {
                        return false; // Abort the dialog close because user wants working
                    }

                    if (dialogResult == DialogResult.Yes)
                    {
                        _activity.Cancel();
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Provides the string for the WizardPage header.
        /// </summary>
        /// <returns>The required header string.</returns>
        protected override string GetHeaderString()
        {
            return Resources.Str_WorkingPageHeader;
        }

        /// <summary>
        /// Releases the resources used by this page.
        /// </summary>
        /// <param name="disposing">TRUE if managed resources should be disposed.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion Overrides

        private void InitializeComponent()
        {
            components = new Container();
            AutoScaleMode = AutoScaleMode.Font;
        }
    }
}
