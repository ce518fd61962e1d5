using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System;
using System.Globalization;

namespace RenbeTra.SmartFieldPackEditor.DateTimePack
{
	/// <summary>
	/// MonthCalendar that replaces the partially hidden MonthCalendarDropDown in "non SDK 1.1" environment.
	/// For SDK 1.1, other built-in methods can be used to avoid using this class.
	/// </summary>
	[System.ComponentModel.ToolboxItem(false)] 
	public class MonthCalendarDropDown : MonthCalendar, IDropDownContent
	{
		public bool AutoUpdateDateTimePicker
		{
			set
			{
				_autoUpdateDateTimePicker = value;
			}
		}

		/// <summary>
		/// Tell whether the combo is dropped down, or not. 
		/// Validation only occurs if the drop down content is closed.
		/// </summary>
		public override bool IsDroppedDown
		{
			get
			{
				return true;
			}
		}

		private bool _autoUpdateDateTimePicker = true;

		public MonthCalendarDropDown(DateTime minValue, DateTime maxValue) : base()
		{
			BorderStyle = BorderStyle.None;
			MinDate = minValue;
			MaxDate = maxValue;
		}

		protected override void OnClearButtonClicked()
		{
			// The normal MonthCalendar modifies the date when the user clicks on the today 
			// or clear button. This is not the standard behavior for a DateTimeFieldPack 
			// when it is in edition. 
			// That's why we discard the date modification here.
			if (_editor.Value != null)
			{
				_editor.Value = null;
			}

			base.OnClearButtonClicked ();
		}

		protected override void OnTodayButtonClicked()
		{
			// The normal MonthCalendar modifies the date when the user clicks on the today 
			// button. This is not the standard behavior for a DateTimeFieldPack when it 
			// is in edition. 
			// That's why we discard the date modification here.
			if (_editor.Value != null)
			{
				_editor.Value = null;
			}

			base.OnTodayButtonClicked ();
		}

		protected override void OnValueChanged()
		{
			// If _autoUpdateDateTimePicker = false, the DateTimePicker is only updated when a day number is clicked
			if ( _autoUpdateDateTimePicker ||
				  MouseClickArea.Hitarea == MonthCalendar.HitArea.DayNumber)
			{
				if (_editor != null && _editor.Value != Value)
					_editor.Value = Value;
			}
		}

		private void MonthCalendarDropDown_MouseUp(object sender, MouseEventArgs e)
		{
			if (MouseClickArea.Hitarea == MonthCalendar.HitArea.TodayButton && _editor.Value == null)
			{
				// With the VS MonthCalendar, the value does not change if there is a click on the today button
				// ... so we have to update its value manually
				_editor.Value = Value;
			}

			if (MouseClickArea.Hitarea == MonthCalendar.HitArea.DayNumber ||
				 MouseClickArea.Hitarea == MonthCalendar.HitArea.TodayButton ||
				 MouseClickArea.Hitarea == MonthCalendar.HitArea.ClearButton)
				_dropDownContainer.FireMustBeClosedEvent(false); // Closes up the MonthCalendar without to call OnValueChanged
		}

		DropDownContainer _dropDownContainer;
		object _initialValue;
		DateTimePicker _editor;

		public DropDownContainer DropDownContainer
		{
			set
			{
				_dropDownContainer = value;

				MouseUp += new MouseEventHandler(MonthCalendarDropDown_MouseUp);

				SetRegion();
			}
		}

		/// <summary>
		/// Applies a special region to the drop down container to hide the partially visible bottom area with the "Today: <date>".
		/// </summary>
		private void SetRegion()
		{
			if (_dropDownContainer != null)
			{
				Region region = DrawManager.GetRegion ();

				if (region != null)
				{
					// Shrinks the dropdown container to match the new region
					_dropDownContainer.Region = region;
				}
			}
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			SetRegion();

			base.OnSizeChanged(e);
		}

		public FieldPackEditor Editor
		{
			set
			{
				_editor = value as DateTimePicker;

				// Let's save the initial value
				_initialValue = _editor.Value;
			}
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (e.KeyData == Keys.Escape)
			{
				// If the user presses ESC key we restore the value we had when the drop down was opened.
				Value = _initialValue;
				_dropDownContainer.FireMustBeClosedEvent(false);	// Closes up the MonthCalendar without to call OnValueChanged
			}
			base.OnKeyDown(e);
		}

		/// <summary>
		/// Getter of the index of our choice from the content of the drop down.
		/// In the case of MonthCalendarDropDown, there is no choice!!!
		/// </summary>
		/// <returns></returns>
		public int GetSelectedIndex ()
		{
			return -1;
		}
	}

	/// <summary>
	/// Use this class to manipulate <see cref="RenbeTra.SmartFieldPackEditor.FieldPackEditor"/> year fields.
	/// </summary>
	/// <remarks>
	/// The year is displayed with one, two, three or four digits depending on the custom format: "%y", "yy", "yyy" or "yyyy".
	/// </remarks>
	/// <seealso cref="RenbeTra.SmartFieldPackEditor.FieldPackEditor"/>
	/// <seealso cref="RenbeTra.SmartFieldPackEditor.DateTimeFieldPack"/>
	public class YearField : DateTimeField
	{
		/// <summary>
		/// Returns the standard name of the year field.
		/// </summary>
		/// <remarks>
		/// The <see cref="RenbeTra.SmartFieldPackEditor.FieldPackEditor"/> uses a basic string to indentify each <see cref="RenbeTra.SmartFieldPackEditor.Field"/>: "year".
		/// Use the <see cref="RenbeTra.SmartFieldPackEditor.Field.Name"/> property to rename an existing year field.
		/// </remarks>
		public static readonly string FieldName = "year";

		/// <summary>
		/// Constructs a new instance of the <see cref="RenbeTra.SmartFieldPackEditor.DateTimePack.YearField"/> class.
		/// </summary>
		/// <param name="customFormat">Custom format of the field: "%y", "yy", "yyy" or "yyyy".</param>
		public YearField (string customFormat)
			: base (FieldName, customFormat, 4)
		{
		}

		private void UpdateMinMax()
		{
			MinValue = ((DateTime)((DateTimeFieldPack)OwnerFieldPack).MinValue).Year;
			MaxValue = ((DateTime)((DateTimeFieldPack)OwnerFieldPack).MaxValue).Year;
		}

		public override FieldPack OwnerFieldPack 
		{
			get
			{
				return base.OwnerFieldPack;
			}
			set
			{
				base.OwnerFieldPack = value;

				UpdateMinMax ();

				OwnerFieldPack.ValueChanged += new EventHandler(OwnerFieldPack_ValueChanged);
				OwnerFieldPack.MinValueChanged += new EventHandler(OwnerFieldPack_MinValueChanged);
				OwnerFieldPack.MaxValueChanged += new EventHandler(OwnerFieldPack_MaxValueChanged);
			}
		}

		private void OwnerFieldPack_MaxValueChanged(object sender, EventArgs e)
		{
			UpdateMinMax();
		}

		private void OwnerFieldPack_MinValueChanged(object sender, EventArgs e)
		{
			UpdateMinMax();
		}

		private void OwnerFieldPack_ValueChanged(object sender, EventArgs e)
		{
			UpdateMinMax ();
		}

		/// <summary>
		/// Commits the year currently in edition to the pack.
		/// </summary>
		protected override void CommitChanges()
		{
			System.Globalization.Calendar calendar = OwnerFieldPack.CultureInfo.Calendar;
			int year = ValueCurrentlyInEdition;

			// Short years are expanded with the calendar's TwoDigitYearMax
			if (year < Math.Min (100, MinValue)) 
			{
				year = ((calendar.TwoDigitYearMax / 100 - (year > (calendar.TwoDigitYearMax % 100) ? 1 : 0)) * 100) + year;
			}

			OwnerFieldPack.ComputeAndSetValueFromField (this, year);

			EditionInProgress = false;
		}

		public override string GetText(object value)
		{
			if (CustomFormat == "%y")
				return string.Format ("{0:0}", (int) value % 100);
			else if (CustomFormat== "yy")
				return string.Format ("{0:0#}", (int) value % 100);
			else if (CustomFormat== "yyy")
				return string.Format ("{0:00#}", (int) value % 1000);
			else if (CustomFormat== "yyyy")
				return string.Format ("{0:000#}", value); 
			else
				return "";
		}

		public override string Text 
		{
			get 
			{
				if (EditionInProgress)
					return base.Text;

				return GetText (Value);
			}
		}
	}
}
