/*
 * Base of every segment of a pack: it holds a value, raises ValueChanged only when the value
 * really changes, and takes its font and colors from its OwnerFieldPack, which must be set before
 * it is measured or drawn. Typed digits go into an edition buffer. The first key press starts an
 * edition, and ending the edition calls CommitChanges with the typed digits still readable.
 * Key-down handling ends any edition before calling the overridable Increment, Decrement, GoHome
 * and GoEnd.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RenbeTra.SmartFieldPackEditor
{
	/// <summary>
	/// One segment of a <see cref="FieldPack"/> (a day, an hour, a number, a static text, a button...).
	/// A field shows its value, is drawn in the rectangle its pack gives it and edits its value from
	/// the keys typed while it is selected.
	/// </summary>
	public abstract class Field
	{
		public delegate void ValueChangedEventHandler(object sender, ValueChangedEventArgs e);

		public enum TextAlignments
		{
			Left,
			Center,
			Right
		}

		public event ValueChangedEventHandler ValueChanged;

		private string _name = "";
		private object _value;
		private FieldPack _ownerFieldPack;
		private bool _readOnly;
		private bool _selectable = true;
		private bool _typeable = true;
		private bool _actionable;
		private bool _editionInProgress;
		private bool _committing;
		private int _maxChars;
		/// <summary>
		/// -1 means no edition is in progress; otherwise it counts the digits typed so far.
		/// </summary>
		private int _currentTypePos = -1;
		private char[] _editionBuffer = new char[0];

		protected Field()
		{
		}

		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		public int Index { get; set; }

		public virtual object Value
		{
			get { return _value; }
			set
			{
				// Null-aware comparison, so setting an equal value again raises no event.
				if (_value == null ? value != null : !_value.Equals(value))
				{
					_value = value;
					if (ValueChanged != null)
						ValueChanged(this, new ValueChangedEventArgs(value));
				}
			}
		}

		public virtual FieldPack OwnerFieldPack
		{
			get { return _ownerFieldPack; }
			set { _ownerFieldPack = value; }
		}

		public virtual bool ReadOnly
		{
			get { return _readOnly; }
			set { _readOnly = value; }
		}

		public virtual bool Selectable
		{
			get { return _selectable; }
			set { _selectable = value; }
		}

		public bool Typeable
		{
			get { return _typeable; }
			set { _typeable = value; }
		}

		/// <summary>True for the fields that act on a click (buttons, check box).</summary>
		public bool Actionable
		{
			get { return _actionable; }
			set { _actionable = value; }
		}

		public int MaxChars
		{
			get { return _maxChars; }
			set { _maxChars = value; }
		}

		public Rectangle CurrentlyDisplayedAtRect { get; set; }

		protected Size MaxSize { get; set; }

		public Font Font
		{
			// Font and ForeColor both read the owner pack, so they need OwnerFieldPack set.
			get { return OwnerFieldPack.Font; }
		}

		public Color ForeColor
		{
			get { return OwnerFieldPack.ForeColor; }
		}

		public virtual TextAlignments TextAlignment
		{
			get { return TextAlignments.Left; }
		}

		#region Edition

		/// <summary>
		/// True while the user types the digits of a new value. Setting it to false commits the typed value.
		/// </summary>
		public bool EditionInProgress
		{
			get { return _editionInProgress; }
			set
			{
				if (_editionInProgress == value)
					return;

				_editionInProgress = value;
				if (value)
				{
					// The buffer holds at least 10 digits, so MaxChars 0 still gets room.
					_editionBuffer = new char[Math.Max(MaxChars, 10)];
					_currentTypePos = 0;
				}
				else
				{
					// Nothing is committed when no digit was typed; _committing stops a nested end
					// of edition, made inside CommitChanges, from committing twice.
					if (!_committing && _currentTypePos > 0)
					{
						_committing = true;
						try
						{
							CommitChanges();
						}
						finally
						{
							_committing = false;
						}
					}
					// Reset only after the commit, so CommitChanges still reads the typed digits
					// through CurrentTypePos.
					_currentTypePos = -1;
				}
			}
		}

		protected char[] EditionBuffer
		{
			get { return _editionBuffer; }
		}

		protected int CurrentTypePos
		{
			get { return _currentTypePos; }
			set { _currentTypePos = value; }
		}

		/// <summary>The number typed so far, or the value when no edition is in progress.</summary>
		protected virtual int ValueCurrentlyInEdition
		{
			get
			{
				if (CurrentTypePos == -1)
					return (int)Value;

				int v = 0;
				for (int i = 0; i < CurrentTypePos; i++)
					v = v * 10 + EditionBuffer[i];
				return v;
			}
		}

		protected virtual void CommitChanges()
		{
			EditionInProgress = false;
		}

		public virtual bool IsValidChar(char c)
		{
			// By default only the digits 0-9 are accepted, and only in a typeable field that isn't
			// read-only.
			return Typeable && !ReadOnly && c >= '0' && c <= '9';
		}

		public virtual void OnKeyPress(KeyPressEventArgs e, out bool outOfEdition)
		{
			EditionInProgress = true;
			// Callers are expected to pass only characters that IsValidChar accepted; the digit
			// value is stored.
			EditionBuffer[CurrentTypePos] = (char)(e.KeyChar - '0');
			CurrentTypePos++;

			// With MaxChars 2, the second digit ends the edition and commits; MaxChars 0 ends it
			// after one digit.
			outOfEdition = CurrentTypePos >= Math.Max(MaxChars, 1);
			if (outOfEdition)
				EditionInProgress = false;
		}

		#endregion

		#region Text and drawing

		public virtual string Text
		{
			get
			{
				if (EditionInProgress)
				{
					string typed = "";
					for (int i = 0; i < CurrentTypePos; i++)
						typed += (char)('0' + EditionBuffer[i]);
					return typed;
				}

				return Value == null ? "" : Value.ToString();
			}
		}

		public virtual Size GetSize(Graphics graphics)
		{
			return GetSize(graphics, Text);
		}

		protected Size GetSize(Graphics graphics, string text)
		{
			// Empty text is measured as a space, so an empty field keeps a width.
			if (text == null || text.Length == 0)
				text = " ";

			// Measured between two marks, so that leading and trailing spaces count too
			Size proposed = new Size(int.MaxValue, int.MaxValue);
			TextFormatFlags flags = TextFormatFlags.NoPadding | TextFormatFlags.SingleLine | TextFormatFlags.NoPrefix;
			Size size = TextRenderer.MeasureText(graphics, "|" + text + "|", Font, proposed, flags);
			Size marks = TextRenderer.MeasureText(graphics, "||", Font, proposed, flags);
			// For example, "|ab|" at 20 pixels less "||" at 6 gives 14 pixels for "ab", spaces
			// included.
			return new Size(size.Width - marks.Width, size.Height);
		}

		protected Rectangle TranformRectIfRTL(Rectangle rect)
		{
			return OwnerFieldPack.OwnerEditor.TranformRectIfRTL(rect);
		}

		public virtual void Draw(Graphics graphics, Rectangle rect, bool selected)
		{
			FieldPackEditor editor = OwnerFieldPack.OwnerEditor;
			Color foreColor = ForeColor;

			// Disabled wins over read-only; a selected field in a focused editor is then
			// highlighted over both.
			if (!OwnerFieldPack.Enabled || !editor.Enabled)
				foreColor = editor.DisabledForeColor;
			else if (ReadOnly)
				foreColor = editor.ReadonlyForeColor;

			// The rectangle is mirrored when the editor lays out right to left.
			Rectangle textRect = TranformRectIfRTL(rect);
			if (selected && editor.Focused)
			{
				graphics.FillRectangle(SystemBrushes.Highlight, textRect);
				foreColor = SystemColors.HighlightText;
			}

			int align = TextAlignment == TextAlignments.Right ? Win32Calls.DT_RIGHT
				: TextAlignment == TextAlignments.Center ? Win32Calls.DT_CENTER : Win32Calls.DT_LEFT;
			Win32Calls.DrawText(graphics, Text, ref textRect, Font, foreColor,
				align | Win32Calls.DT_VCENTER | Win32Calls.DT_SINGLELINE | (editor.IsRightToLeft ? Win32Calls.DT_RTLREADING : 0));
		}

		#endregion

		#region Value changes

		/// <summary>
		/// Empty by default; value fields override these four moves.
		/// </summary>
		public virtual void Increment()
		{
		}

		public virtual void Decrement()
		{
		}

		public virtual void GoHome()
		{
		}

		public virtual void GoEnd()
		{
		}

		#endregion

		#region Events relayed by the editor

		public virtual void OnSelect()
		{
		}

		public virtual void OnDeselect()
		{
			// Leaving a field commits whatever was typed in it.
			EditionInProgress = false;
		}

		/// <summary>Up/Down (or +/-) change the value, Home/End set its bounds.</summary>
		public virtual void OnKeyDown(KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Up:
				case Keys.Add:
					// Each key ends the edition first, so the typed number is committed before the
					// move reads the value; other keys stay unhandled.
					EditionInProgress = false;
					Increment();
					e.Handled = true;
					break;
				case Keys.Down:
				case Keys.Subtract:
					EditionInProgress = false;
					Decrement();
					e.Handled = true;
					break;
				case Keys.Home:
					EditionInProgress = false;
					GoHome();
					e.Handled = true;
					break;
				case Keys.End:
					EditionInProgress = false;
					GoEnd();
					e.Handled = true;
					break;
			}
		}

		public virtual void OnMouseDown(MouseEventArgs e)
		{
		}

		public virtual void OnMouseMove(MouseEventArgs e)
		{
		}

		public virtual void OnMouseUp(MouseEventArgs e)
		{
		}

		public virtual void OnMouseEnter(EventArgs e)
		{
		}

		public virtual void OnMouseLeave(EventArgs e)
		{
		}

		#endregion
	}
}
