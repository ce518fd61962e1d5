/*
 * Provides a checkbox field for a field pack editor, holding a bool in Value and showing no text.
 * Clicks toggle it only when the button is released while the pointer is still over the field, and
 * the space key also toggles it. Sizing, drawing and repainting go through the owning editor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RenbeTra.SmartFieldPackEditor
{
	/// <summary>
	/// Summary description for CheckboxField.
	/// </summary>
	public class CheckboxField : Field
	{
		public static readonly string CheckboxFieldName = "checkbox";

		bool _pushed;
		bool _mouseOver;

		public CheckboxField(bool checkedState)
			: base()
		{
			Name = CheckboxFieldName;

			Value = checkedState;
		}

		public override Size GetSize(Graphics graphics)
		{
			// The width is the system menu check mark width, and the height spans the editor's
			// whole client area.
			return new Size(SystemInformation.MenuCheckSize.Width, OwnerFieldPack.OwnerEditor.ClientRectangle.Height);
		}

		#region Methods

		/// <summary>
		/// Gets or sets Checked property using boolean.
		/// </summary>
		public bool Checked
		{
			get { return (bool)Value; }
			set
			{
				// The pack is only told about real changes, so assigning the current state does
				// nothing.
				if ((bool)Value != value)
				{
					OwnerFieldPack.ComputeAndSetValueFromField(this, value);
				}
			}
		}

		#endregion

		#region Field - Interface

		public override string Text
		{
			get { return ""; }
		}

		public override void Draw(Graphics graphics, Rectangle rect, bool selected)
		{
			// Centers a square of side rect.Width measured from zero, not from the incoming
			// rect.Y: with height 20 and width 13, Y becomes 3.
			rect.Y = (rect.Height - rect.Width) / 2;
			rect.Height = rect.Width;

			rect = TranformRectIfRTL(rect);
			OwnerFieldPack.OwnerEditor.DrawCheckBox(this, graphics, rect, _pushed, _mouseOver, selected);
		}

		public override bool IsValidChar(char c)
		{
			return (c == ' ');
		}

		public override void OnKeyPress(KeyPressEventArgs e, out bool outOfEdition)
		{
			Value = !Checked;
			outOfEdition = false;
		}

		public override void OnMouseDown(MouseEventArgs e)
		{
			_pushed = true;
			_mouseOver = true;
			OwnerFieldPack.OwnerEditor.Invalidate();
			// Mouse capture makes the editor still get the mouse-up when the button is released
			// outside it.
			OwnerFieldPack.OwnerEditor.Capture = true;

			base.OnMouseDown(e);
		}

		public override void OnMouseMove(MouseEventArgs e)
		{
			if (!_mouseOver)
			{
				_mouseOver = true;

				OwnerFieldPack.OwnerEditor.Invalidate();
			}

			base.OnMouseMove(e);
		}

		public override void OnMouseLeave(EventArgs e)
		{
			_mouseOver = false;

			OwnerFieldPack.OwnerEditor.Invalidate();

			base.OnMouseLeave(e);
		}

		public override void OnMouseUp(MouseEventArgs e)
		{
			// A mouse leave clears _mouseOver, so dragging off the field before releasing cancels
			// the toggle.
			if (_pushed
				&& _mouseOver)
			{
				Checked = !Checked;
			}
			_pushed = false;
			_mouseOver = false;

			OwnerFieldPack.OwnerEditor.Invalidate();
			OwnerFieldPack.OwnerEditor.Capture = false;

			base.OnMouseUp(e);
		}

		#endregion
	}
}
