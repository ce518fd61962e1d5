using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.Resources.DataManagement;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Wizard;
using System.Windows.Forms;

namespace Jalvirio.Fdm.Plugin.DataManagementPlugin.MergeConfigurationsWizard
{
    public class MergingPage : WorkingPageBase
    {
        #region Fields

        private System.ComponentModel.IContainer components;

        #endregion

        #region Properties

        public IActivity Activity { get; private set; }

        #endregion

        #region Constructors

        public MergingPage(IActivity activity)
            : base(activity)
        {
            InitializeComponent();
            Activity = activity;
        }
        #endregion

        #region Overloaded Methods

        protected override string GetHeaderString()
        {
            return Resources.Str_MergingConfigurations;
        }

        public override bool CloseRequested(bool isForced)
        {
            if (IsValid == false)
            {
                DialogResult res = DialogResult.Yes;
                if (isForced == false)
                {
                    res = MessageBox.Show(this,
                        Resources.Str_MergingConfigurationsInProgress,
                        Resources.Str_Merging,
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Warning,
                        MessageBoxDefaultButton.Button2);
                }

                if (res == DialogResult.No)
                {
                    return false;
                }
                if (res == DialogResult.Yes)
                {
                    // cancel the activity
                    Activity.Cancel();
                }
            }

            return true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            AutoScaleMode = AutoScaleMode.Font;
        }
        #endregion
    }
}
