/*
 * Hosts the duration editor inside a DataGridView cell by implementing the grid's editing-control
 * members. The grid sets the row and grid references, applies the cell style as custom format,
 * colors, font and null text, and then prepares the control for editing. Value changes, and typing
 * still in progress, set the changed flag and mark the current cell dirty so the grid knows to
 * commit. Typed input that is still pending is committed on Enter, on Tab and during validation.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace RenbeTra.SmartFieldPackEditor.Duration
{
	[ToolboxItem(false)]
	public class DataGridViewTimeSpanEditor : TimeSpanEditor, IDataGridViewEditingControl
	{
		// Implements the IDataGridViewEditingControl interface.
		int				rowIndex;
		DataGridView	dataGridView;
		bool			valueChanged = false;
		
		
		#region IDataGridViewEditingControl Members

		public object EditingControlFormattedValue
		{
			get 
			{
				// Return the value of the Editor as formatted for the cell, 
				// not the duration itself.
				if (this.Value == null || this.Value == DBNull.Value)
					return NullString;
				else
					return this.Text;
			}
			set
			{
				// Set the value of the Editor to the given formatted value.
				if (value is string)
				{
					// An empty string clears the value to null, other strings are parsed by the
					// duration field pack, and values that are not strings are ignored.
					if ((value as string).Length == 0)
					{
						this.Value = null;
					}
					else
						this.Value = ((TimeSpanFieldPack)GetFieldPack(TimeSpanFieldPack.FieldPackName)).Parse((string)value);
				}
			}
		}

		public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
		{
			return EditingControlFormattedValue;
		}

		public virtual void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
		{
			// Set the editing control properties according to the cell style.
			this.Format = TimeSpanEditorFormat.Custom;
			// The cell style's Format string becomes the editor's custom format.
			this.CustomFormat = dataGridViewCellStyle.Format;
			this.BackColor = dataGridViewCellStyle.BackColor;
			this.ForeColor = dataGridViewCellStyle.ForeColor;
			this.Font = dataGridViewCellStyle.Font;
			this.NullString = dataGridViewCellStyle.NullValue as string;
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
			// Let the grid handle the keys listed, the editor handles all others.
			switch (key & Keys.KeyCode)
			{
				case Keys.Tab:
				case Keys.Enter:
				case Keys.Escape:
				case Keys.F2:
					return false;

				default:
					return true;
			}
		}

		public virtual void PrepareEditingControlForEdit(bool selectAll)
		{
			FieldPack fp = GetFieldPack(TimeSpanFieldPack.FieldPackName);
			// No separators, no border and variable width make the editor fit inside the cell;
			// typing then moves to the next field on its own.
			fp.FieldSeparatorWidth = 0;
			base.BorderStyle = BorderStyle.None;

			FixedWidth = false;
			JumpToNextFieldOnEdition = true;
			SelectFirstEditableField();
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
				return base.Cursor;
			}
		}

		#endregion
		
		protected override void OnValueChanged(FieldPack fieldPack, EventArgs eventargs)
		{
			// Outside a grid no dirty notification is sent, but the base event still fires.
			if (EditingControlDataGridView != null)
			{
				this.valueChanged = true;
				EditingControlDataGridView.NotifyCurrentCellDirty(true);
			}
			base.OnValueChanged (fieldPack, eventargs);
		}
		
		protected override void OnKeyUp(KeyEventArgs e)
		{
			// Typing that has not yet changed the value still marks the cell dirty, so the grid
			// treats the cell as being edited.
			if (EditingControlDataGridView != null && SelectedField != null && SelectedField.EditionInProgress)
			{
				this.valueChanged = true;
				EditingControlDataGridView.NotifyCurrentCellDirty(true);
			}
			
			base.OnKeyUp (e);
		}

		protected override bool ProcessDialogKey(Keys keyData)
		{
			// Due to - http://support.microsoft.com/?kbid=813812 :
			// Make sure the value is committed.
			Keys key = keyData & Keys.KeyCode;
			// Without this, input that was typed but not committed would be lost when the grid
			// moves focus on Enter or Tab.
			if (key == Keys.Enter || key == Keys.Tab)
				this.CommitChanges();
			return base.ProcessDialogKey (keyData);
		}

		protected override void OnValidating(System.ComponentModel.CancelEventArgs e)
		{
			CommitChanges();
			base.OnValidating (e);
		}
	}
}
