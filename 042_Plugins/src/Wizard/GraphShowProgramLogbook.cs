/*
 * Shows program logbook entries in a grid, tells listeners whether exactly one row is selected,
 * and prints a report for the selected entry. Activate binds the list first and then sets up the
 * columns, because the columns are looked up by name in band 0 and only exist once data is bound.
 * Selection changes and the first activation raise RowSelectionChanged. A double-click or an
 * outside call to Print builds a report from the selected row's device, configuration, program and
 * time span, then shows it in a modal preview.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.Interfaces.PrintService;
using Jalvirio.Fdm.Common.Resources.Visualization;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.SharedUserInterfaces;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization;

using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

namespace Jalvirio.Fdm.Plugin.Visualization.Wizard
{
    public class GraphShowProgramLogbook : UserControl
    {
        /// <summary>
        /// These keys look up band-0 columns by name, so each one must match the name of a column
        /// produced by the bound list.
        /// </summary>
        private const string TableDeviceName = "DeviceName";
        private const string TableStartTime  = "StartTime";
        private const string TableStopTime   = "StopTime";
        private const string TableProgramName = "ProgramName";
        private const string TableConfiguration = "Configuration";

        private readonly IPrintService _printService;
        private readonly IOptionService _optionService;

        private IContainer components;
        private UltraGrid m_ProgramLogbookGrid;

        public GraphShowProgramLogbook(IPrintService printService, IOptionService optionService, IPrinterSettings printerSettings)
        {
            InitializeComponent();
            _printService = printService;
            _optionService = optionService;
            PrinterSettings = printerSettings;
        }

        /// <summary>
        /// Print reads this each time it runs and passes it to both the print service and the
        /// preview dialog, so a new value takes effect on the next print.
        /// </summary>
        public IPrinterSettings PrinterSettings { get; set; }

        /// <summary>
        /// The data source is set before the columns are set up, so the named columns exist when
        /// they are looked up. The event is raised last, so listeners see the selection as it is
        /// after rebinding.
        /// </summary>
        public void Activate(BindingList<ProgramLogbookBinding> logbookBindings)
        {
            m_ProgramLogbookGrid.DataSource = logbookBindings;
            InitializeGridColumns();          
            FireRowSelectionChanged();
        }

        public event EventHandler<RowSelectionChangedEventArgs> RowSelectionChanged;

        /// <summary>
        /// Nothing happens when no handler is attached. The flag is true only for exactly one
        /// selected row, so zero selected rows gives false.
        /// </summary>
        private void FireRowSelectionChanged()
        {
            if (RowSelectionChanged != null)
            {
                bool singleRowSelected = (m_ProgramLogbookGrid.Selected.Rows.Count == 1);
                RowSelectionChanged(this, new RowSelectionChangedEventArgs(singleRowSelected));
            }
        }

        /// <summary>
        /// Print returns without doing anything unless exactly one row is selected.
        /// </summary>
        void OnProgramLogbookGridDoubleClickRow(object sender, DoubleClickRowEventArgs e)
        {
            Print();
        }

        void AfterSelectChange(object sender, AfterSelectChangeEventArgs args)
        {
            FireRowSelectionChanged();
        }

        /// <summary>
        /// The configuration column is hidden but stays in the bound object, where Print reads it.
        /// The rows are sorted by device name and then by start time, both ascending.
        /// </summary>
        private void InitializeGridColumns()
        {
            UltraGridColumn columnConfiguration = m_ProgramLogbookGrid.DisplayLayout.Bands[0].Columns[TableConfiguration];
            columnConfiguration.Hidden = true;

            UltraGridColumn columnDeviceName = m_ProgramLogbookGrid.DisplayLayout.Bands[0].Columns[TableDeviceName];
            columnDeviceName.Header.Caption = Resources.Str_Export_Header_DeviceName;
            columnDeviceName.Header.VisiblePosition = 0;
            columnDeviceName.CellClickAction = CellClickAction.RowSelect;
            columnDeviceName.SortIndicator = SortIndicator.None;

            UltraGridColumn columnStartTime = m_ProgramLogbookGrid.DisplayLayout.Bands[0].Columns[TableStartTime];
            columnStartTime.Header.Caption = Resources.Str_StartTime;
            columnStartTime.Header.VisiblePosition = 1;
            columnStartTime.CellClickAction = CellClickAction.RowSelect;
            // The format string and the format provider come from the same timestamp format, so
            // the displayed text matches the provider's culture settings.
            columnStartTime.Format = DateTimeFormatter.FullTimestampFormat;
            columnStartTime.FormatInfo = DateTimeFormatter.CreateFormatProvider(DateTimeFormatter.FullTimestampFormat);
            columnStartTime.CellActivation = Activation.NoEdit;
            columnStartTime.SortComparer  = new DateTimeSortComparer();
            columnStartTime.SortIndicator = SortIndicator.Ascending;

            UltraGridColumn columnStopTime = m_ProgramLogbookGrid.DisplayLayout.Bands[0].Columns[TableStopTime];
            columnStopTime.Header.Caption = Resources.Str_StopTime;
            columnStopTime.Header.VisiblePosition = 2;
            columnStopTime.CellClickAction = CellClickAction.RowSelect;
            columnStopTime.Format = DateTimeFormatter.FullTimestampFormat;
            columnStopTime.FormatInfo = DateTimeFormatter.CreateFormatProvider(DateTimeFormatter.FullTimestampFormat);
            columnStopTime.CellActivation = Activation.NoEdit;
            columnStopTime.SortComparer = new DateTimeSortComparer();
            columnStopTime.SortIndicator = SortIndicator.None;

            UltraGridColumn columnProgramName = m_ProgramLogbookGrid.DisplayLayout.Bands[0].Columns[TableProgramName];
            columnProgramName.Header.Caption = Resources.Str_ProgramName;
            columnProgramName.Header.VisiblePosition = 3;
            columnProgramName.CellClickAction = CellClickAction.RowSelect;
            columnProgramName.SortIndicator = SortIndicator.None;

            m_ProgramLogbookGrid.DisplayLayout.Bands[0].SortedColumns.Add(m_ProgramLogbookGrid.DisplayLayout.Bands[0].Columns[TableDeviceName], descending: false);
            m_ProgramLogbookGrid.DisplayLayout.Bands[0].SortedColumns.Add(m_ProgramLogbookGrid.DisplayLayout.Bands[0].Columns[TableStartTime], descending: false);

            // Widths are fitted only to the rows currently visible, so longer values further down
            // can be clipped.
            m_ProgramLogbookGrid.DisplayLayout.Bands[0].PerformAutoResizeColumns(false, PerformAutoSizeType.VisibleRows);
            m_ProgramLogbookGrid.DisplayLayout.Override.RowSizing = RowSizing.Sychronized;
        }       

        /// <summary>
        /// A missing report, shown by a null result, produces no dialog. The using block disposes
        /// the dialog before the report document is disposed.
        /// </summary>
        public void Print()
        {
            if (m_ProgramLogbookGrid.Selected.Rows.Count != 1)
            {
                return;
            }

            ProgramLogbookBinding selectedBindings =
                (ProgramLogbookBinding)m_ProgramLogbookGrid.Selected.Rows[0].ListObject;

            //programlogbook report 
            Period reportPeriod = new Period(selectedBindings.StartTime, selectedBindings.StopTime);
            IPrintDocument oDoc = _printService.GenerateProgramLogbook(selectedBindings.Configuration, selectedBindings.DeviceName, (IPeriod)reportPeriod, PrinterSettings,selectedBindings.ProgramName);

            if (oDoc != null)
            {
                using (ProgramReportPreviewDialog oDialog = new ProgramReportPreviewDialog(selectedBindings.Configuration, _optionService, _printService, PrinterSettings, (IPeriod)reportPeriod,oDoc.Document, selectedBindings.DeviceName, selectedBindings.ProgramName))
                {
                    oDialog.ShowInTaskbar = false;
                    oDialog.ShowDialog(this);
                }
                oDoc.Dispose();
            }
       }

        /// <summary>
        /// Only the designer's components container is disposed here; the grid is released through
        /// the base control's disposal of its child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets up the grid for reading only: single-row selection, no adding or deleting, and
        /// multi-column sorting when a header is clicked. It also wires the double-click and
        /// selection handlers.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(GraphShowProgramLogbook));
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance22 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance23 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance24 = new Infragistics.Win.Appearance();
            m_ProgramLogbookGrid = new UltraGrid();
            ((ISupportInitialize)m_ProgramLogbookGrid).BeginInit();
            SuspendLayout();

            appearance1.BackColor = Color.White;
            appearance1.BackColor2 = Color.FromArgb(191, 215, 255);
            appearance1.BorderColor = SystemColors.InactiveCaption;
            resources.ApplyResources(appearance1.FontData, "appearance1.FontData");
            resources.ApplyResources(appearance1, "appearance1");
            appearance1.ForceApplyResources = "FontData|";
            m_ProgramLogbookGrid.DisplayLayout.Appearance = appearance1;
            m_ProgramLogbookGrid.DisplayLayout.AutoFitStyle = AutoFitStyle.ExtendLastColumn;
            m_ProgramLogbookGrid.DisplayLayout.BorderStyle = UIElementBorderStyle.None;
            m_ProgramLogbookGrid.DisplayLayout.CaptionVisible = DefaultableBoolean.False;
            m_ProgramLogbookGrid.DisplayLayout.GroupByBox.BorderStyle = UIElementBorderStyle.InsetSoft;
            m_ProgramLogbookGrid.DisplayLayout.MaxColScrollRegions = 1;
            m_ProgramLogbookGrid.DisplayLayout.MaxRowScrollRegions = 1;
            m_ProgramLogbookGrid.DisplayLayout.Override.AllowAddNew = AllowAddNew.No;
            m_ProgramLogbookGrid.DisplayLayout.Override.AllowColSizing = AllowColSizing.Free;
            m_ProgramLogbookGrid.DisplayLayout.Override.AllowColSwapping = AllowColSwapping.NotAllowed;
            m_ProgramLogbookGrid.DisplayLayout.Override.AllowDelete = DefaultableBoolean.False;
            m_ProgramLogbookGrid.DisplayLayout.Override.BorderStyleCell = UIElementBorderStyle.Solid;
            m_ProgramLogbookGrid.DisplayLayout.Override.BorderStyleRow = UIElementBorderStyle.Solid;
            m_ProgramLogbookGrid.DisplayLayout.Override.CellClickAction = CellClickAction.RowSelect;
            m_ProgramLogbookGrid.DisplayLayout.Override.CellPadding = 0;
            resources.ApplyResources(appearance22, "appearance22");
            resources.ApplyResources(appearance22.FontData, "appearance22.FontData");
            appearance22.ForceApplyResources = "FontData|";
            m_ProgramLogbookGrid.DisplayLayout.Override.HeaderAppearance = appearance22;
            m_ProgramLogbookGrid.DisplayLayout.Override.HeaderClickAction = HeaderClickAction.SortMulti;
            m_ProgramLogbookGrid.DisplayLayout.Override.HeaderStyle = HeaderStyle.WindowsXPCommand;
            appearance23.BackColor = SystemColors.Window;
            appearance23.BorderColor = Color.Silver;
            resources.ApplyResources(appearance23.FontData, "appearance23.FontData");
            resources.ApplyResources(appearance23, "appearance23");
            appearance23.ForceApplyResources = "FontData|";
            m_ProgramLogbookGrid.DisplayLayout.Override.RowAppearance = appearance23;
            m_ProgramLogbookGrid.DisplayLayout.Override.RowSelectors = DefaultableBoolean.False;
            m_ProgramLogbookGrid.DisplayLayout.Override.RowSizing = RowSizing.Fixed;
            m_ProgramLogbookGrid.DisplayLayout.Override.SelectTypeCell = SelectType.Single;
            m_ProgramLogbookGrid.DisplayLayout.Override.SelectTypeCol = SelectType.None;
            m_ProgramLogbookGrid.DisplayLayout.Override.SelectTypeRow = SelectType.Single;
            appearance24.BackColor = SystemColors.ControlLight;
            resources.ApplyResources(appearance24.FontData, "appearance24.FontData");
            resources.ApplyResources(appearance24, "appearance24");
            appearance24.ForceApplyResources = "FontData|";
            m_ProgramLogbookGrid.DisplayLayout.Override.TemplateAddRowAppearance = appearance24;
            m_ProgramLogbookGrid.DisplayLayout.ScrollBounds = ScrollBounds.ScrollToLastItem;
            m_ProgramLogbookGrid.DisplayLayout.ScrollStyle = ScrollStyle.Immediate;
            m_ProgramLogbookGrid.DisplayLayout.ViewStyle = ViewStyle.SingleBand;
            resources.ApplyResources(m_ProgramLogbookGrid, "m_ProgramLogbookGrid");
            m_ProgramLogbookGrid.Name = "m_ProgramLogbookGrid";
            m_ProgramLogbookGrid.DoubleClickRow += new DoubleClickRowEventHandler(OnProgramLogbookGridDoubleClickRow);
            m_ProgramLogbookGrid.AfterSelectChange += new AfterSelectChangeEventHandler(AfterSelectChange);

            Controls.Add(m_ProgramLogbookGrid);
            Name = "GraphShowProgramLogbook";
            resources.ApplyResources(this, "$this");
            ((ISupportInitialize)m_ProgramLogbookGrid).EndInit();
            ResumeLayout(false);
        }

        /// <summary>
        /// Orders cells by their DateTime values, for example 08:00 before 09:30 on the same day.
        /// </summary>
        class DateTimeSortComparer : IComparer
        {
            public int Compare(object x, object y)
            {
                UltraGridCell cellX = (UltraGridCell)x;
                UltraGridCell cellY = (UltraGridCell)y;


                DateTime datetimeX = (DateTime)cellX.Value;
                DateTime datetimeY = (DateTime)cellY.Value;

                // The result is negative when x is earlier than y, zero when they are equal, and
                // positive when x is later.
                return DateTime.Compare(datetimeX, datetimeY);
            }
        }
    }
}
