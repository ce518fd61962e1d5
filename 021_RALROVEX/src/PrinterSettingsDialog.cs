/*
 * Print dialog built in code: a printer list, copies, content check boxes and the time range
 * choice, laid out top-down in one panel. Every constructor ends in the private one, which works
 * on the object returned by Clone of the given settings (or of the options' printer settings), and
 * PrinterSettings hands back that object. OK writes the controls into it, with the content
 * switches going through FdaPrinterSettings so FDA audit logging applies. With a visualization
 * template and a print service, OK also stores the settings in the template and prints it.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.Interfaces.PrintService;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces
{
    using SharedUserInterface = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources;

    /// <summary>
    /// Chooses the printer and what is printed (chart, values, events, reports, audit trail, time range).
    /// Opened for a visualization template it prints the template on OK; else the caller prints with <see cref="PrinterSettings"/>.
    /// </summary>
    public class PrinterSettingsDialog : Form
    {
        private readonly IPrintService _printService;
        private readonly IVisualizationTemplate _visualizationTemplate;
        /// <summary>
        /// Time ranges printed when the complete time range is chosen.
        /// </summary>
        private readonly IList<IPeriod> _selectedTimespans;
        /// <summary>
        /// Time ranges printed when the displayed time range is chosen.
        /// </summary>
        private readonly IList<IPeriod> _visibleTimeRanges;
        private readonly IList<IBatch> _selectedBatches;
        private readonly IAccessControlService _accessControlService;
        private readonly IAuditTrailService _auditTrailService;
        private readonly IPrinterSettings _printerSettings;

        private readonly ComboBox _printer = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 300 };
        private readonly NumericUpDown _copies = new NumericUpDown { Minimum = 1, Maximum = 99, Width = 60 };
        private readonly CheckBox _chart = new CheckBox { Text = SharedUserInterface.PrinterSettingsDialog_ChartCheckbox, AutoSize = true };
        private readonly CheckBox _values = new CheckBox { Text = SharedUserInterface.PrinterSettingsDialog_ValuesCheckbox, AutoSize = true };
        private readonly CheckBox _events = new CheckBox { Text = SharedUserInterface.PrinterSettingsDialog_EventsCheckbox, AutoSize = true };
        private readonly CheckBox _reports = new CheckBox { Text = SharedUserInterface.PrinterSettingsDialog_ReportsCheckbox, AutoSize = true };
        /// <summary>
        /// Hidden unless FDA 21 CFR Part 11 is on, which only the template constructor checks.
        /// </summary>
        private readonly CheckBox _auditTrail = new CheckBox { Text = SharedUserInterface.PrinterSettingsDialog_AuditTrailCheckbox, AutoSize = true, Visible = false };
        private readonly RadioButton _completeTimeRange = new RadioButton { Text = "Complete time range", AutoSize = true };
        private readonly RadioButton _displayedTimeRange = new RadioButton { Text = "Displayed time range", AutoSize = true };

        /// <summary>
        /// No print service is passed, so OK only updates the settings and the caller prints.
        /// </summary>
        public PrinterSettingsDialog(IOptionService optionService, ITemplate template)
            : this(null, optionService, template != null ? template.PrinterSetting : null)
        {
        }

        public PrinterSettingsDialog(IPrintService printService, IOptionService optionService, IPrinterSettings printerSettings, IConfiguration configuration, string deviceName, IPeriod period, string programName)
            : this(printService, optionService, printerSettings)
        {
            // The title is the device name alone, or "device - program" when a program name is
            // given.
            Text = string.IsNullOrEmpty(programName) ? deviceName : deviceName + " - " + programName;
            _reports.Text = Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_GraphShowTitle_ProgramLogbook;
        }

        public PrinterSettingsDialog(IWindowManager windowManager, IPrintService printService, IOptionService optionService, IAccessControlService accessControlService, IAuditTrailService auditTrailService, IDatabaseService databaseService, IVisualizationTemplate visualizationTemplate, IList<IPeriod> selectedTimespans, IList<IPeriod> visibleTimeRanges, IList<IBatch> selectedBatches, bool logbooksIsPresent)
            : this(printService, optionService, visualizationTemplate != null ? visualizationTemplate.PrinterSetting : null)
        {
            _accessControlService = accessControlService;
            _auditTrailService = auditTrailService;
            _visualizationTemplate = visualizationTemplate;
            _selectedTimespans = selectedTimespans;
            _visibleTimeRanges = visibleTimeRanges;
            _selectedBatches = selectedBatches;

            var userSettings = accessControlService != null ? accessControlService.UserAdministrationSettings : null;
            // Same test that FdaPrinterSettings uses before logging: user administration and FDA
            // 21 CFR Part 11 are both switched on.
            _auditTrail.Visible = userSettings != null && userSettings.Enabled && userSettings.Fda21Enabled;
            if (logbooksIsPresent)
            {
                _reports.Text = Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_GraphShowTitle_ProgramLogbook;
            }

            // Loads again now that the services and the template are set; the private constructor
            // already loaded once before.
            LoadSettings();
        }

        private PrinterSettingsDialog(IPrintService printService, IOptionService optionService, IPrinterSettings printerSettings)
        {
            _printService = printService;
            // With no settings given, optionService must not be null, because its printer settings
            // are used.
            var settings = printerSettings ?? optionService.PrinterSetting;
            _printerSettings = (IPrinterSettings)settings.Clone();
            // The time range choice is shown by default; callers can hide it after construction.
            IsTimeRangeSettingsEnabled = true;

            Text = Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_Print;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;

            // Printers installed on this machine, as listed by System.Drawing.Printing; the list
            // may be empty.
            foreach (string printer in System.Drawing.Printing.PrinterSettings.InstalledPrinters)
            {
                _printer.Items.Add(printer);
            }

            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var layout = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, Padding = new Padding(8) };
            var buttons = new FlowLayoutPanel { AutoSize = true };
            buttons.Controls.Add(ok);
            buttons.Controls.Add(cancel);
            layout.Controls.AddRange(new Control[] { _printer, _copies, _chart, _values, _events, _reports, _auditTrail, _completeTimeRange, _displayedTimeRange, buttons });
            Controls.Add(layout);
            AcceptButton = ok;
            CancelButton = cancel;
            ok.Click += OnOkClick;

            LoadSettings();
        }

        /// <summary>
        /// Whether the time range to print (complete or displayed) can be chosen.
        /// </summary>
        public bool IsTimeRangeSettingsEnabled
        {
            get { return _completeTimeRange.Visible; }
            // Showing or hiding the time range always affects both radio buttons together.
            set { _completeTimeRange.Visible = _displayedTimeRange.Visible = value; }
        }

        /// <summary>
        /// The settings as chosen in the dialog.
        /// </summary>
        public IPrinterSettings PrinterSettings
        {
            get { return _printerSettings; }
        }

        /// <summary>
        /// A new wrapper is built on each read over the same settings object. The services are null
        /// unless the template constructor set them, and in that case no audit events are written.
        /// </summary>
        private FdaPrinterSettings ContentSettings
        {
            get { return new FdaPrinterSettings(FdaPrinterSettingsType.Printing, _printerSettings, _accessControlService, _auditTrailService, null); }
        }

        private void LoadSettings()
        {
            var content = ContentSettings;
            _chart.Checked = content.PrintChart;
            _values.Checked = content.PrintValues;
            _events.Checked = content.PrintEvents;
            // One check box stands for both reports and the program logbook, so it is checked if
            // either is on.
            _reports.Checked = content.PrintReports || content.PrintProgramLogbook;
            _auditTrail.Checked = content.PrintAuditTrail;
            _completeTimeRange.Checked = _printerSettings.PrintCompleteTimeRange;
            _displayedTimeRange.Checked = !_printerSettings.PrintCompleteTimeRange;
            // Clamped into the spinner's range of 1 to 99, since setting a value outside it would
            // throw: 0 becomes 1 and 150 becomes 99.
            _copies.Value = System.Math.Max(1, System.Math.Min(99, _printerSettings.NumberOfCopies));

            var printerName = _printerSettings.Settings != null ? _printerSettings.Settings.PrinterName : null;
            // The saved printer is kept only if it is still installed; otherwise the first one is
            // taken, and with none installed nothing is selected.
            if (printerName != null && _printer.Items.Contains(printerName))
            {
                _printer.SelectedItem = printerName;
            }
            else if (_printer.Items.Count > 0)
            {
                _printer.SelectedIndex = 0;
            }
        }

        private void OnOkClick(object sender, System.EventArgs e)
        {
            var content = ContentSettings;
            content.PrintChart = _chart.Checked;
            content.PrintValues = _values.Checked;
            content.PrintEvents = _events.Checked;
            // The single reports check box sets both switches to the same value.
            content.PrintReports = _reports.Checked;
            content.PrintProgramLogbook = _reports.Checked;
            // A hidden audit trail box leaves the stored value as it was.
            if (_auditTrail.Visible)
            {
                content.PrintAuditTrail = _auditTrail.Checked;
            }

            _printerSettings.NumberOfCopies = (int)_copies.Value;
            // Likewise, the time range is only taken when its radio buttons are shown.
            if (IsTimeRangeSettingsEnabled)
            {
                _printerSettings.PrintCompleteTimeRange = _completeTimeRange.Checked;
            }

            // Without a selected printer, the System.Drawing.Printing settings are neither created
            // nor changed.
            if (_printer.SelectedItem != null)
            {
                if (_printerSettings.Settings == null)
                {
                    _printerSettings.Settings = new System.Drawing.Printing.PrinterSettings();
                }

                _printerSettings.Settings.PrinterName = (string)_printer.SelectedItem;
                // Copies range from 1 to 99, so they fit into a short.
                _printerSettings.Settings.Copies = (short)_copies.Value;
            }

            if (_visualizationTemplate != null && _printService != null)
            {
                // The complete range prints the selected timespans; the displayed range prints the
                // visible time ranges.
                var timeRanges = _printerSettings.PrintCompleteTimeRange ? _selectedTimespans : _visibleTimeRanges;
                // The template gets the settings before printing, so Print uses the choices made
                // in the dialog.
                _visualizationTemplate.PrinterSetting = _printerSettings;
                _printService.Print(_visualizationTemplate, timeRanges, new OutputSettings(_selectedBatches));
            }
        }
    }
}
