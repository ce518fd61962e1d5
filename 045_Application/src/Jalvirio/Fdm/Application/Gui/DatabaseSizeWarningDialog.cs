/*
 * Fixed-size dialog, built in code, that shows the database location and its free megabytes
 * against the warning limit, with a checkbox to stop further warnings that only administrators
 * see. The caller reads SuppressWarning after ShowDialog returns.
 */
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Resources.DataManagement;

namespace Jalvirio.Fdm.Application.Gui
{
  /// <summary>
  /// Warns that the free space of the database is below the limit; an administrator may switch the warning off.
  /// </summary>
  internal class DatabaseSizeWarningDialog : Form
  {
    private readonly CheckBox m_suppressWarning;

    public DatabaseSizeWarningDialog(DatabaseInformation databaseInformation, int warningLimit, bool isAdministrator)
    {
      Text = Resources.DatabaseSizeWarningDialogTitle;
      FormBorderStyle = FormBorderStyle.FixedDialog;
      StartPosition = FormStartPosition.CenterParent;
      MinimizeBox = MaximizeBox = ShowInTaskbar = false;
      ClientSize = new Size(420, 130);

      // With 80 MB free and a limit of 100, the second line reads like "location: 80 MB < 100 MB",
      // formatted in the current culture.
      var label = new Label
        {
          Text = string.Format(CultureInfo.CurrentCulture, "{0}\n{1}: {2} MB < {3} MB", Resources.DatabaseSizeWarningDialogLabel,
            databaseInformation.Location, databaseInformation.FreeSizeInMegaBytes, warningLimit),
          Bounds = new Rectangle(12, 12, 396, 50)
        };
      // Hidden for non-administrators, so it stays unchecked and SuppressWarning returns false for
      // them.
      m_suppressWarning = new CheckBox
        {
          Text = Resources.DatabaseSizeWarningDialogSuppressWarning,
          Bounds = new Rectangle(12, 66, 396, 22),
          Visible = isAdministrator
        };
      var okButton = new Button { Text = @"OK", DialogResult = DialogResult.OK, Bounds = new Rectangle(333, 96, 75, 23) };
      AcceptButton = okButton;
      Controls.AddRange(new Control[] { label, m_suppressWarning, okButton });
    }

    public bool SuppressWarning
    {
      get { return m_suppressWarning.Checked; }
    }
  }
}
