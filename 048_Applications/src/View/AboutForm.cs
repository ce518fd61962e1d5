/*
 * Fixed-size About dialog: a label fills the form with the branding texts and the version, and an
 * OK button docked below closes it.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Jalvirio.Diagramer.Branding;
using Jalvirio.Diagramer.Interfaces;
using Jalvirio.Diagramer.Resources;

namespace Jalvirio.Diagramer.Application.View
{
    /// <summary>
    /// Shows the name, version, maker and licence text of the application.
    /// </summary>
    public class AboutForm : Form
    {
        public AboutForm(IModel model)
        {
            Text = Strings.MenuItemAboutText;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            ClientSize = new Size(420, 220);

            // Texts are joined with line breaks, and the empty string leaves a blank line before
            // the description; the version comes from the running assembly's name.
            var text = new Label
                       {
                           Dock = DockStyle.Fill,
                           Padding = new Padding(10),
                           Text = string.Join("\n", Brandix.ApplicationLongName,
                                              string.Format("{0} {1}", Strings.HelpDialogVersionText, Assembly.GetExecutingAssembly().GetName().Version),
                                              Brandix.ApplicationCopyright, Brandix.ApplicationCompany, string.Empty,
                                              Brandix.HelpDialogAboutDescription, Brandix.LicenseInfoText)
                       };
            var okButton = new Button { Text = Strings.Ok, DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            // The fill label is added before the bottom button because docking lays out the
            // last-added control first, which leaves the remaining space to the label.
            Controls.Add(text);
            Controls.Add(okButton);
            AcceptButton = okButton;
        }
    }
}
