/*
 * Builds a dialog in code: a read-only multiline text box sits above a bottom strip of OK and
 * Cancel buttons, and their DialogResult values close the form when it is shown modally.
 * Initialize fills in the text before the form is shown.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.Resources.DataManagement;

namespace Jalvirio.Fdm.Plugin.DataManagementPlugin.MergeConfigurationsWizard
{
    /// <summary>
    /// Shows the warnings found for merging two configurations and asks the user to confirm the merge (OK) or cancel it.
    /// </summary>
    internal class WarningWindow : Form
    {
        private readonly TextBox _warningsText = new TextBox();

        public WarningWindow()
        {
            Text = Resources.Str_MergeConfigurations;
            Size = new Size(480, 320);
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;

            _warningsText.Multiline = true;
            _warningsText.ReadOnly = true;
            _warningsText.ScrollBars = ScrollBars.Vertical;
            _warningsText.Dock = DockStyle.Fill;

            var okButton = new Button { Text = Resources.Str_Ok, DialogResult = DialogResult.OK };
            var cancelButton = new Button { Text = Resources.Str_Canceled, DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            // With right-to-left flow, the first control added sits at the right edge, so Cancel
            // is rightmost and OK is to its left.
            buttons.Controls.Add(cancelButton);
            buttons.Controls.Add(okButton);

            // The fill control is added before the bottom panel. WinForms docks controls added
            // later first, so the panel takes its strip and the text box takes the rest.
            Controls.Add(_warningsText);
            Controls.Add(buttons);
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        public void Initialize(string sourceName, string targetName, IList<MergeConfigurationWarning> warnings)
        {
            // For source A, target B and two warnings, the text reads "A -> B", then an empty
            // line, then one message per line. An empty list leaves only the header and the blank
            // line.
            var lines = new List<string> { string.Format(CultureInfo.InvariantCulture, "{0} -> {1}", sourceName, targetName), string.Empty };
            foreach (MergeConfigurationWarning warning in warnings)
            {
                lines.Add(warning.Message);
            }

            _warningsText.Lines = lines.ToArray();
        }
    }
}
