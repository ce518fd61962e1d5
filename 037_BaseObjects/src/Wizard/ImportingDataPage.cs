/*
 * Wizard page shown while the import activity runs; it builds on WorkingPageBase with the activity
 * and the shared ImportWizardState. Its header depends on the file format in the state. While the
 * page reports itself invalid, CloseRequested cancels the activity on a forced close. On a normal
 * close it first asks the user, and answering No refuses the close.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Resources.Import;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Wizard;

namespace Jalvirio.Fdm.Plugin.Import.Wizard
{
    [ToolboxItem(false)]
    // ReSharper disable once InconsistentNaming
    internal class ImportingDataPage : WorkingPageBase
    {
        private readonly ImportWizardState m_wizardState;
        private IContainer components;
        /// <summary>
        /// The activity is kept here as well as in the base, so CloseRequested can cancel it.
        /// </summary>
        public Common.Interfaces.Wizard.IActivity Activity { get; private set; }

        public ImportingDataPage(Common.Interfaces.Wizard.IActivity activity, ImportWizardState wizardState)
            : base(activity)
        {
            m_wizardState = wizardState;
            InitializeComponent();
            Activity = activity;
        }

        protected override string GetHeaderString()
        {
            // Binary and MeasurementValueExportBinary2 give the binary heading. Every other
            // FileType, including any value added to the enum later, gets the Excel heading.
            if (m_wizardState.FileType == FileFormatType.Binary ||
                m_wizardState.FileType == FileFormatType.MeasurementValueExportBinary2)
            {
                return Resources.Str_ImportingBinaryData;
            }
            else
            {
                return Resources.Str_ImportingExcelData;
            }
        }

        public override bool CloseRequested(bool isForced)
        {
            // IsValid comes from WorkingPageBase. When it is true, the close is allowed without
            // asking.
            if (!this.IsValid)
            {
                if (isForced)
                {
                    Activity.Cancel();
                }
                else
                {
                    // The default button is No (Button2), so pressing Enter keeps the import
                    // running and the close is refused.
                    var result = MessageBox.Show(
                        this,
                        Resources.Str_ImportInProgress,
                        Resources.Str_Import,
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Warning,
                        MessageBoxDefaultButton.Button2);

                    if (result == DialogResult.No)
                    {
                        return false;
                    }
                    if (result == DialogResult.Yes)
                    {
                        Activity.Cancel();
                    }
                }
            }
            // Reached on a valid page, on a forced close after cancelling, and on Yes after
            // cancelling.
            return true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }
    }
}
