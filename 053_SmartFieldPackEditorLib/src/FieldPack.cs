using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace RenbeTra.SmartFieldPackEditor
{
	/// <summary>
	/// A group of <see cref="Field"/>s of a <see cref="FieldPackEditor"/> that edits one value:
	/// the pack gives its value to its fields (<see cref="UpdateFields"/>) and composes its value
	/// again from an edited field (<see cref="ComputeAndSetValueFromField"/>).
	/// </summary>
	public class FieldPack : IEnumerable
	{
		public event EventHandler ValueChanged;
		public event EventHandler MinValueChanged;
		public event EventHandler MaxValueChanged;
		public event EventHandler FixedWidthChanged;
		public event EventHandler NullStringChanged;

		private ArrayList _fields = new ArrayList();
		private FieldPackEditor _ownerEditor;
		private EmptyField _emptyField = new EmptyField();
		private EmptyFieldPack _emptyFieldPack;
		private object _value;
		private object _minValue;
		private object _maxValue;
		private string _nullString = "";
		private bool _fixedWidth = true;
		private bool _enabled = true;
		private bool _inEditionWithDropDown;
		private int _valueSetCounter;
		private int _updateFieldsCounter;
		private bool _valueChangedPending;
		private Color _foreColor = Color.Empty;

		public FieldPack()
		{
			Name = "";
			IsValued = true;
			IsNull = true;
			Visible = true;
			Tabable = true;
			SeparatorWidth = 3;
		}

		#region Identity and owner

		public string Name { get; set; }

		public int Index { get; set; }

		public virtual FieldPackEditor OwnerEditor
		{
			get { return _ownerEditor; }
			set { _ownerEditor = value; }
		}

		public virtual CultureInfo CultureInfo
		{
			get { return OwnerEditor != null ? OwnerEditor.CultureInfo : CultureInfo.CurrentCulture; }
		}

		public Font Font
		{
			get { return OwnerEditor != null ? OwnerEditor.Font : Control.DefaultFont; }
		}

		public virtual Color ForeColor
		{
			get
			{
				if (_foreColor != Color.Empty)
					return _foreColor;
				return OwnerEditor != null ? OwnerEditor.GetForeColor() : SystemColors.ControlText;
			}
			set { _foreColor = value; }
		}

		public Color BackColor
		{
			get { return OwnerEditor != null ? OwnerEditor.DrawManager.GetEditorBackColor() : SystemColors.Window; }
		}

		#endregion

		#region State

		/// <summary>False for packs without a value of their own (buttons, placeholders).</summary>
		public bool IsValued { get; set; }

		/// <summary>True until a value is set, and while the value is null.</summary>
		public bool IsNull { get; protected set; }

		public bool Visible { get; set; }

		/// <summary>True if the Tab key stops on this pack.</summary>
		public bool Tabable { get; set; }

		/// <summary>True for packs that stay at the right side of the editor.</summary>
		public bool Anchored { get; protected set; }

		public bool AcceptsDeleteKey { get; set; }

		public bool CanBeEditedWithDropDown { get; set; }

		public bool Enabled
		{
			get { return _enabled; }
			set
			{
				_enabled = value;
				if (OwnerEditor != null)
					OwnerEditor.Invalidate();
			}
		}

		public bool InEditionWithDropDown
		{
			get { return _inEditionWithDropDown; }
			set
			{
				_inEditionWithDropDown = value;
				if (OwnerEditor != null)
					OwnerEditor.Invalidate();
			}
		}

		public bool FixedWidth
		{
			get { return _fixedWidth; }
			set
			{
				if (_fixedWidth != value)
				{
					_fixedWidth = value;
					if (FixedWidthChanged != null)
						FixedWidthChanged(this, EventArgs.Empty);
				}
			}
		}

		/// <summary>Text shown in place of the fields while the value is null.</summary>
		public string NullString
		{
			get { return _nullString; }
			set
			{
				if (_nullString != value)
				{
					_nullString = value;
					ResetEmptyFieldPack();
					if (NullStringChanged != null)
						NullStringChanged(this, EventArgs.Empty);
				}
			}
		}

		/// <summary>Space between this pack and the next one.</summary>
		public int SeparatorWidth { get; set; }

		/// <summary>Space between two fields of this pack.</summary>
		public int FieldSeparatorWidth { get; set; }

		public Rectangle CurrentlyDisplayedAtRect { get; set; }

		#endregion

		#region Value

		/// <summary>Last non-null value, given back when the user types in a null pack.</summary>
		public object PreviousValue { get; set; }

		public virtual object Value
		{
			get { return _value; }
			set
			{
				_value = value;
				if (value != null && value != DBNull.Value)
					PreviousValue = value;

				if (OwnerEditor != null)
				{
					OwnerEditor.RecalcLayout();
					MoveSelectionToShownPack();
				}

				if (_valueSetCounter > 0)
					_valueChangedPending = true;
				else if (ValueChanged != null)
					ValueChanged(this, EventArgs.Empty);
			}
		}

		public object MinValue
		{
			get { return _minValue; }
			set
			{
				_minValue = value;
				if (MinValueChanged != null)
					MinValueChanged(this, EventArgs.Empty);
			}
		}

		public object MaxValue
		{
			get { return _maxValue; }
			set
			{
				_maxValue = value;
				if (MaxValueChanged != null)
					MaxValueChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>Starts a value change: ValueChanged is raised once, when the outermost change ends.</summary>
		protected void BeginValueSet()
		{
			_valueSetCounter++;
		}

		protected void EndValueSet()
		{
			_valueSetCounter--;
			if (_valueSetCounter == 0 && _valueChangedPending)
			{
				_valueChangedPending = false;
				if (ValueChanged != null)
					ValueChanged(this, EventArgs.Empty);
			}
		}

		protected virtual void UpdateFields()
		{
		}

		protected void BeginUpdateFields()
		{
			_updateFieldsCounter++;
		}

		protected void EndUpdateFields()
		{
			_updateFieldsCounter--;
			if (OwnerEditor != null)
				OwnerEditor.Invalidate();
		}

		protected bool IsInsideUpdateFields
		{
			get { return _updateFieldsCounter > 0; }
		}

		/// <summary>Sets the pack's value from the new value of one of its fields; false if it can't.</summary>
		public virtual bool ComputeAndSetValueFromField(Field editedField, object value)
		{
			editedField.Value = value;
			return true;
		}

		public virtual void GoHome()
		{
		}

		public virtual IDropDownContent GetDropDownContent()
		{
			return null;
		}

		public string Text
		{
			get
			{
				string text = "";
				foreach (Field f in this)
					text += f.Text;
				return text;
			}
		}

		#endregion

		#region Null placeholder

		public EmptyField EmptyField
		{
			get { return _emptyField; }
		}

		/// <summary>Pack shown in place of this one while its value is null.</summary>
		public EmptyFieldPack EmptyFieldPack
		{
			get
			{
				if (_emptyFieldPack == null)
				{
					_emptyFieldPack = new EmptyFieldPack(this, NullString);
					_emptyFieldPack.Enabled = Enabled;
					if (OwnerEditor != null)
						_emptyFieldPack.OwnerEditor = OwnerEditor;
				}
				return _emptyFieldPack;
			}
		}

		/// <summary>
		/// Keeps the editor's selection on what is shown: the placeholder while the value is null,
		/// the first editable field once there is a value again.
		/// </summary>
		private void MoveSelectionToShownPack()
		{
			Field selected = OwnerEditor.SelectedField;
			if (selected == null || !IsValued)
				return;

			if (IsNull && selected.OwnerFieldPack == this)
				OwnerEditor.SelectedField = EmptyFieldPack.GetField(0);
			else if (!IsNull && selected.OwnerFieldPack == _emptyFieldPack)
			{
				foreach (Field field in this)
				{
					if (field.Selectable && !field.ReadOnly)
					{
						OwnerEditor.SelectedField = field;
						break;
					}
				}
			}
		}

		protected void ResetEmptyFieldPack()
		{
			if (_emptyFieldPack != null && OwnerEditor != null && OwnerEditor.SelectedField != null
				&& OwnerEditor.SelectedField.OwnerFieldPack == _emptyFieldPack)
				OwnerEditor.SelectedField = null;

			_emptyFieldPack = null;
		}

		#endregion

		#region Fields

		public int Count
		{
			get { return _fields.Count; }
		}

		public IEnumerator GetEnumerator()
		{
			return _fields.GetEnumerator();
		}

		public Field GetField(int index)
		{
			if (index >= 0 && index < _fields.Count)
				return (Field)_fields[index];
			return EmptyField;
		}

		/// <summary>The first field of that name, or <see cref="EmptyField"/>.</summary>
		public Field GetField(string name)
		{
			foreach (Field field in _fields)
			{
				if (field.Name == name)
					return field;
			}
			return EmptyField;
		}

		public int GetFieldIndex(string name)
		{
			for (int i = 0; i < _fields.Count; i++)
			{
				if (((Field)_fields[i]).Name == name)
					return i;
			}
			return -1;
		}

		public void AddField(Field field)
		{
			InsertField(field, _fields.Count);
		}

		public void InsertField(Field field, int index)
		{
			_fields.Insert(index, field);
			ReindexFields();
			field.OwnerFieldPack = this;

			if (OwnerEditor != null)
			{
				OwnerEditor.OnFieldAdded(new FieldAddedEventArgs(field));
				OwnerEditor.RecalcLayout();
			}
		}

		public void RemoveField(int index)
		{
			Field field = (Field)_fields[index];
			if (OwnerEditor != null && OwnerEditor.SelectedField == field)
				OwnerEditor.SelectedField = null;

			_fields.RemoveAt(index);
			ReindexFields();

			if (OwnerEditor != null)
				OwnerEditor.RecalcLayout();
		}

		public void ClearFields()
		{
			if (OwnerEditor != null)
				OwnerEditor.OnFieldPackCleared(this);

			_fields.Clear();
		}

		private void ReindexFields()
		{
			for (int i = 0; i < _fields.Count; i++)
				((Field)_fields[i]).Index = i;
		}

		#endregion

		#region Layout and drawing

		/// <summary>Places the fields one after the other from the left of the available rectangle.</summary>
		public virtual void RepositionFields(Graphics graphics, Rectangle availableRect)
		{
			int x = availableRect.Left;
			int width = 0;

			foreach (Field field in this)
			{
				Size size = field.GetSize(graphics);
				field.CurrentlyDisplayedAtRect = new Rectangle(x, availableRect.Top, size.Width, availableRect.Height);
				x += size.Width + FieldSeparatorWidth;
				width = x - FieldSeparatorWidth - availableRect.Left;
			}

			CurrentlyDisplayedAtRect = new Rectangle(availableRect.Left, availableRect.Top, width, availableRect.Height);
		}

		public virtual void Draw(Graphics graphics)
		{
			foreach (Field field in this)
				field.Draw(graphics, field.CurrentlyDisplayedAtRect, field == OwnerEditor.SelectedField);
		}

		#endregion

		#region Events relayed by the editor

		public virtual void OnKeyDown(KeyEventArgs e)
		{
			Field field = OwnerEditor.SelectedField;
			if (field != null && field.OwnerFieldPack == this && !field.ReadOnly)
				field.OnKeyDown(e);
		}

		public virtual void OnMouseWheel(MouseEventArgs e)
		{
			Field field = OwnerEditor.SelectedField;
			if (field != null && field.OwnerFieldPack == this && !field.ReadOnly)
			{
				field.EditionInProgress = false;
				if (e.Delta > 0)
					field.Increment();
				else if (e.Delta < 0)
					field.Decrement();
			}
		}

		/// <summary>Commits what is being typed before the editor validates.</summary>
		public void TriggerValidating(CancelEventArgs e)
		{
			foreach (Field field in this)
				field.EditionInProgress = false;
		}

		#endregion
	}
}
