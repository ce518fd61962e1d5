/*
 * Holds the four reporting fields that derived connection controls share, and adds them with their
 * labels to a TableLayoutPanel only when the display options carry enableReporting.
 * ReportingSetting reads and writes those fields directly, and IsReportingEnabled records whether
 * they were shown.
 */
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;

namespace Jalvirio.Fdm.Database.GenericAdapter
{
    /// <summary>
    /// What the adapters' connection configuration controls share: a row of a label and its field, and, where the
    /// display options enable reporting, the reporting server with its read-only user.
    /// </summary>
    public class ConnectionConfigurationControl : UserControl
    {
        private readonly TextBox _reportingServer = new TextBox { Name = "reportingServer" };
        /// <summary>
        /// A Maximum of 65535 with the default minimum keeps the value within ushort, so the
        /// getter's cast cannot overflow and any ushort from the setter fits.
        /// </summary>
        private readonly NumericUpDown _reportingPort = new NumericUpDown { Name = "reportingPort", Maximum = 65535 };
        private readonly TextBox _readonlyUser = new TextBox { Name = "readonlyUser" };
        private readonly TextBox _readonlyPassword = new TextBox { Name = "readonlyPassword", UseSystemPasswordChar = true };

        public bool IsReportingEnabled { get; private set; }

        public IReportingSetting ReportingSetting
        {
            get
            {
                // Builds a new object on every read; the server and user are trimmed, but the
                // password is kept as typed, so leading or trailing spaces stay part of it.
                return new Common.BusinessEntities.ReportingSetting
                {
                    Server = _reportingServer.Text.Trim(),
                    Port = (ushort)_reportingPort.Value,
                    ReadonlyUserName = _readonlyUser.Text.Trim(),
                    ReadonlyUserPassword = _readonlyPassword.Text
                };
            }
            set
            {
                // Fills the fields even when the reporting rows were never added to the layout.
                _reportingServer.Text = value.Server;
                _reportingPort.Value = value.Port;
                _readonlyUser.Text = value.ReadonlyUserName;
                _readonlyPassword.Text = value.ReadonlyUserPassword;
            }
        }

        /// <summary>Adds the reporting rows where the display options enable reporting.</summary>
        protected void AddReportingRows(TableLayoutPanel layout, DisplayOptions displayOptions)
        {
            // A flags test: reporting is on whenever enableReporting is among the options,
            // whatever other flags are set.
            IsReportingEnabled = (displayOptions & DisplayOptions.enableReporting) == DisplayOptions.enableReporting;
            if (IsReportingEnabled)
            {
                AddRow(layout, "Reporting server", _reportingServer);
                AddRow(layout, "Reporting port", _reportingPort);
                AddRow(layout, "Read-only user", _readonlyUser);
                AddRow(layout, "Read-only password", _readonlyPassword);
            }
        }

        protected static void AddRow(TableLayoutPanel layout, string label, Control control)
        {
            // The label goes first and the control second, and the panel places them in its next
            // free cells, so with two columns each pair forms one row.
            layout.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left });
            control.Dock = DockStyle.Fill;
            layout.Controls.Add(control);
        }
    }
}
