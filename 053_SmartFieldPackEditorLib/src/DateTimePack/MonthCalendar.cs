/*
 * Draws a one-month calendar and turns mouse clicks and arrow or page keys into a selected date.
 * Layout is computed on demand from the font, the culture and the draw manager: a header, a
 * day-name row, six weeks of seven cells, and an optional footer. HitTest maps a point to an area
 * and a date. The mouse handlers store its result in _mouseClickArea and _mouseOverArea, and
 * painting reads both to draw pressed and hover states. Each day selection goes through SelectDay,
 * which keeps the time of day and checks MinDate and MaxDate. The Date setter then moves the shown
 * month, calls the OnValueChanged hook and repaints.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace RenbeTra.SmartFieldPackEditor.DateTimePack
{
	/// <summary>
	/// Month calendar drawn by a <see cref="CustomDrawManager"/>: a title with the previous/next month
	/// buttons, the day names, six weeks of days and the Today (and Clear) buttons.
	/// Its value is the selected date (time of day kept) or null.
	/// </summary>
	[Designer(typeof(MonthCalendarDesigner))]
	public class MonthCalendar : Control
	{
		/// <summary>
		/// Nothing is the first member, so a new HitTestInfo reads as Nothing until HitTest sets
		/// it.
		/// </summary>
		public enum HitArea
		{
			Nothing,
			Title,
			PrevMonthButton,
			NextMonthButton,
			DayName,
			DayNumber,
			TodayButton,
			ClearButton
		}

		/// <summary>Where the last mouse click was, and on which date for a day number.</summary>
		public class HitTestInfo
		{
			public HitArea Hitarea;
			/// <summary>
			/// Set only for DayNumber hits; for every other area it stays default(DateTime).
			/// </summary>
			public DateTime Date;
		}

		/// <summary>
		/// Six rows always cover a month: at most 6 leading days plus 31 days gives 37 cells, which
		/// fits in 42.
		/// </summary>
		private const int Columns = 7;
		private const int Rows = 6;

		private DateTime? _date;
		/// <summary>
		/// Always holds the 1st of a month. The Date setter and ShowMonth keep it there, and
		/// FirstShownDate and the title depend on it.
		/// </summary>
		private DateTime _displayedMonth = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
		private DateTime _minDate = DateTimeFieldPack.MinimumDateTime;
		private DateTime _maxDate = DateTimeFieldPack.MaximumDateTime;
		private BorderStyle _borderStyle = BorderStyle.FixedSingle;
		private CultureInfo _cultureInfo = CultureInfo.CurrentCulture;
		private CustomDrawManager _drawManager;
		/// <summary>
		/// Replaced on every mouse-down and cleared on key-down. A pressed button is drawn only
		/// while the mouse is also captured.
		/// </summary>
		private HitTestInfo _mouseClickArea = new HitTestInfo();
		private HitTestInfo _mouseOverArea = new HitTestInfo();
		private bool _showTodayButton = true;
		private bool _showClearButton;
		private string _todayLabel = "Today";
		private string _clearLabel = "Clear";

		public MonthCalendar()
		{
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw, true);
			SetStyle(Utilities.DoubleBufferStyle, true);

			BackColor = SystemColors.Window;
			ForeColor = SystemColors.WindowText;
			TitleBackColor = SystemColors.ActiveCaption;
			TitleForeColor = SystemColors.ActiveCaptionText;
			DayNamesForeColor = SystemColors.ControlDarkDark;
			SelectedDateBackColor = SystemColors.Highlight;
			SelectedDateForeColor = SystemColors.HighlightText;
			TrailingForeColor = SystemColors.GrayText;
			TodayRectColor = Color.Red;

			// Must come before Size = PreferredSize, because PreferredSize asks DrawManager for
			// the header height.
			DrawManager = new CustomDrawManager();
			Size = PreferredSize;
		}

		#region Properties

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CustomDrawManager DrawManager
		{
			get { return _drawManager; }
			set
			{
				_drawManager = value;
				// Gives the manager a back-reference to this calendar, so a manager serves one
				// calendar at a time; a null value fails here.
				_drawManager.Calendar = this;
				Invalidate();
			}
		}

		public BorderStyle BorderStyle
		{
			get { return _borderStyle; }
			set
			{
				_borderStyle = value;
				Invalidate();
			}
		}

		public CultureInfo CultureInfo
		{
			get { return _cultureInfo; }
			set
			{
				_cultureInfo = value;
				Size = PreferredSize;
				Invalidate();
			}
		}

		/// <summary>The selected date, or null.</summary>
		[Browsable(false)]
		public DateTime? Date
		{
			get { return _date; }
			set
			{
				// Only a real change acts, compared with the time of day included, so assigning
				// the same value raises no OnValueChanged. Clearing to null leaves the shown month
				// where it is.
				if (_date != value)
				{
					_date = value;
					if (value.HasValue)
						_displayedMonth = new DateTime(value.Value.Year, value.Value.Month, 1);
					OnValueChanged();
					Invalidate();
				}
			}
		}

		[Browsable(false)]
		public object Value
		{
			get { return _date.HasValue ? (object)_date.Value : null; }
			// Anything that is not a boxed DateTime, including null, clears the selection.
			set { Date = value is DateTime ? (DateTime?)(DateTime)value : null; }
		}

		public DateTime MinDate
		{
			get { return _minDate; }
			set
			{
				// Bounds only later selections and navigation; a current Date outside the new
				// range is kept as it is.
				_minDate = value;
				Invalidate();
			}
		}

		public DateTime MaxDate
		{
			get { return _maxDate; }
			set
			{
				_maxDate = value;
				Invalidate();
			}
		}

		public virtual bool IsDroppedDown
		{
			get { return false; }
		}

		public bool ShowTodayButton
		{
			get { return _showTodayButton; }
			set
			{
				_showTodayButton = value;
				Size = PreferredSize;
				Invalidate();
			}
		}

		public bool ShowClearButton
		{
			get { return _showClearButton; }
			set
			{
				_showClearButton = value;
				Size = PreferredSize;
				Invalidate();
			}
		}

		public string TodayLabel
		{
			get { return _todayLabel; }
			set
			{
				_todayLabel = value;
				Invalidate();
			}
		}

		public string ClearLabel
		{
			get { return _clearLabel; }
			set
			{
				_clearLabel = value;
				Invalidate();
			}
		}

		/// <summary>True when today lies between MinDate and MaxDate.</summary>
		public bool IsTodayEnabled
		{
			// MinDate is compared by its date part only. A Today click still passes through
			// SelectDay, which checks the full time, so it can be refused when MinDate carries a
			// later time of day.
			get { return DateTime.Today >= MinDate.Date && DateTime.Today <= MaxDate; }
		}

		public Color TitleBackColor { get; set; }

		public Color TitleForeColor { get; set; }

		public Color DayNamesForeColor { get; set; }

		public Color SelectedDateBackColor { get; set; }

		public Color SelectedDateForeColor { get; set; }

		public Color TrailingForeColor { get; set; }

		public Color TodayRectColor { get; set; }

		[Browsable(false)]
		public HitTestInfo MouseClickArea
		{
			get { return _mouseClickArea; }
		}

		#endregion

		#region Layout

		private int CellWidth
		{
			// Two digits measured in the current font plus 8 px padding, recomputed on every call.
			get { return TextRenderer.MeasureText("00", Font).Width + 8; }
		}

		private int CellHeight
		{
			get { return Font.Height + 4; }
		}

		private int FooterHeight
		{
			// Zero when both buttons are hidden; PreferredSize and OnPaint then leave the footer
			// out.
			get { return ShowTodayButton || ShowClearButton ? Font.Height + 10 : 0; }
		}

		public new Size PreferredSize
		{
			get
			{
				// Either visible border takes 1 px per side. `new` hides Control.PreferredSize, so
				// only calls through a MonthCalendar reference get this size.
				int border = BorderStyle == BorderStyle.None ? 0 : 2;
				// Width: 7 cells plus a 4 px margin on each side plus the border, e.g. 24 px cells
				// give 7*24+8+2 = 178. Height: header, 7 rows (day names and six weeks), footer, 6
				// px of gaps and the border.
				return new Size(Columns * CellWidth + 8 + border,
					DrawManager.GetCalendarHeaderHeight() + (Rows + 1) * CellHeight + FooterHeight + 6 + border);
			}
		}

		private Rectangle HeaderRect
		{
			get { return new Rectangle(0, 0, ClientSize.Width, DrawManager.GetCalendarHeaderHeight()); }
		}

		private Rectangle PrevButtonRect
		{
			get
			{
				int size = SystemInformation.HorizontalScrollBarHeight;
				// A square button the size of the system scroll-bar height, 4 px from the left and
				// centred vertically in the header.
				return new Rectangle(4, (HeaderRect.Height - size) / 2, size, size);
			}
		}

		private Rectangle NextButtonRect
		{
			get
			{
				int size = SystemInformation.HorizontalScrollBarHeight;
				return new Rectangle(ClientSize.Width - size - 4, (HeaderRect.Height - size) / 2, size, size);
			}
		}

		private Rectangle DayNamesRect
		{
			get { return new Rectangle(4, HeaderRect.Bottom + 2, Columns * CellWidth, CellHeight); }
		}

		private Rectangle GetDayRect(int row, int column)
		{
			// Row 0 starts 2 px below the day names; the rectangle is not clipped to the client
			// area.
			return new Rectangle(4 + column * CellWidth, DayNamesRect.Bottom + 2 + row * CellHeight, CellWidth, CellHeight);
		}

		private Rectangle FooterRect
		{
			// Anchored to the bottom of the client area rather than to the last week, so a taller
			// control leaves a gap above it.
			get { return new Rectangle(0, ClientSize.Height - FooterHeight, ClientSize.Width, FooterHeight); }
		}

		private Rectangle TodayButtonRect
		{
			get
			{
				if (!ShowTodayButton)
					return Rectangle.Empty;
				Rectangle footer = FooterRect;
				// With both buttons shown each gets half the width. For a 178 px footer, Today
				// spans x 4..87 and Clear spans x 91..174, both 83 px wide.
				int width = ShowClearButton ? footer.Width / 2 - 6 : footer.Width - 8;
				return new Rectangle(footer.Left + 4, footer.Top + 2, width, footer.Height - 4);
			}
		}

		private Rectangle ClearButtonRect
		{
			get
			{
				if (!ShowClearButton)
					return Rectangle.Empty;
				Rectangle footer = FooterRect;
				int left = ShowTodayButton ? footer.Width / 2 + 2 : footer.Left + 4;
				return new Rectangle(left, footer.Top + 2, footer.Right - 4 - left, footer.Height - 4);
			}
		}

		/// <summary>First date shown: the first day of the week on or before the 1st of the month.</summary>
		private DateTime FirstShownDate
		{
			get
			{
				// +7 keeps the value non-negative before %. Example: Monday-first culture (1) and
				// a month starting on Sunday (0) give (0-1+7)%7 = 6, so the grid starts six days
				// earlier, on Monday.
				int offset = ((int)_displayedMonth.DayOfWeek - (int)CultureInfo.DateTimeFormat.FirstDayOfWeek + 7) % 7;
				return _displayedMonth.AddDays(-offset);
			}
		}

		public HitTestInfo HitTest(Point point)
		{
			HitTestInfo info = new HitTestInfo();

			// The order matters: the navigation buttons lie inside the header, so they are tested
			// before HeaderRect. Hidden footer buttons are Rectangle.Empty and contain no point.
			if (PrevButtonRect.Contains(point))
				info.Hitarea = HitArea.PrevMonthButton;
			else if (NextButtonRect.Contains(point))
				info.Hitarea = HitArea.NextMonthButton;
			else if (HeaderRect.Contains(point))
				info.Hitarea = HitArea.Title;
			else if (DayNamesRect.Contains(point))
				info.Hitarea = HitArea.DayName;
			else if (TodayButtonRect.Contains(point))
				info.Hitarea = HitArea.TodayButton;
			else if (ClearButtonRect.Contains(point))
				info.Hitarea = HitArea.ClearButton;
			else
			{
				// Cells do not overlap, so at most one matches. Points in the margins or gaps stay
				// Nothing. Row 1, column 3 gives FirstShownDate plus 10 days.
				for (int row = 0; row < Rows; row++)
				{
					for (int column = 0; column < Columns; column++)
					{
						if (GetDayRect(row, column).Contains(point))
						{
							info.Hitarea = HitArea.DayNumber;
							info.Date = FirstShownDate.AddDays(row * Columns + column);
						}
					}
				}
			}

			return info;
		}

		#endregion

		#region Painting

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			DrawManager.DrawCalendarControlBackground(g, ClientRectangle);

			// Title
			DrawManager.DrawCalendarHeaderBackground(g, HeaderRect);
			// A navigation button looks pressed only while the mouse is captured after a press on
			// that same button.
			DrawManager.DrawCalendarLeftNavButton(g, PrevButtonRect,
				_mouseClickArea.Hitarea == HitArea.PrevMonthButton && Capture, _mouseOverArea.Hitarea == HitArea.PrevMonthButton);
			DrawManager.DrawCalendarRightNavButton(g, NextButtonRect,
				_mouseClickArea.Hitarea == HitArea.NextMonthButton && Capture, _mouseOverArea.Hitarea == HitArea.NextMonthButton);
			// The font is disposed after the title is drawn, so GetCalendarHeaderFont has to
			// return a font the caller may dispose.
			using (Font titleFont = DrawManager.GetCalendarHeaderFont())
			{
				TextRenderer.DrawText(g, _displayedMonth.ToString("MMMM yyyy", CultureInfo), titleFont, HeaderRect,
					DrawManager.GetCalendarTitleForeColor(), TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
			}

			// Day names
			Rectangle dayNames = DayNamesRect;
			DrawManager.DrawCalendarDayNamesBackground(g, dayNames, dayNames);
			// AbbreviatedDayNames starts at Sunday. (firstDay + column) % 7 rotates it, e.g. on a
			// Monday-first culture column 6 maps to index 0, Sunday.
			string[] names = CultureInfo.DateTimeFormat.AbbreviatedDayNames;
			int firstDay = (int)CultureInfo.DateTimeFormat.FirstDayOfWeek;
			for (int column = 0; column < Columns; column++)
			{
				Rectangle rect = new Rectangle(dayNames.Left + column * CellWidth, dayNames.Top, CellWidth, dayNames.Height);
				DrawManager.DrawCalendarDayName(g, names[(firstDay + column) % 7], rect);
			}

			// Days
			DateTime date = FirstShownDate;
			for (int row = 0; row < Rows; row++)
			{
				for (int column = 0; column < Columns; column++)
				{
					// Compares date parts only, so the time of day kept in _date does not prevent
					// the highlight. The cell dates have no time because _displayedMonth has none.
					bool selected = _date.HasValue && _date.Value.Date == date;
					bool mouseOver = _mouseOverArea.Hitarea == HitArea.DayNumber && _mouseOverArea.Date == date;
					DrawManager.DrawCalendarDayNumber(g, GetDayRect(row, column), date, mouseOver, selected, date == DateTime.Today);
					date = date.AddDays(1);
				}
			}

			// Buttons
			if (FooterHeight > 0)
			{
				DrawManager.DrawCalendarFooterBackground(g, FooterRect);
				if (ShowTodayButton)
					DrawManager.DrawCalendarButton(g, TodayButtonRect, TodayLabel,
						_mouseClickArea.Hitarea == HitArea.TodayButton && Capture, _mouseOverArea.Hitarea == HitArea.TodayButton);
				if (ShowClearButton)
					DrawManager.DrawCalendarButton(g, ClearButtonRect, ClearLabel,
						_mouseClickArea.Hitarea == HitArea.ClearButton && Capture, _mouseOverArea.Hitarea == HitArea.ClearButton);
			}

			// BorderStyle.None draws nothing here, matching the zero border in PreferredSize.
			if (BorderStyle == BorderStyle.FixedSingle)
				ControlPaint.DrawBorder(g, ClientRectangle, SystemColors.WindowFrame, ButtonBorderStyle.Solid);
			else if (BorderStyle == BorderStyle.Fixed3D)
				ControlPaint.DrawBorder3D(g, ClientRectangle, Border3DStyle.Sunken);

			base.OnPaint(e);
		}

		#endregion

		#region Mouse and keyboard

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// The hit is recorded for any mouse button, but only the left button acts and
			// repaints.
			_mouseClickArea = HitTest(e.Location);

			if (e.Button == MouseButtons.Left)
			{
				switch (_mouseClickArea.Hitarea)
				{
					case HitArea.PrevMonthButton:
						// ShowMonth may refuse a month lying wholly outside MinDate..MaxDate.
						ShowMonth(_displayedMonth.AddMonths(-1));
						break;
					case HitArea.NextMonthButton:
						ShowMonth(_displayedMonth.AddMonths(1));
						break;
					case HitArea.DayNumber:
						SelectDay(_mouseClickArea.Date);
						break;
					case HitArea.TodayButton:
						// Clicks on Today are ignored while today is outside the range.
						if (IsTodayEnabled)
							OnTodayButtonClicked();
						break;
					case HitArea.ClearButton:
						OnClearButtonClicked();
						break;
				}
				Invalidate();
			}

			base.OnMouseDown(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			HitTestInfo info = HitTest(e.Location);
			// Repaints only when the hovered area or date changes, not on every mouse move.
			if (info.Hitarea != _mouseOverArea.Hitarea || info.Date != _mouseOverArea.Date)
			{
				_mouseOverArea = info;
				Invalidate();
			}
			base.OnMouseMove(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			_mouseOverArea = new HitTestInfo();
			Invalidate();
			base.OnMouseLeave(e);
		}

		/// <summary>
		/// Claiming the arrow keys makes them reach OnKeyDown instead of being used for focus
		/// navigation.
		/// </summary>
		protected override bool IsInputKey(Keys keyData)
		{
			switch (keyData)
			{
				case Keys.Left:
				case Keys.Right:
				case Keys.Up:
				case Keys.Down:
					return true;
			}
			return base.IsInputKey(keyData);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			// With no selection, the keys move from today, e.g. Right with no value selects
			// tomorrow.
			DateTime current = _date.HasValue ? _date.Value : DateTime.Today;
			// Cleared so that code reading MouseClickArea during the resulting change sees Nothing
			// rather than the last mouse click.
			_mouseClickArea = new HitTestInfo();

			switch (e.KeyCode)
			{
				case Keys.Left:
					// .Date drops the time; SelectDay adds back the time of day of the current
					// value.
					SelectDay(current.AddDays(-1).Date);
					break;
				case Keys.Right:
					SelectDay(current.AddDays(1).Date);
					break;
				case Keys.Up:
					SelectDay(current.AddDays(-7).Date);
					break;
				case Keys.Down:
					SelectDay(current.AddDays(7).Date);
					break;
				case Keys.PageUp:
					// AddMonths clamps to the month's length, e.g. 31 March goes to the last day
					// of February.
					SelectDay(current.AddMonths(-1).Date);
					break;
				case Keys.PageDown:
					SelectDay(current.AddMonths(1).Date);
					break;
			}

			base.OnKeyDown(e);
		}

		private void ShowMonth(DateTime month)
		{
			// Accepts a month that overlaps MinDate..MaxDate at all. With MinDate on 15 January,
			// January is shown (1 February > 15 January) but December is refused. The selected
			// Date is not changed.
			if (month.AddMonths(1) > MinDate && month <= MaxDate)
			{
				_displayedMonth = month;
				Invalidate();
			}
		}

		/// <summary>Selects the day, keeping the time of day of the current value.</summary>
		private void SelectDay(DateTime day)
		{
			// Example: _date is the 3rd at 14:30 and the 10th is clicked, giving the 10th at
			// 14:30. A value outside the range is dropped silently.
			DateTime value = day + (_date.HasValue ? _date.Value.TimeOfDay : TimeSpan.Zero);
			if (value >= MinDate && value <= MaxDate)
				Date = value;
		}

		/// <summary>
		/// Called after _date is updated and before the repaint; the base does nothing.
		/// </summary>
		protected virtual void OnValueChanged()
		{
		}

		protected virtual void OnTodayButtonClicked()
		{
			// Goes through SelectDay, so the time of day is kept and the range is checked.
			SelectDay(DateTime.Today);
		}

		protected virtual void OnClearButtonClicked()
		{
			// Clears directly, without a range check; the shown month does not move.
			Date = null;
		}

		#endregion
	}
}
