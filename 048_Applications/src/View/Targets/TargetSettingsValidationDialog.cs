/*
 * Read-only report window: a details list with one row for each validation result, the file's
 * key/value infos in a label above it, and an OK button below.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Jalvirio.Diagramer.Interfaces;
using Jalvirio.Diagramer.Resources;

namespace Jalvirio.Diagramer.Application.View.Targets
{
    /// <summary>
    /// Lists the result of validating a target settings file, one row a channel; rows with a fault are red.
    /// </summary>
    public class TargetSettingsValidationDialog : Form
    {
        public TargetSettingsValidationDialog(ITarget target, List<ITargetValidationResult> results, string filePath, Dictionary<string, string> fileInfos)
        {
            // Only the file name part of the path goes into the title.
            Text = string.Format("{0} - {1}", Strings.TargetValidationResultDialogTitle, Path.GetFileName(filePath));
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(900, 360);

            var list = new ListView { Dock = DockStyle.Fill, View = System.Windows.Forms.View.Details, FullRowSelect = true, GridLines = true };
            // Eight columns of 110 pixels each, in the same order as the cells of every row below.
            foreach (var column in new[]
                                   {
                                       Strings.TargetSettingsChannelNumberName, Strings.TargetSettingsChannelActive, Strings.TargetSettingsLocationXName,
                                       Strings.TargetSettingsLocationYName, Strings.TargetSettingsFontSizeName, Strings.TargetSettingsTextOrientationName,
                                       Strings.TargetSettingsChannelnameIsShownName, Strings.TargetSettingsdefaultChannelName
                                   })
                list.Columns.Add(column, 110);
            foreach (var result in results)
            {
                // Each result supplies its texts already formatted; only IsActive is turned into
                // the localized yes or no.
                var item = new ListViewItem(new[]
                                            {
                                                result.ChannelNumberResult, result.IsActive ? Strings.Yes : Strings.No, result.LocationXResult,
                                                result.LocationYResult, result.FontSizeResult, result.TextOrientationResult,
                                                result.IsChannelShownResult, result.ChannelNameResult
                                            });
                // IsDirty marks a row with a fault, and the whole row's text turns red.
                if (result.IsDirty)
                    item.ForeColor = Color.Red;
                list.Items.Add(item);
            }

            var info = new Label { Dock = DockStyle.Top, Height = 24 };
            // Null infos leave the label empty; otherwise each entry appends key, colon, value and
            // two spaces on one line, e.g. key A and value 1 give "A: 1  ".
            if (fileInfos != null)
                foreach (var entry in fileInfos)
                    info.Text += string.Format("{0}: {1}  ", entry.Key, entry.Value);

            var okButton = new Button { Text = Strings.Ok, DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            // The fill list is added first because docking lays out the last-added controls first,
            // which leaves the list the space between the label and the button.
            Controls.Add(list);
            Controls.Add(info);
            Controls.Add(okButton);
            AcceptButton = okButton;
        }
    }
}
