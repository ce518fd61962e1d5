using System;
using System.Drawing;
using System.Windows.Forms;

namespace RenbeTra.SmartFieldPackEditor
{
	#region UpDownButtonField definition
	public class UpDownButtonField : Field
	{
		/// <summary>
		/// Returns the standard name of the up down button field.
		/// </summary>
		/// <remarks>
		/// The FieldPackEditor uses basics strings to indentify each <see cref="RenbeTra.SmartFieldPackEditor.Field"/>: "updownbutton" and "dropdownbutton".
		/// Use the <see cref="RenbeTra.SmartFieldPackEditor.Field.Name"/> property to rename an existing up down button field.
		/// </remarks>
		public static readonly string UpDownButtonFieldName = "updownbutton";

		public enum ButtonID {None, Up, Down};
    
		private ButtonID		_pushed;	// True if the button has been clicked
		private ButtonID		_captured;	// True if the mouse has been captured (the mouse has been clicked down, but not up yet)
		private ButtonID		_mouseOver; // True if the mouse hovers the button
		private System.Windows.Forms.Timer _timer;
		private int				_timerInterval;

		/// <summary>
		/// Constructs a new instance of the <see cref="RenbeTra.SmartFieldPackEditor.UpDownButtonField"/> class.
		/// </summary>
		public UpDownButtonField() : base()
		{
			Name = UpDownButtonFieldName;
			ReadOnly = true;
			Actionable = true;
		}

		/// <summary>
		/// Returns whether the field can get the focus or not.
		/// </summary>
		public override bool Selectable
		{
			get  {return false;}
			set {}
		}

		/// <summary>
		/// Returns the width of a <see cref="RenbeTra.SmartFieldPackEditor.UpDownButtonField"/>: the witdh of a
		/// <see cref="System.Windows.Forms.SystemInformation.VerticalScrollBarWidth"/>, since the Height doesn't take into 
		/// account the space of its inner borders....
		/// </summary>
		/// <param name="graphics"> The <see cref="RenbeTra.SmartFieldPackEditor.FieldPackEditor"/> current graphics (see 
		/// the OnPaint method of the <see cref="RenbeTra.SmartFieldPackEditor.FieldPackEditor"/>)</param>
		/// <returns>The size of the control, without the <see cref="RenbeTra.SmartFieldPackEditor.Field.LeftSpace"/> and 
		/// <see cref="RenbeTra.SmartFieldPackEditor.Field.RightSpace"/> 
		/// properties taken into account.</returns>
		public override Size GetSize(Graphics graphics)
		{
			return new Size(SystemInformation.VerticalScrollBarWidth, 
				OwnerFieldPack.OwnerEditor.ClientRectangle.Height);
		}

		/// <summary>
		/// Called by the system to draw the field.
		/// </summary>
		public override void Draw(Graphics graphics, Rectangle rect, bool selected)
		{
			rect = TranformRectIfRTL (rect);
			OwnerFieldPack.OwnerEditor.DrawUpDownButton(graphics, rect, _pushed, _mouseOver, OwnerFieldPack.OwnerEditor.Enabled, OwnerFieldPack.Enabled);
		}

		/// <summary>
		/// Called by the system when a mouse button is pressed when source is editing a field. 
		/// </summary>
		/// <param name="e">Mouse informations.</param>
		public override void OnMouseDown(MouseEventArgs e)
		{
			if (OwnerFieldPack.Enabled)
			{
				Rectangle member = OwnerFieldPack.OwnerEditor.TranformRectIfRTL (CurrentlyDisplayedAtRect);

				// Up button
				if (e.Y < member.Height / 2)
					_pushed = _captured = ButtonID.Up;
				else
					// Down button
					_pushed = _captured = ButtonID.Down;

				OwnerFieldPack.OwnerEditor.Invalidate ();
				OwnerFieldPack.OwnerEditor.Capture = true;	// Makes LostFocus not called!

				HandleUpDownButton (_pushed);

				StartTimer ();
			}

			base.OnMouseDown (e);
		}

		private void HandleUpDownButton (ButtonID buttonId)
		{
			Field selectedField = OwnerFieldPack.OwnerEditor.SelectedField;

			if (selectedField != null)
			{
				selectedField.EditionInProgress = false;

				if (_pushed == ButtonID.Up)
					selectedField.Increment ();
				else
					selectedField.Decrement ();
			}
		}

		/// <summary>
		/// Called by the system when the mouse moves in the field.
		/// </summary>
		/// <param name="e">Mouse informations.</param>
		public override void OnMouseMove(MouseEventArgs e)
		{
			Rectangle rect = OwnerFieldPack.OwnerEditor.TranformRectIfRTL (CurrentlyDisplayedAtRect);

			if (OwnerFieldPack.OwnerEditor.Capture)
			{
				// We are clicking down inside the UpDown button
				Rectangle button = rect;
				button.Height /= 2;

				if (_captured == ButtonID.Down)
					button.Y += button.Height;

				if (button.Contains (e.X, e.Y))
				{
					if (_pushed != _captured)
					{
						StartTimer ();
						_pushed = _captured;
						OwnerFieldPack.OwnerEditor.Invalidate ();
					}
				}
				else if (_pushed != ButtonID.None)
				{
					StopTimer ();
					_pushed = ButtonID.None;
					OwnerFieldPack.OwnerEditor.Invalidate ();
				}
			}

			// Calculates the Up and Down button rects
			int height = (int) Math.Round ((double) rect.Height / 2, 0);
			int width = rect.Width;
			Rectangle buttonUp = new Rectangle	(rect.Left, 0, width, height);
			Rectangle buttonDown = new Rectangle (rect.Left, height, width, height);

			// Are we hovering the Up button?
			if (buttonUp.Contains (e.X, e.Y))
			{
				_mouseOver = ButtonID.Up;
				OwnerFieldPack.OwnerEditor.Invalidate ();
			}
				// Or the Down button?
			else if (buttonDown.Contains (e.X, e.Y))
			{
				_mouseOver = ButtonID.Down;
				OwnerFieldPack.OwnerEditor.Invalidate ();
			}

			base.OnMouseMove (e);
		}

		/// <summary>
		/// Called by the system when a mouse button is pressed when the mouse leaves the editing field. 
		/// </summary>
		/// <param name="e">Mouse informations.</param>
		public override void OnMouseUp(MouseEventArgs e)
		{
			if (OwnerFieldPack.OwnerEditor.TranformRectIfRTL (CurrentlyDisplayedAtRect).Contains (new Point (e.X, e.Y)))
			{
				// Stops repeating
				if (e.Button == MouseButtons.Left)
				{
					_pushed = ButtonID.None;
				}

				_captured = ButtonID.None;

				StopTimer();

				OwnerFieldPack.OwnerEditor.Capture = false;
				OwnerFieldPack.OwnerEditor.Invalidate();
			}
			base.OnMouseUp (e);
		}
		
		/// <summary>
		/// Called by the system when a mouse button is pressed when the mouse leaves the editing field.
		/// </summary>
		/// <param name="e">Nothing to say about this parameter.</param>
		public override void OnMouseLeave (EventArgs e)
		{
			StopTimer ();

			_mouseOver = ButtonID.None;
			_pushed = ButtonID.None; 

			OwnerFieldPack.OwnerEditor.Invalidate ();

			base.OnMouseLeave (e);
		}

		protected void StartTimer()
		{
			if (_timer == null)
			{
				_timer = new Timer();
				_timer.Tick += new EventHandler(TimerHandler);
			}

			_timerInterval = 500;
			_timer.Interval = _timerInterval;
			_timer.Start();
		}

		protected void StopTimer()
		{
			if (_timer != null)
			{
				_timer.Stop();
				_timer.Dispose();
				_timer = null;
			}
		}

		private void TimerHandler(Object source, System.EventArgs args)
		{
			if (OwnerFieldPack.OwnerEditor.Capture)
			{
				HandleUpDownButton (_pushed);

				// "7/10" makes an in/de-crease of the speed at the beginning/end of the repeat sequence
				_timerInterval *= 7;
				_timerInterval /= 10;

				if (_timerInterval < 1)
					_timerInterval = 1;

				_timer.Interval = _timerInterval;
			}
		}
	}
	#endregion
}
