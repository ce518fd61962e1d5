/*
 * Export save dialog: a combo box on the settings form picks values, events or both, then a save
 * file dialog picks the file and its format through the filter. ExportDataType is read from the
 * combo box position, and FileType from the position of the filter the user chose.
 */
using System.Drawing;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.FileDialog
{
    using ExportResources = Jalvirio.Fdm.Common.Resources.Export.Resources;
    using VisualizationResources = Jalvirio.Fdm.Common.Resources.Visualization.Resources;

    /// <summary>
    /// Save file dialog of the export of visualized data: Excel or CSV file (and, with a Professional or
    /// Government licence, the CSV file for energy monitoring), with the choice of values, events or both.
    /// </summary>
    public class ExportSaveFileDialog : FileDialogControlBase
    {
        private readonly ComboBox _dataTypeComboBox;

        public ExportSaveFileDialog(LicenseType currentLicense)
        {
            var label = new Label { Text = VisualizationResources.Str_ExportSaveDlgLabelData, Location = new Point(8, 12), AutoSize = true };
            _dataTypeComboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(8, 32), Width = 300 };
            // The item order must match ExportDataType, because the selected index is cast to it.
            _dataTypeComboBox.Items.AddRange(new object[]
            {
                VisualizationResources.Str_ExportSaveDlgComboValuesTable,
                VisualizationResources.Str_ExportSaveDlgComboEventsTable,
                VisualizationResources.Str_ExportSaveDlgComboValuesAndEventsTable
            });
            _dataTypeComboBox.SelectedIndex = (int)ExportDataType.ValuesAndEventsTable;
            Controls.Add(label);
            Controls.Add(_dataTypeComboBox);
            // The base ShowDialog sizes the settings form from this size and puts the buttons
            // below it.
            Size = new Size(320, 64);

            // the filter index is the ExportFileType
            var filter = ExportResources.Str_ExcelFiles + " (*.xls)|*.xls|" + ExportResources.Str_CSVFiles + " (*.csv)|*.csv";
            // The third filter entry exists only for these licences, so FileType can only take its
            // third value under them.
            if (currentLicense == LicenseType.Professional || currentLicense == LicenseType.Government)
            {
                filter += "|" + ExportResources.Str_CSVEnergyMonitoringFiles + " (*.csv)|*.csv";
            }

            FileDlgType = FileDialogType.SaveFileDlg;
            // A save dialog must accept the names of files that do not exist yet.
            FileDlgCheckFileExists = false;
            FileDlgCaption = VisualizationResources.Str_ExportSaveDlgSaveFileAs;
            FileDlgFilter = filter;
            FileDlgDefaultExt = "xls";
            FileDlgOkCaption = "&Save";
        }

        public string FileName
        {
            get { return MicrosoftDialog.FileName; }
        }

        public ExportDataType ExportDataType
        {
            get { return (ExportDataType)_dataTypeComboBox.SelectedIndex; }
        }

        public ExportFileType FileType
        {
            // FilterIndex of a FileDialog counts from 1, so the first entry (Excel) is 1.
            get { return (ExportFileType)MicrosoftDialog.FilterIndex; }
        }
    }
}
