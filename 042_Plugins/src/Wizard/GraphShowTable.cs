/*
 * A Windows Forms user control that shows measurement rows in an Infragistics grid. The grid is
 * bound to a read-only UltraDataSource whose cell values are fetched on demand from an
 * IDataManager2. Activate must run first: it stores the data manager and rebuilds the columns and
 * row count, and until then the cell and selection handlers return early. Searches by timestamp,
 * batch name or batch number resolve to a row index, scroll the grid to it and select the row.
 * Selection changes are turned into timestamps or periods, depending on the wizard state's report
 * type, and raised through SelectionChanged.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Fdm.Common.Resources.Visualization;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization;
using Jalvirio.Fdm.Common.BusinessEntities.Templates;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinGrid;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Color = System.Drawing.Color;
using Cursors = System.Windows.Forms.Cursors;
using UserControl = System.Windows.Forms.UserControl;

namespace Jalvirio.Fdm.Plugin.Visualization.Wizard
{
    internal class GraphShowTable : UserControl
    {
        /// <summary>
        /// Read on every selection change to decide whether selected rows map to timestamps or to
        /// batch periods.
        /// </summary>
        private readonly VisuWizardState _visuWizardState;

        /// <summary>
        /// Null until Activate is called; the data source and selection handlers check it and do
        /// nothing while it is null.
        /// </summary>
        private IDataManager2 _dataManager2;

        private System.ComponentModel.IContainer components;

        private UltraGrid m_measurmentGrid;

        private UltraDataSource m_ultraDataSource;

        public GraphShowTable(
            VisuWizardState visuWizardState)
        {
            InitializeComponent();

            _visuWizardState = visuWizardState;
        }

        public event EventHandler<MeasurementSelectionChangedEventArgs>
            SelectionChanged;

        #region Public Methods

        /// <summary>
        /// Must be called before SearchRecord or OnSearchClick, because both use _dataManager2
        /// without a null check. Calling it again rebuilds the columns and row count for the new
        /// manager.
        /// </summary>
        public void Activate(IDataManager2 dataManager2)
        {
            _dataManager2 = dataManager2;

            CreateColumns();
        }

        /// <summary>
        /// Passes showMessageBox as false, so a timestamp that isn't found is ignored silently and
        /// the two resource strings are never displayed.
        /// </summary>
        public void SearchRecord(DateTime timeStamp, bool selectRow)
        {
            int index = _dataManager2.RowIndexOfTimestamp(timeStamp);

            SearchRecordInternal(
                index,
                selectRow,
                false,
                Resources.Str_OutsideTimePeriodMboxTitle, // not used
                Resources.Str_OutsideTimePeriodMbox); // not used
        }

        #endregion

        #region Private Methods

        private void SearchRecordInternal(
            int index,
            bool selectRow,
            bool showMessageBox,
            string messageBoxTitle,
            string messageBoxInfo)
        {
            // Only an index of exactly -1 with showMessageBox set shows the box; other negative
            // values, such as -2, fall through and change nothing.
            if ((index == -1) && (
                (showMessageBox)))
            {
                MessageBox.Show(
                    this,
                    messageBoxInfo,
                    messageBoxTitle,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
            }
            else
            {
                if (index >= 0) // -2 := no requested file open, everything ok.
                {
                    // if grid has vertical scroll bar
                    if (HasVerticalScrollBar())
                    {
                        // The designer limits the grid to one row scroll region, so region 0 is
                        // the only one. Without a scrollbar all rows are already visible and there
                        // is nothing to scroll.
                        m_measurmentGrid.DisplayLayout.RowScrollRegions[0].ScrollPosition = index;
                    }
                    // select row
                    if (selectRow && index >= 0 && index < m_measurmentGrid.Rows.Count)
                    {
                        // Reached only for an index within Rows.Count; clearing first leaves the
                        // found row as the only selected row.
                        m_measurmentGrid.Selected.Rows.Clear(); // search not affect in check print list
                        m_measurmentGrid.Rows[index].Selected = true;
                    }
                }
            }
        }

        #endregion

        #region Private UI Helper Methods

        /// <summary>
        /// Finds the scrollbar by searching the grid layout's UI element tree; a null result means
        /// the rows fit and the grid can't scroll.
        /// </summary>
        private bool HasVerticalScrollBar()
        {
            RowScrollbarUIElement scrollbarUiElement =
                (RowScrollbarUIElement)
                    m_measurmentGrid.DisplayLayout.UIElement.GetDescendant(
                        typeof(RowScrollbarUIElement));
            return scrollbarUiElement != null;
        }

        /// <summary>
        /// The steps run in order: columns are cleared and the row count set to zero before the
        /// data manager defines new columns, and the real row count is set last. After that the
        /// grid pulls each cell lazily through OnUltraDataSourceCellDataRequested.
        /// </summary>
        private void CreateColumns()
        {
            m_ultraDataSource.Band.Columns.Clear();

            m_ultraDataSource.Rows.SetCount(0);

            _dataManager2.InitializeDataSourceColumns(
                m_ultraDataSource.Band.Columns);

            // Grid columns are configured separately from the data source columns, on the grid's
            // own band.
            _dataManager2.InitializeGridColumns(
                m_measurmentGrid.Rows.Band.Columns);

            m_ultraDataSource.Rows.SetCount(_dataManager2.RowCount);
        }

        #endregion

        #region Event Handlers

        private void OnMeasurementGridAfterSelectChange(
            object sender,
            AfterSelectChangeEventArgs e)
        {
            // avoid event firing during initialization
            if (SelectionChanged == null)
                return;

            // avoid event firing during wizard life cycle
            if (_dataManager2 == null)
                return;

            // Only one of the two lists is filled. For example, three selected rows under
            // Instantaneous give three timestamps and an empty period list.
            var timestamps =
                new List<DateTime>(m_measurmentGrid.Selected.Rows.Count);
            var periods =
                new List<IPeriod>(m_measurmentGrid.Selected.Rows.Count);

            foreach (UltraGridRow row in m_measurmentGrid.Selected.Rows)
            {
                // Any report type other than Instantaneous is treated as a batch and mapped to a
                // period.
                if (_visuWizardState.SelectedReportType == AnalysisType.Instantaneous)
                {
                    DateTime timestamp =
                        _dataManager2.TimestampOfRowIndex(row.Index);
                    timestamps.Add(timestamp);
                }
                else // ReportType::Batch
                {
                    IPeriod period =
                        _dataManager2.PeriodOfRowIndex(row.Index);
                    periods.Add(period);
                }
            }

            // Also raised when nothing is selected, with both lists empty.
            SelectionChanged(
                this,
                new MeasurementSelectionChangedEventArgs(timestamps, periods));
        }

        public void OnSearchClick(object sender, SearchRecordEventArgs args)
        {
            // -1 is the not-found value that makes SearchRecordInternal show the message box.
            int index = -1;
            string messageBoxTitle = null;
            string messageBoxInfo = null;

            // batch name or batch number in search box
            if (args.IsSearchBatch)
            {
                if (args.BatchName != null)
                {
                    index = _dataManager2.RowIndexOfBatchName(args.BatchName);
                    messageBoxTitle = Resources.Str_BatchNameNotFoundMboxTitle;
                    messageBoxInfo = Resources.Str_BatchNameNotFoundMbox;
                }
                
                // Checked after the batch name, so when both are set the number lookup overwrites
                // the index and message texts.
                if (args.BatchNumber != null)
                {
                    index = _dataManager2.RowIndexOfBatchNumber(args.BatchNumber);
                    messageBoxTitle = Resources.Str_BatchNumberNotFoundMboxTitle;
                    messageBoxInfo = Resources.Str_BatchNumberNotFoundMbox;
                }
            }
            else
            {
                // A timestamp outside the loaded data yields -1, which shows the
                // outside-time-period message.
                index = _dataManager2.RowIndexOfTimestamp(args.SelectedTime);
                messageBoxTitle = Resources.Str_OutsideTimePeriodMboxTitle;
                messageBoxInfo = Resources.Str_OutsideTimePeriodMbox;
            }

            // display message if search failed
            SearchRecordInternal(
                index,
                true,
                true,
                messageBoxTitle,
                messageBoxInfo);
        }

        /// <summary>
        /// Raised by the data source for each cell the grid needs. Because CacheData is false,
        /// cells are requested again on later redraws, so values and styles follow the data
        /// manager's current state.
        /// </summary>
        private void OnUltraDataSourceCellDataRequested(
            object sender,
            CellDataRequestedEventArgs args)
        {
            if (_dataManager2 == null)
                return;

            int columnIndex = args.Column.Index;
            int rowIndex = args.Row.Index;

            TableValue tableValue = 
                _dataManager2.GetCellValue(columnIndex, rowIndex);
            
            // floats and doubles need to be formatted exactly one time
            if (tableValue.Value is float)
            {
                // Formatted here to the cell's own precision, so the grid receives the finished
                // text rather than the raw number.
                args.Data = MeasurementFormatter.ConvertFloat(
                    (float)tableValue.Value, tableValue.Precision);
            }
            else if (tableValue.Value is double)
            {
                args.Data = MeasurementFormatter.ConvertDouble(
                    (double)tableValue.Value, tableValue.Precision);
            }
            else
            {
                args.Data = tableValue.Value;
            }

            // A bitmap value carries its tooltip text in its Tag.
            var imageBox = tableValue.Value as System.Drawing.Bitmap;
            if (imageBox != null)
            {
                // The Tag contains the tooltip text for the error region for this page.
                m_measurmentGrid.Rows[rowIndex].Cells[columnIndex].ToolTipText = imageBox.Tag.ToString();
            }
            if (tableValue.UseStyle)
            {
                m_measurmentGrid.Rows[rowIndex].Cells[columnIndex].Appearance.BackColor = tableValue.BackColor;
            }
            // Runs after the bitmap tag, so a non-empty TooltipText replaces the bitmap's tooltip.
            if (!string.IsNullOrEmpty(tableValue.TooltipText))
            {
                m_measurmentGrid.Rows[rowIndex].Cells[columnIndex].ToolTipText = tableValue.TooltipText;
            }
            // Non-timestamp values are right-aligned; timestamp cells keep the default alignment.
            if (!tableValue.IsTimeStamp)
            {
                m_measurmentGrid.Rows[rowIndex].Cells[columnIndex].Appearance.TextHAlign = Infragistics.Win.HAlign.Right;
            }
            // Stops the data source from caching the value, so the next request for this cell
            // reaches the data manager again.
            args.CacheData = false;
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Disposes the designer container, which owns the UltraDataSource created with it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer setup: the grid loads rows on demand, shows a single band and allows one row
        /// scroll region, and the data source is read-only. Both event handlers that drive
        /// selection and cell loading are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
            this.m_measurmentGrid = new UltraGrid();
            this.m_ultraDataSource = new UltraDataSource(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.m_measurmentGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_ultraDataSource)).BeginInit();
            this.SuspendLayout();
            // 
            // m_measurmentGrid
            // 
            this.m_measurmentGrid.Cursor = Cursors.Default;
            this.m_measurmentGrid.DataSource = this.m_ultraDataSource;
            appearance1.BackColor = Color.White;
            appearance1.BackColor2 = Color.FromArgb(191, 215, 255);
            appearance1.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.m_measurmentGrid.DisplayLayout.Appearance = appearance1;
            this.m_measurmentGrid.DisplayLayout.AutoFitStyle = AutoFitStyle.None;
            this.m_measurmentGrid.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.m_measurmentGrid.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance2.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance2.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance2.BorderColor = System.Drawing.SystemColors.Window;
            this.m_measurmentGrid.DisplayLayout.GroupByBox.Appearance = appearance2;
            appearance3.ForeColor = System.Drawing.SystemColors.GrayText;
            this.m_measurmentGrid.DisplayLayout.GroupByBox.BandLabelAppearance = appearance3;
            this.m_measurmentGrid.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance4.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance4.BackColor2 = System.Drawing.SystemColors.Control;
            appearance4.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance4.ForeColor = System.Drawing.SystemColors.GrayText;
            this.m_measurmentGrid.DisplayLayout.GroupByBox.PromptAppearance = appearance4;
            this.m_measurmentGrid.DisplayLayout.LoadStyle = LoadStyle.LoadOnDemand;
            this.m_measurmentGrid.DisplayLayout.MaxColScrollRegions = 1;
            this.m_measurmentGrid.DisplayLayout.MaxRowScrollRegions = 1;
            appearance5.BackColor = System.Drawing.SystemColors.Window;
            appearance5.ForeColor = System.Drawing.SystemColors.ControlText;
            this.m_measurmentGrid.DisplayLayout.Override.ActiveCellAppearance = appearance5;
            this.m_measurmentGrid.DisplayLayout.Override.AllowAddNew = AllowAddNew.No;
            this.m_measurmentGrid.DisplayLayout.Override.AllowColSizing = AllowColSizing.Free;
            this.m_measurmentGrid.DisplayLayout.Override.AllowColSwapping = AllowColSwapping.NotAllowed;
            this.m_measurmentGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this.m_measurmentGrid.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.m_measurmentGrid.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance6.BackColor = System.Drawing.SystemColors.Window;
            this.m_measurmentGrid.DisplayLayout.Override.CardAreaAppearance = appearance6;
            appearance7.BorderColor = Color.Silver;
            appearance7.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.m_measurmentGrid.DisplayLayout.Override.CellAppearance = appearance7;
            this.m_measurmentGrid.DisplayLayout.Override.CellClickAction = CellClickAction.EditAndSelectText;
            this.m_measurmentGrid.DisplayLayout.Override.CellPadding = 0;
            appearance8.BackColor = System.Drawing.SystemColors.Control;
            appearance8.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance8.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance8.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance8.BorderColor = System.Drawing.SystemColors.Window;
            this.m_measurmentGrid.DisplayLayout.Override.GroupByRowAppearance = appearance8;
            appearance9.TextHAlignAsString = "Left";
            this.m_measurmentGrid.DisplayLayout.Override.HeaderAppearance = appearance9;
            this.m_measurmentGrid.DisplayLayout.Override.HeaderClickAction = HeaderClickAction.Select;
            this.m_measurmentGrid.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            appearance10.BackColor = System.Drawing.SystemColors.Window;
            appearance10.BorderColor = Color.Silver;
            this.m_measurmentGrid.DisplayLayout.Override.RowAppearance = appearance10;
            this.m_measurmentGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this.m_measurmentGrid.DisplayLayout.Override.RowSizing = RowSizing.Fixed;
            this.m_measurmentGrid.DisplayLayout.Override.SelectTypeCell = SelectType.Single;
            this.m_measurmentGrid.DisplayLayout.Override.SelectTypeCol = SelectType.None;
            this.m_measurmentGrid.DisplayLayout.Override.SelectTypeRow = SelectType.SingleAutoDrag;
            appearance11.BackColor = System.Drawing.SystemColors.ControlLight;
            this.m_measurmentGrid.DisplayLayout.Override.TemplateAddRowAppearance = appearance11;
            this.m_measurmentGrid.DisplayLayout.ScrollBounds = ScrollBounds.ScrollToLastItem;
            this.m_measurmentGrid.DisplayLayout.ScrollStyle = ScrollStyle.Immediate;
            this.m_measurmentGrid.DisplayLayout.ViewStyle = ViewStyle.SingleBand;
            this.m_measurmentGrid.Dock = DockStyle.Fill;
            this.m_measurmentGrid.Location = new System.Drawing.Point(0, 0);
            this.m_measurmentGrid.Name = "m_measurmentGrid";
            this.m_measurmentGrid.Size = new System.Drawing.Size(803, 155);
            this.m_measurmentGrid.TabIndex = 3;
            this.m_measurmentGrid.TabStop = false;
            this.m_measurmentGrid.AfterSelectChange += new AfterSelectChangeEventHandler(this.OnMeasurementGridAfterSelectChange);
            // 
            // m_ultraDataSource
            // 
            this.m_ultraDataSource.AllowAdd = false;
            this.m_ultraDataSource.AllowDelete = false;
            this.m_ultraDataSource.ReadOnly = true;
            this.m_ultraDataSource.CellDataRequested += new CellDataRequestedEventHandler(this.OnUltraDataSourceCellDataRequested);
            // 
            // GraphShowTable
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.m_measurmentGrid);
            this.Cursor = Cursors.Default;
            this.Name = "GraphShowTable";
            this.Size = new System.Drawing.Size(803, 155);
            ((System.ComponentModel.ISupportInitialize)(this.m_measurmentGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_ultraDataSource)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
