/*
 * Stores a duration in a DataGridView text-box cell as a double of seconds, a long of ticks or a
 * TimeSpan, and edits it with a DataGridViewTimeSpanEditor. When editing starts,
 * InitializeEditingControl turns the stored value into a TimeSpan and copies the column's settings
 * onto the editor. ParseFormattedValue reads the editor back and converts the result to the cell's
 * value type. GetFormattedValue builds the display text from a temporary TimeSpanFieldPack. Null
 * and DBNull show as the style's NullValue, which the constructor sets to an empty string.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace RenbeTra.SmartFieldPackEditor.Duration
{
	public class TimeSpanEditorCell : DataGridViewTextBoxCell
	{
		public TimeSpanEditorCell() : base()
		{
			this.Style.NullValue = "";
		}
		
		public override bool KeyEntersEditMode(KeyEventArgs e)
		{
			// Delete opens the editor only when the column allows it, so the value can then be
			// cleared. Any other key follows the base rules.
			if (e.KeyCode == Keys.Delete)
			{
				TimeSpanEditorColumn xColumn = (TimeSpanEditorColumn)this.DataGridView.Columns[this.ColumnIndex];
				if (xColumn.AcceptsDeleteKey) 
					return true;
			}
			return base.KeyEntersEditMode(e);
		}

		protected override void OnMouseClick(DataGridViewCellMouseEventArgs e)
		{
			bool oldInEdit = this.IsInEditMode;
			// Let Base do thee heavy stuff (find which cell it is, begin edit if not single click edit...)
			base.OnMouseClick(e);

			if (this.DataGridView.EditingControl != null)
			{
			
				if (!oldInEdit)
					// Mouse Click when the cell has not entered the IsInEditMode mode. (SingleClick edit only)
					// If the click is done on the framework then we get a EditingControl, but the command event
					// haven't beend sent to it. In this case send them.
				{
					// The cell-relative click point is packed with MakeLong into the lParam of a
					// button-down and button-up pair sent straight to the editing control.
					IntPtr lParam = (IntPtr)Win32Calls.MakeLong(e.Location.X, e.Location.Y);
					Win32Calls.SendMessage(this.DataGridView.EditingControl.Handle, Win32Calls.WM_LBUTTONDOWN, IntPtr.Zero, lParam);
					Win32Calls.SendMessage(this.DataGridView.EditingControl.Handle, Win32Calls.WM_LBUTTONUP, IntPtr.Zero, lParam);
				}
			}

		}
		
		public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
		{
			base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
			DataGridViewTimeSpanEditor editor = this.DataGridView.EditingControl as DataGridViewTimeSpanEditor;
			// An empty cell gives the editor a null value and resets the field pack's
			// PreviousValue to zero.
			if (this.Value == DBNull.Value || this.Value == null)
			{
				editor.Value = null;
				editor.GetFieldPack(TimeSpanFieldPack.FieldPackName).PreviousValue = TimeSpan.Zero;
			}
			else
				editor.Value = GetValueAsTimeSpan(this.Value);

			// The column settings are copied again at every edit start because DataGridView reuses
			// one editing control across cells of the same edit type.
			TimeSpanEditorColumn col = (TimeSpanEditorColumn)this.DataGridView.Columns[this.ColumnIndex];
			editor.AcceptsDeleteKey = col.AcceptsDeleteKey;
			editor.ShowUpDown = col.ShowUpDown;
			editor.MinDuration = col.MinDuration;
			editor.MaxDuration = col.MaxDuration;
			editor.ChangeValueAtFieldBounds = col.ChangeValueAtFieldBounds;
			editor.ShowCheckBox = col.ShowCheckBox;
			if (col.ShowCheckBox)
				editor.CheckBoxMode = FieldPackEditor.CheckBoxModes.Nullify;
		}
		
		public override System.Type EditType
		{
			get
			{
				// Return the type of the editing contol that TimeSpanEditorCell uses.
				return typeof(DataGridViewTimeSpanEditor);
			}
		}
		
		private TimeSpan GetValueAsTimeSpan(object value)
		{
			try
			{
				// A double 90.5 becomes 1 minute 30.5 seconds, and a long is read as
				// 100-nanosecond ticks, so 600000000 is one minute. A failed cast is swallowed
				// and, like an unlisted ValueType, ends in NotSupportedException. Callers screen
				// out null first, since the message reads the value's type.
				if (this.ValueType == typeof(double))
					return TimeSpan.FromSeconds((double)value);
				else if (this.ValueType == typeof(long))
					return TimeSpan.FromTicks((long)value);
				else if (this.ValueType == typeof(TimeSpan))
					return (TimeSpan)value;
			}
			catch {}
			throw new NotSupportedException("The '" + value.GetType().Name + "' type can't be used with this cell.");
		}
	
		/// <summary>
		/// New rows start as DBNull and so show the empty NullValue.
		/// </summary>
		public override object DefaultNewRowValue
		{
			get
			{
				return DBNull.Value;
			}
		}

		/// <summary>
		/// formattedValue is ignored and the editor is read directly, so this works only while the
		/// editing control is attached. An editor showing 00:01:30 returns 90.0 for a double cell
		/// or 900000000 for a long cell.
		/// </summary>
		public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle, TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
		{
			DataGridViewTimeSpanEditor editor = this.DataGridView.EditingControl as DataGridViewTimeSpanEditor;
			if (editor.Value == null)
				return DBNull.Value;

			if (this.ValueType == typeof(double))
			{
				TimeSpan ts = (TimeSpan)editor.Value;
				return ts.TotalSeconds;
			}
			else if (this.ValueType == typeof(long))
			{
				return ((TimeSpan)editor.Value).Ticks;
			}
			else if (this.ValueType == typeof(TimeSpan))
				return editor.Value;
			else
				throw new NotSupportedException(this.ValueType.ToString() + " is not supported for the underlying value type of the cell.");
		}

		/// <summary>
		/// A fresh field pack with the style Format and the column bounds makes the display text
		/// match what the editor would show.
		/// </summary>
		protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
		{
			if (value == DBNull.Value || value == null)
				return cellStyle.NullValue;

			TimeSpanEditorColumn col = (TimeSpanEditorColumn)this.DataGridView.Columns[this.ColumnIndex];

			TimeSpanFieldPack fieldPack = new TimeSpanFieldPack(cellStyle.Format, 
				col.MinDuration, col.MaxDuration);
			fieldPack.Value = GetValueAsTimeSpan(value);
			return fieldPack.Text;
		}
	}
}
