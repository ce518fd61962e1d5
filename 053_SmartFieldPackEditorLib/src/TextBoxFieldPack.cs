using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RenbeTra.SmartFieldPackEditor.DateTimePack;

namespace RenbeTra.SmartFieldPackEditor
{
	/// <summary>
	/// TextBox used by the <see cref="RenbeTra.SmartFieldPackEditor.TextboxFieldPack"/> to edit its text.
	/// </summary>
	[System.ComponentModel.ToolboxItem(false)] 
	public class FpeTextBox : TextBox
	{
		public FpeTextBox()
			: base()
		{
		}
	}

	/// <summary>
	/// Use this class to manipulate <see cref="RenbeTra.SmartFieldPackEditor.FieldPackEditor"/> read-only field packs.
	/// </summary>
	/// <seealso cref="RenbeTra.SmartFieldPackEditor.FieldPackEditor"/>
	/// <example>
	/// <code lang="vb">
	/// Imports RenbeTra.SmartFieldPackEditor
	/// 
	/// Dim Editor As FieldPackEditor
	/// Dim TextboxFieldPack As text = New TextboxFieldPack();
	/// Editor.Packs.Add(textbox);
	/// </code>
	/// <code lang="cs">
	/// using RenbeTra.SmartFieldPackEditor;
	/// 
	/// FieldPackEditor Editor;
	/// TextboxFieldPack textboxFieldPack = new TextboxFieldPack();
	/// Editor.Packs.Add(text);
	/// </code>
	/// </example>
	public class TextboxFieldPack : FieldPack
	{
		/// <summary>
		/// Returns the TextBox used to edit the text of the pack. 
		/// You should not need to use this member in normal cases.
		/// </summary>
		public TextBox TextBox
		{ 
			get	{return _textbox;}
		}
		private FpeTextBox _textbox;

		/// <summary>
		/// Returns the standard name of the readonly field pack. 
		/// </summary>
		/// <remarks>
		/// The FieldPackEditor uses a basic string to indentify each <see cref="RenbeTra.SmartFieldPackEditor.FieldPack"/>: "TextBox".
		/// Use the <see cref="RenbeTra.SmartFieldPackEditor.FieldPack.Name"/> property to rename an existing readonly field pack.
		/// </remarks>
		public static readonly string FieldPackName = "TextBox";

		/// <summary>
		/// Constructs a new instance of the <see cref="RenbeTra.SmartFieldPackEditor.TextboxFieldPack"/> class.
		/// </summary>
		public TextboxFieldPack() : base()
		{
			Name = FieldPackName;

			_textbox = new FpeTextBox();

			Value = "";
		}

		/// <summary>
		/// Called when the OnPaint method of the <see cref="RenbeTra.SmartFieldPackEditor.FieldPackEditor"/> is called to initialize the TextBox.
		/// </summary>
		internal void Init()
		{
			_textbox.BorderStyle = BorderStyle.None;
			_textbox.Parent = OwnerEditor;	// Note: set the BackColor quite after!
			_textbox.Font = OwnerEditor.Font;
			_textbox.BackColor = OwnerEditor.DrawManager.GetEditorBackColor();
			_textbox.ForeColor = OwnerEditor.ForeColor;
			_textbox.Left = OwnerEditor.Offset.Width;
			_textbox.Width = CurrentlyDisplayedAtRect.Width;
			
			int fillingHeight, topCenter;

			fillingHeight = OwnerEditor.ClientSize.Height - _textbox.Font.Height;
			topCenter = fillingHeight / 2 + OwnerEditor.Offset.Height; // Offset is used if we are in a group :(
			if (fillingHeight % 2 == 1)
				// The result is odd
				topCenter ++;
			
			_textbox.Top = topCenter;
		}

		/// <summary>
		/// Called when the OnPaint method of the <see cref="RenbeTra.SmartFieldPackEditor.FieldPackEditor"/> will no longer repaint.
		/// This method removes the TextBox.
		/// </summary>
		internal void Deinit()
		{
			OwnerEditor.Controls.Remove (_textbox);
			_textbox = null;
		}

		/// <summary>
		/// The value is a <see cref="System.String"/> representing the text displayed in the <see cref="RenbeTra.SmartFieldPackEditor.TextboxFieldPack"/>. 
		/// </summary>
		public override object Value 
		{ 
			get
			{
				return _textbox.Text;
			} 
			set
			{
				_textbox.Text = value.ToString ();
				IsNull     = false;
			}
		}

		public void Focus ()
		{
			if (_textbox != null)
				_textbox.Focus ();
		}

		/// <summary>
		/// Called by the system to compute the rectangle of the pack.
		/// 
		/// The pack takes the remaining width up to the extremity button pack, if any.
		/// </summary>
		/// <param name="availableRect">rectangle that has initially to be used. Could be Rectangle.Empty if nothing else has been drawn before. This rectangle is the FieldPackEditor client rect, shrinked to remove button areas.</param>
		public override void RepositionFields(Graphics graphics, Rectangle availableRect)
		{
			ExtremityButtonPack eb = OwnerEditor.GetFieldPack(ExtremityButtonPack.FieldPackName) as ExtremityButtonPack;

			// search for the button extremity field pack
			int _right = eb != null ? eb.CurrentlyDisplayedAtRect.Left- 1: OwnerEditor.ClientSize.Width;

			CurrentlyDisplayedAtRect = new Rectangle (OwnerEditor.Offset.Width, availableRect.Top,
				_right - OwnerEditor.Offset.Width,
				availableRect.Height);
		}
	}

	#region DropDownButtonField definition
	/// <summary>
	/// Use this class to manipulate <see cref="RenbeTra.SmartFieldPackEditor.FieldPackEditor"/> drop down button field.
	/// A drop down button field displays a button on the the right side of the component. This button opens a dropdown 
	/// window containing a control like a <see cref="System.Windows.Forms.MonthCalendar"/>, or a 
	/// <see cref="System.Windows.Forms.DataGrid"/>.
	/// </summary>
	/// <seealso cref="RenbeTra.SmartFieldPackEditor.FieldPackEditor"/>
	/// <seealso cref="RenbeTra.SmartFieldPackEditor.DropDownContainer"/>
	/// <example>
	/// <code lang="vb">
	/// Imports RenbeTra.SmartFieldPackEditor
	/// 
	/// Dim Editor As FieldPackEditor
	/// Dim DropDownButtonField As DropDownButtonField = New DropDownButtonField();
	/// If Editor.Packs.Find ("Text") = null then
	///		Editor.Packs.Add (new NumericMaskFieldPack)
	/// End if
	/// Editor.Packs("Text").Fields.Add(DropDownButtonField);
	/// AddHandler DropDown, DropDownButtonField_DropDown
	/// 
	/// Sub DropDownButtonField_DropDown(sender As Object, e As DropDownEventArgs)
	/// 	' Create and Set up your drop down content here
	/// 	' Example: if the value of the field is a date:
	/// 	Element.DropDownContent = new MonthCalendar ();
	/// 	(Element.DropDownContent as MonthCalendar).SetDate (CType ( TransformedValue, DateTime));
	/// 
	/// 	' do not forget to set the drop down to visible
	/// 	Element.DropDownContainer.Visible = True;
	/// End Sub
	/// </code>
	/// <code lang="cs">
	/// using RenbeTra.SmartFieldPackEditor;
	/// 
	/// FieldPackEditor Editor;
	/// DropDownButtonField dropDownButtonField = new DropDownButtonField();
	/// if ( Editor.Packs.Find ("Text") == null ) 
	///	{
	///		Editor.Packs.Add (new NumericMaskFieldPack ());
	///	}
	/// Editor.Packs["Text"].Fields.Add(DropDownButtonField);
	/// Element.DropDown += new DropDownButtonField.DropDownEventHandler(DropDownButtonField_DropDown);
	/// 
	/// void DropDownButtonField_DropDown (object sender, DropDownEventArgs e)
	/// {
	/// 	// Create and Set up your drop down content here
	/// 	// Example: if the value of the field is a date:
	/// 	e.DropDownContainer.SetContent (new MonthCalendar ());
	/// 	(Element.DropDownContainer.Content as MonthCalendar).SetDate ((DateTime) TransformedValue);
	/// 	
	/// 	// do not forget to set the drop down to visible
	/// 	e.DropDownContainer.Visible = true;
	/// }
	/// </code>
	/// </example>
	public class DropDownButtonField : Field
	{
		/// <summary>
		/// Returns the standard name of the drop down button field.
		/// </summary>
		/// <remarks>
		/// The <see cref="RenbeTra.SmartFieldPackEditor.FieldPackEditor"/> uses basics strings to indentify each <see cref="RenbeTra.SmartFieldPackEditor.Field"/>: "dropdownbutton".
		/// Use the <see cref="RenbeTra.SmartFieldPackEditor.Field.Name"/> property to rename an existing drop down button field.
		/// </remarks>
		public static readonly string FieldName = "dropdownbutton";

		private bool					_pushed;										// True if the button has been clicked
		private bool					_mouseOver;										// True if the mouse hovers the button
		private DropDownContainer		_dropDownContainer;				// the tool window hosting the bcontroller
		private FieldPack				_fieldPackInEdition;		// The pack currently edited with the drop down.

		/// <summary>
		/// Constructs a new instance of the <see cref="RenbeTra.SmartFieldPackEditor.DropDownButtonField"/> class.
		/// </summary>
		public DropDownButtonField()
		{
			Name = FieldName;

			ReadOnly = true;
			Actionable = true;
			_dropDownContainer = new DropDownContainer (this);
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
		/// Returns the width of a <see cref="RenbeTra.SmartFieldPackEditor.DropDownButtonField"/>: 
		/// the witdh of a <see cref="System.Windows.Forms.SystemInformation.VerticalScrollBarWidth"/>, 
		/// since the Height doesn't take into account the space of its inner borders....
		/// </summary>
		/// <param name="graphics"> The <see cref="RenbeTra.SmartFieldPackEditor.FieldPackEditor"/> current graphics (see the OnPaint method of the <see cref="RenbeTra.SmartFieldPackEditor.FieldPackEditor"/>)</param>
		/// <returns>The size of the control, without the <see cref="RenbeTra.SmartFieldPackEditor.Field.LeftSpace"/> and 
		/// <see cref="RenbeTra.SmartFieldPackEditor.Field.RightSpace"/> 
		/// properties taken into account.</returns>
		public override Size GetSize(Graphics graphics)
		{
			return new Size(SystemInformation.VerticalScrollBarWidth, OwnerFieldPack.OwnerEditor.ClientRectangle.Height);
		}

		/// <summary>
		/// Called by the system to draw a field.
		/// </summary>
		/// <param name="graphics">Graphics object used to draw the field.</param>
		/// <param name="rect">Bounds of the rectangular area of the field to draw in the container.</param>
		/// <param name="selected">True if the field is selected.</param>
		public override void Draw(Graphics graphics, Rectangle rect, bool selected)
		{
			rect = TranformRectIfRTL (rect);
			OwnerFieldPack.OwnerEditor.DrawDropDownButton(graphics, rect, _pushed, _mouseOver, OwnerFieldPack.OwnerEditor.Enabled, OwnerFieldPack.Enabled);
		}
		
		/// <summary>
		/// Called by the system when a mouse button is pressed when source is editing a field. 
		/// Displays or hides the relative window with the current controller.
		/// </summary>
		/// <param name="e">Mouse informations.</param>
		public override void OnMouseDown(MouseEventArgs e)
		{
			if (OwnerFieldPack.Enabled)
			{
				if (_fieldPackInEdition != null)
					CloseDropDown (false);
				else
					if (e.Button == MouseButtons.Left)
					{
						// Only allow Left button to drop down the content window
						_pushed = true;
						_mouseOver = true;
						OwnerFieldPack.OwnerEditor.Invalidate();
						OwnerFieldPack.OwnerEditor.Capture = true;
					}
				}
			base.OnMouseDown (e);
		}

		/// <summary>
		/// Called by the system when the mouse moves in the field. 
		/// </summary>
		/// <param name="e">Mouse informations.</param>
		public override void OnMouseMove(MouseEventArgs e)
		{
			// If the drop down button was not mouseover before, it is now! (we can't know it by capturing the MouseEnter event)
			if (!_mouseOver)
			{
				_mouseOver = true;
				OwnerFieldPack.OwnerEditor.Invalidate();
			}
			base.OnMouseMove (e);
		}
		
		/// <summary>
		/// Called by the system when a mouse button is pressed when the mouse leaves the editing field. 
		/// </summary>
		/// <param name="e">Mouse informations.</param>
		public override void OnMouseUp(MouseEventArgs e)
		{
			// Even though the user's mouse is over the button, we have to call IsDroppedDown because this property 
			// is false at the when the relay function CloseDropDown is called when the user clicks on the drop down button 
			// to hide the tool window content.
			if (_pushed && _mouseOver && !IsDroppedDown ())
				RunButton ();

			_pushed = false;
			_mouseOver = false;
			OwnerFieldPack.OwnerEditor.Invalidate();
			OwnerFieldPack.OwnerEditor.Capture = false;

			base.OnMouseUp (e);
		}
		
		/// <summary>
		/// Called by the system when a mouse button is pressed when the mouse leaves the editing field. 
		/// </summary>
		/// <param name="e">Nothing to say about this parameter.</param>
		public override void OnMouseLeave (EventArgs e)
		{
			_mouseOver = false;
			OwnerFieldPack.OwnerEditor.Invalidate ();
			base.OnMouseLeave (e);	
		}

		/// <summary>
		/// Called by the system when a pressed key has to be sent to the editing field. 
		/// </summary>
		/// <param name="e">Event informations.</param>
		public override void OnKeyDown(KeyEventArgs e)
		{
			// We use the keyboard to simulate the mouse click on the drop down button
			if ( ((e.KeyCode == Keys.F4) ||
				  ((e.KeyCode == Keys.Down) && (e.Modifiers == Keys.Alt))) )
				RunButton ();
		}

		public void RunButton ()
		{
			FieldPackEditor editor = OwnerFieldPack.OwnerEditor;
			Field selectedField = editor.SelectedField;

			// During a drop down edition, the selectedField has to be the associated field!!!
			if ((selectedField != null) && (selectedField.OwnerFieldPack.CanBeEditedWithDropDown))
				_fieldPackInEdition = selectedField.OwnerFieldPack;
			else
			{
				// Find the first FieldPack that can be edited with drop down
				for (int i = 0; i < OwnerFieldPack.OwnerEditor.Count; i ++)
				{
					FieldPack fieldPack = OwnerFieldPack.OwnerEditor.GetFieldPack (i);

					if (fieldPack.CanBeEditedWithDropDown)
					{
						_fieldPackInEdition = fieldPack;
						break;
					}
				}
			}

			if (_fieldPackInEdition != null)
			{
				IDropDownContent content = _fieldPackInEdition.GetDropDownContent ();

				// Inits the content by making it showable in SDK 1.1 for example
				_fieldPackInEdition.OwnerEditor.InitDropDownContent (content);

				// Sets the content editor, and its current value
				content.Editor = _fieldPackInEdition.OwnerEditor;
				content.Value = _fieldPackInEdition.Value;

				// The drop down button is in edition (i.e. the drop down content is visible)
				_dropDownContainer.SetContent (content);
				_dropDownContainer.MustBeClosed +=new DropDownContainer.DropDownMustBeClosedEventHandler(OnDropDownContentMustBeClosed);
				_fieldPackInEdition.InEditionWithDropDown = true;

				_dropDownContainer.ContentControl.Dock = DockStyle.Fill;

				// Notifies the listeners before the drop down is shown
				OnDropDown (new DropDownEventArgs (_dropDownContainer));

				_dropDownContainer.Visible = true;
			}
		}

		/// <summary>
		/// Define a new DropEvent handler called when the drop down is opened.
		/// </summary>
		/// <param name="sender">Object that raised the event.</param>
		/// <param name="e">The arguments of the event.</param> 
		public delegate void DropDownEventHandler (object sender, DropDownEventArgs e);
		
		/// <summary>
		/// Triggered just before the drop down window is shown because the user clicked on the button or 
		/// programmatically called RunButton () from the OnKeyDown method.
		/// Use this event to set the DropDownContent to a MonthCalendar or a DataGrid instance before the 
		/// drop down is effectively visible.
		/// </summary>
		/// <remarks>
		/// You must set the <see cref="RenbeTra.SmartFieldPackEditor.DropDownContainer"/> Visible property to true to make
		/// the drop down visible!
		/// </remarks>
		/// <example>
		/// <code lang="vb">
		/// Imports RenbeTra.SmartFieldPackEditor
		/// 
		/// Dim Editor As FieldPackEditor
		/// Dim DropDownButtonField As DropDownButtonField = New DropDownButtonField();
		/// If Editor.Packs.Find ("DateTime") = null then
		///		Editor.Packs.Add (new DateTimeFieldPack)
		/// End if
		/// Editor.Packs ("DateTime").Fields.Add(DropDownButtonField);
		/// AddHandler DropDown, DropDownButtonField_DropDown
		/// 
		/// Sub DropDownButtonField_DropDown(sender As Object, e As DropDownEventArgs)
		/// 	' We create a custom MonthCalendar (a derived class wasn't necessary in this case)
		/// 	Dim calendar As MonthCalendar = new MonthCalendar
		///     calendar.MaxSelectionCount = 1
		/// 
		/// 	' Set up the drop down to display that control
		/// 	e.DropDownContainer.SetContent (calendar)
		/// 	e.DropDownContainer.Visible = True
		/// 
		/// 	' We diplay the current selected date in the calendar
		/// 	calendar.SetDate ((DateTime) Editor.SelectedFieldPack.Value)
		/// 
		/// 	' We update the FieldPack.Value with the selected MonthCalendar.Date when the user clicks a date
		///		Element.DropDownContainer.FireMustBeClosedEvent (true);	' Closes up the MonthCalendar and validate the new value
		/// End Sub
		/// </code>
		/// 
		/// <code lang="cs">
		/// using RenbeTra.SmartFieldPackEditor;
		/// 
		/// FieldPackEditor Editor;
		/// 
		/// DropDownButtonField dropDownButtonField = new DropDownButtonField();
		/// if ( Editor.Packs.Find ("DateTime") == null ) 
		///	{
		///		Editor.Packs.Add (new DateTimeFieldPack ());
		///	}
		/// Editor.Packs["DateTime"].Fields.Add(DropDownButtonField);
		/// Element.DropDown += new DropDownButtonField.DropDownEventHandler(DropDownButtonField_DropDown);
		/// 
		/// void DropDownButtonField_DropDown (object sender, DropDownEventArgs e)
		/// {
		/// 	// We create a custom MonthCalendar (a derived class wasn't necessary in this case)
		/// 	MonthCalendar calendar = new MonthCalendar();
		///		calendar.MaxSelectionCount = 1;
		/// 
		/// 	// Set up the drop down to display that control
		/// 	e.DropDownContainer.SetContent (calendar);
		/// 	e.DropDownContainer.Visible = true;
		/// 
		/// 	// We diplay the current selected date in the calendar
		/// 	calendar.SetDate ( (DateTime) Editor.SelectedFieldPack.Value);
		/// 
		/// 	// We update the FieldPack.Value with the selected MonthCalendar.Date when the user clicks a date
		///		e.DropDownContainer.FireMustBeClosedEvent (true);		// Closes up the MonthCalendar and validate the new value
		/// }
		/// </code>
		/// </example>
		public event DropDownEventHandler DropDown;

		protected virtual void OnDropDown (DropDownEventArgs eventargs)
		{
			if (DropDown != null)
				DropDown (this, eventargs);
		}

		/// <summary>
		/// Triggered after the drop down window has been hidden.
		/// </summary>
		public event DropDownEventHandler CloseUp;

		protected virtual void OnCloseUp (DropDownEventArgs eventargs)
		{
			if (CloseUp != null)
				CloseUp (this, eventargs);
		}

		/// <summary>
		/// Tells whether the drop down structure is or not visible.
		/// </summary>
		/// <returns>True if the field has a drop down in edition.</returns>
		public bool IsDroppedDown ()
		{
			return _fieldPackInEdition != null && _fieldPackInEdition.InEditionWithDropDown;
		}

		/// <summary>
		/// Close up the drop down content and commit or not the changes (the content value).
		/// The OnCloseUp method is using to handle some end stuff.
		/// </summary>
		/// <param name="validateValue">True is the changes have to be committed.</param>
		public void CloseDropDown (bool validateValue)
		{
			_fieldPackInEdition.InEditionWithDropDown = false;

			if (validateValue)
				// We set the value from the content of the DropDownContainer
				_fieldPackInEdition.Value = _dropDownContainer.DropDownContent.Value;

			// Reset the current FieldPack in edition
			_fieldPackInEdition = null;

			_dropDownContainer.MustBeClosed -=new DropDownContainer.DropDownMustBeClosedEventHandler(OnDropDownContentMustBeClosed);
			_dropDownContainer.Visible = false;
			_dropDownContainer.SetContent (null);

			OnCloseUp (new DropDownEventArgs (_dropDownContainer));
		}

		/// <summary>
		/// Called to hide the content of the DropDownButtonField drop down. Relayed by the HideContent of the drop down.
		/// This method calls the CloseDropDown method.
		/// </summary>
		/// <param name="sender">Object that raised the event.</param> 
		/// <param name="e">The arguments of the event.</param>
		private void OnDropDownContentMustBeClosed (object sender, DropDownContentClosedEventArgs e)
		{
			CloseDropDown (e.ToBeValidated);
		}
	}
	#endregion
}
