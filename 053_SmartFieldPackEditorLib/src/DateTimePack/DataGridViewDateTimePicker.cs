/*
 * Hosts the field-pack date picker as a DataGridView editing control. The grid drives it through
 * the editing-control members: it applies the cell style, prepares the control and reads back the
 * formatted value. The control reports edits to the grid by setting its changed flag and calling
 * NotifyCurrentCellDirty, both on value changes and on key-ups during a field edit. Enter, Tab and
 * validation commit the pending field edit, and closing the drop-down ends the grid edit and
 * refreshes a bound BindingSource.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace RenbeTra.SmartFieldPackEditor.DateTimePack
{
    [ToolboxItem(false)]
    public class DataGridViewDateTimePicker : DateTimePicker, IDataGridViewEditingControl
    {
        /// <summary>
        /// Row of the cell being edited, set and read by the grid through EditingControlRowIndex.
        /// </summary>
        private int rowIndex;
        /// <summary>
        /// Grid hosting this control. OnCloseUp uses it directly, so the grid must have assigned it
        /// before the drop-down can close.
        /// </summary>
        private DataGridView dataGridView;
        /// <summary>
        /// Set by value changes and by in-progress key edits, and read and reset by the grid
        /// through EditingControlValueChanged.
        /// </summary>
        private bool valueChanged;

        #region IDataGridViewEditingControl Members

        public object EditingControlFormattedValue 
        {
            get 
            {
                // Null or DBNull shows NullString, which ApplyCellStyleToEditingControl takes from
                // the cell style's NullValue. Any other value shows the control's formatted text.
                if (Value == null || Value == DBNull.Value)
                {
                    return NullString;
                }
                else
                {
                    return this.Text;
                }
            }
        
            set 
            {
                // Only strings are accepted, and other types leave Value unchanged. An empty
                // string clears the value. Any other string goes through DateTime.Parse with the
                // current culture, so unparsable text throws FormatException.
                if (value is string)
                {
                    if ((value as string).Length == 0)
                    {
                        Value = null;
                    }
                    else
                    {
                        Value = DateTime.Parse((string)value);
                    }
                }
            }
        }

        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            return this.EditingControlFormattedValue;
        }

        public virtual void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        {
            // Switches to a custom format so the cell style's format string drives the display.
            Format = DateTimePickerFormat.Custom;
            CustomFormat = dataGridViewCellStyle.Format;
            BackColor = dataGridViewCellStyle.BackColor;
            this.ForeColor = dataGridViewCellStyle.ForeColor;
            this.Font = dataGridViewCellStyle.Font;
            // The cast requires the style's FormatProvider to be a CultureInfo or null.
            this.CultureInfo = (System.Globalization.CultureInfo)dataGridViewCellStyle.FormatProvider;
            // A NullValue that is not a string yields null here.
            NullString = dataGridViewCellStyle.NullValue as string;
            CalendarForeColor = dataGridViewCellStyle.ForeColor;
            CalendarMonthBackground = dataGridViewCellStyle.BackColor;
        }

        public int EditingControlRowIndex
        {
            get
            {
                return rowIndex;
            }
            set
            {
                rowIndex = value;
            }
        }

        public virtual bool EditingControlWantsInputKey(Keys key, bool dataGridViewWantsInputKey) 
        {
            // Modifier bits are masked off, so Shift+Tab is handled like Tab. Tab, Enter, Escape
            // and F2 are left to the grid. Every other key is kept by the control, whatever
            // dataGridViewWantsInputKey says.
            switch (key & Keys.KeyCode)
            {
                case Keys.Tab:
                case Keys.Return:
                case Keys.Escape:
                case Keys.F2:
                    return false;
                default:
                    return true;
            }
        }

        public virtual void PrepareEditingControlForEdit(bool selectAll) 
        {
            // selectAll is ignored. The control always starts on its first editable field, with no
            // border and no fixed width.
            BorderStyle = BorderStyle.None;
            FixedWidth = false;
            JumpToNextFieldOnEdition = true;

            this.SelectFirstEditableField();
        }

        public bool RepositionEditingControlOnValueChange 
        {
            get 
            {
                return false;
            }
        }

        public DataGridView EditingControlDataGridView
        {
            get
            {
                return dataGridView;
            }
            set
            {
                dataGridView = value;
            }
        }

        public bool EditingControlValueChanged
        {
            get
            {
                return valueChanged;
            }
            set
            {
                valueChanged = value;
            }
        }

        public Cursor EditingPanelCursor
        {
            get
            {
                return this.Cursor;
            }
        }
        #endregion

        protected override void OnValueChanged(FieldPack fieldPack, EventArgs eventargs)
        {
            // Only when a grid hosts the control: the cell is marked dirty so the grid treats it
            // as changed.
            if (EditingControlDataGridView != null)
            {
                this.valueChanged = true;
                this.EditingControlDataGridView.NotifyCurrentCellDirty(true);
            }
            base.OnValueChanged(fieldPack, eventargs);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            // Marks the cell dirty as soon as a key is released mid-edit in a field, before that
            // field's value is committed.
            if (EditingControlDataGridView != null && SelectedField != null
                && SelectedField.EditionInProgress)
            {
                this.valueChanged = true;
                this.EditingControlDataGridView.NotifyCurrentCellDirty(true);
            }

            base.OnKeyUp(e);
        }

        #region Commit part

        protected override bool ProcessDialogKey(Keys keyData)
        {
            Keys key = (keyData & Keys.KeyCode);

            // The pending field edit is committed before base processing, so the committed value
            // is in place by the time the key is passed on.
            if (key == Keys.Enter || key == Keys.Tab)
            {
                this.CommitChanges();
            }

            return base.ProcessDialogKey(keyData);
        }       

        protected override void OnValidating(CancelEventArgs e)
        {
            // Validation also commits, which covers leaving the cell by any route other than Enter
            // or Tab.
            this.CommitChanges();
            base.OnValidating(e);
        }

        #endregion      

        protected override void OnCloseUp(DropDownEventArgs eventargs)
        {
            // Force an update of grid when we have zapped the all values
            dataGridView.EndEdit();
            // The current cell position is saved because resetting the bindings can move the
            // grid's current cell, and it is restored afterwards.
            int currentRowIndex = dataGridView.CurrentCell.RowIndex;
            int currentColumnIndex = dataGridView.CurrentCell.ColumnIndex;
            BindingSource bindingSource = dataGridView.DataSource as BindingSource;
            if (bindingSource != null)
            {
                // Passing false resets the list items only, not the schema.
                bindingSource.ResetBindings(false);
            }
            dataGridView.CurrentCell = dataGridView.Rows[currentRowIndex].Cells[currentColumnIndex];

            base.OnCloseUp(eventargs);
        }
    }
}
