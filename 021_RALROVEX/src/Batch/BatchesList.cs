/*
 * Shows a list of BatchBinding items in a read-only grid with full-row selection, and re-raises
 * the grid's double-click and selection events with this control as sender. LoadBatches binds the
 * list and shows only its text columns. It can also add one column per channel report, filled from
 * the data manager's table. Deactive unbinds the list.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Batch
{
    /// <summary>
    /// A grid of batches, one row per <see cref="BatchBinding"/>; with the channel report columns of its
    /// <see cref="BatchBindingDataManager"/> when asked.
    /// </summary>
    public class BatchesList : UserControl
    {
        private readonly UltraGrid _grid = new UltraGrid
        {
            Dock = DockStyle.Fill,
            ReadOnly = true,
            AllowUserToAddRows = false,
            AllowUserToDeleteRows = false,
            SelectionMode = DataGridViewSelectionMode.FullRowSelect,
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells
        };

        public BatchesList()
        {
            Controls.Add(_grid);
            // Handlers see this control, not the inner grid, as the sender.
            _grid.DoubleClickRow += (sender, e) => DoubleClickRow?.Invoke(this, e);
            _grid.AfterSelectChange += (sender, e) => SelectedRowChanged?.Invoke(this, e);
        }

        public event DoubleClickRowEventHandler DoubleClickRow;

        public event AfterSelectChangeEventHandler SelectedRowChanged;

        [Browsable(false)]
        public SelectedRowsCollection SelectedRows
        {
            get { return _grid.Selected.Rows; }
        }

        public void LoadBatches(BindingList<BatchBinding> batches, BatchBindingDataManager batchBindingDataManager, bool showChannelReports)
        {
            _grid.DataSource = batches;
            foreach (DataGridViewColumn column in _grid.Columns)
            {
                // Only string-typed columns other than DatabaseId stay visible.
                column.Visible = column.DataPropertyName != "DatabaseId" && column.ValueType == typeof(string);
            }

            if (showChannelReports && batchBindingDataManager != null)
            {
                // Report column i is named ChannelReport followed by i and titled with the channel
                // tag and the column type. Each row gets entry i of the value array stored under
                // its batch's DatabaseId. Rows without such an entry, or whose array is shorter
                // than i+1, stay empty.
                for (int i = 0; i < batchBindingDataManager.ChannelReportColumnInfos.Count; i++)
                {
                    var info = batchBindingDataManager.ChannelReportColumnInfos[i];
                    int index = _grid.Columns.Add("ChannelReport" + i, info.Channel.Tag + " " + info.UnboundColumnType);
                    foreach (DataGridViewRow row in _grid.Rows)
                    {
                        object[] values;
                        var batch = row.DataBoundItem as BatchBinding;
                        if (batch != null && batchBindingDataManager.ChannelReportTable.TryGetValue(batch.DatabaseId, out values) && i < values.Length)
                        {
                            row.Cells[index].Value = values[i];
                        }
                    }
                }
            }
        }

        public void SelectRow(int index)
        {
            // An index outside the rows is ignored and leaves the selection as it was; otherwise
            // that row becomes the only selected one.
            if (index >= 0 && index < _grid.Rows.Count)
            {
                _grid.ClearSelection();
                _grid.Rows[index].Selected = true;
            }
        }

        /// <summary>
        /// Lets go of the batches shown.
        /// </summary>
        public void Deactive()
        {
            // Unbinding leaves the grid with no rows.
            _grid.DataSource = null;
        }
    }
}
