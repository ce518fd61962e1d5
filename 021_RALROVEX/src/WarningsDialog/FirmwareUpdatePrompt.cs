/*
 * Shows a modal notice that lists the given configuration keys, with a check box to stop further
 * firmware warnings. The only button is OK, which serves as both accept and cancel button, so
 * Enter and Escape close the form the same way. When the form closes with the box checked, it
 * switches the warning off in the option service and saves the options, however the form was
 * closed.
 */
using System.Collections.Specialized;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using SharedUserInterface = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.WarningsDialog
{
    /// <summary>
    /// Warns that a firmware update is available for the listed devices; the user may switch the warning off
    /// (<see cref="IOptionService.ShowFirmwareWarning"/>).
    /// </summary>
    public class FirmwareUpdatePrompt : Form
    {
        private readonly IOptionService _optionService;
        /// <summary>
        /// Its state is read only when the form closes and is not stored anywhere else.
        /// </summary>
        private readonly CheckBox _doNotShowAgain = new CheckBox { Text = SharedUserInterface.Str_FirmwareUpdatePromptCheckboxTxt, AutoSize = true };

        public FirmwareUpdatePrompt(IOptionService optionService, StringCollection configurationKeys)
        {
            _optionService = optionService;

            Text = SharedUserInterface.Str_FirmwareUpdatePromptTitle;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;

            var devices = new ListBox { Width = 360, Height = 100 };
            // Each key is added as a plain string line, in the collection's order.
            foreach (string key in configurationKeys)
            {
                devices.Items.Add(key);
            }

            var ok = new Button { Text = SharedUserInterface.Str_Ok, DialogResult = DialogResult.OK };
            var layout = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, Padding = new Padding(8) };
            // A MaximumSize with height 0 wraps the message at 360 pixels and lets the label grow
            // downward.
            layout.Controls.Add(new Label { Text = SharedUserInterface.Str_FirmwareUpdatePromptMsg, AutoSize = true, MaximumSize = new System.Drawing.Size(360, 0) });
            layout.Controls.Add(devices);
            layout.Controls.Add(_doNotShowAgain);
            layout.Controls.Add(ok);
            Controls.Add(layout);
            AcceptButton = ok;
            // Escape also maps to OK, because the form offers no separate way to decline.
            CancelButton = ok;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (_doNotShowAgain.Checked)
            {
                // Save is called right after the change so the new value is stored.
                _optionService.ShowFirmwareWarning = false;
                _optionService.Save();
            }

            // The base call comes last, so FormClosed handlers run only after the option has been
            // saved.
            base.OnFormClosed(e);
        }
    }
}
