/*
 * Modal dialog around a TargetGlobalSettingsControl. The target passed in is kept in Target.
 * Closing with OK replaces it with a new target built from the control's values; any other close
 * leaves it as it was passed in. OK is enabled only while the control reports its input as not
 * dirty.
 */
using System;
using System.Windows.Forms;
using Jalvirio.Diagramer.Application.Diagram.Targets;
using Jalvirio.Diagramer.Interfaces;
using Jalvirio.Diagramer.Resources;

namespace Jalvirio.Diagramer.Application.View.Targets
{
    /// <summary>
    /// Asks for the recorder, group, name, background image and text defaults of a drawing and builds its target.
    /// </summary>
    public class TargetGlobalSettingsDialog : Form
    {
        private readonly TargetGlobalSettingsControl settingsControl = new TargetGlobalSettingsControl();
        private readonly Button okButton = new Button { Text = Strings.Ok, DialogResult = DialogResult.OK };

        public TargetGlobalSettingsDialog(ITarget target, IModel model, bool isNew)
        {
            Text = Strings.TargetGlobalSettingsCommandText;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            // At least 420 pixels wide; the extra 45 in height leaves room for the 40-high button
            // row.
            ClientSize = new System.Drawing.Size(Math.Max(settingsControl.Width, 420), settingsControl.Height + 45);
            IsNew = isNew;

            var cancelButton = new Button { Text = Strings.Cancel, DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 40 };
            buttons.Controls.Add(cancelButton);
            buttons.Controls.Add(okButton);
            settingsControl.Dock = DockStyle.Fill;
            Controls.Add(settingsControl);
            Controls.Add(buttons);
            AcceptButton = okButton;
            CancelButton = cancelButton;

            // The handler is attached before Initialize, so any input change that Initialize
            // reports already reaches the OK button.
            settingsControl.OnInputChanged += (s, e) => okButton.Enabled = !e.IsDirty;
            settingsControl.Initialize(target, model);
            // Null where the target is not a TargetBase; if XmlTarget then fails to parse,
            // CreateTarget falls back to TargetKeys.None.
            Target = target as TargetBase;
        }

        public bool IsNew { get; private set; }

        /// <summary>The target as chosen; built when the dialog closes with OK.</summary>
        public TargetBase Target { get; private set; }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Building the target here means it is ready before ShowDialog returns to the caller.
            if (DialogResult == DialogResult.OK)
                Target = CreateTarget();
            base.OnFormClosing(e);
        }

        private TargetBase CreateTarget()
        {
            TargetKeys key;
            // Enum.TryParse accepts a member name or a number; text that matches neither keeps the
            // current target's key.
            if (!Enum.TryParse(settingsControl.XmlTarget, out key))
                key = Target == null ? TargetKeys.None : Target.Target;
            // A group number of 0 or below becomes 1.
            var groupNumber = settingsControl.SignalGroup > 0 ? settingsControl.SignalGroup : 1;
            TargetBase target;
            switch (key)
            {
                case TargetKeys.RSG40:
                    target = new TargetRSG40(groupNumber);
                    break;
                case TargetKeys.RSG45:
                case TargetKeys.RSG45Touch:
                    target = new TargetRSG45(key, groupNumber);
                    break;
                default:
                    // Keys other than RSG40, RSG45 and RSG45Touch return the current target
                    // unchanged, which may be null.
                    return Target;
            }
            target.Name = settingsControl.ProjectName;
            target.ImageFilePath = settingsControl.ImageFilePath;
            target.ImageLastBrowseDirPath = settingsControl.ImageLastBrowseDirPath;
            // Empty texts keep whatever values the new target's constructor set.
            if (!string.IsNullOrEmpty(settingsControl.XmlFontSize))
                target.XmlFontSize = settingsControl.XmlFontSize;
            if (!string.IsNullOrEmpty(settingsControl.XmlTextOrientation))
                target.XmlTextOrientation = settingsControl.XmlTextOrientation;
            if (!string.IsNullOrEmpty(settingsControl.XmlChannelDescriptionVisibility))
                target.XmlChannelDescriptionVisibility = settingsControl.XmlChannelDescriptionVisibility;
            return target;
        }
    }
}
