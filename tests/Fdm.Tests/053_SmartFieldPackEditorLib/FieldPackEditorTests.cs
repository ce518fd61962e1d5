/*
 * These xUnit tests check the date picker, duration editor and latitude editor without real input.
 * Protected WinForms handlers are invoked through reflection to simulate key presses, typed
 * characters and mouse clicks. The tests then check Value, ValueChanged counts, field pack text
 * and the selected field. Each test builds its own control in a using block, so tests share no
 * state. The one exception is the comma-culture test, which swaps CurrentCulture and restores it
 * in finally. Tests that open the drop-down, use a grid or read screen pixels first show a Form.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using RenbeTra.SmartFieldPackEditor;
using RenbeTra.SmartFieldPackEditor.DateTimePack;
using RenbeTra.SmartFieldPackEditor.Duration;
using RenbeTra.SmartFieldPackEditor.LatitudeLongitude;
using Xunit;
using DateTimePicker = RenbeTra.SmartFieldPackEditor.DateTimePack.DateTimePicker;

namespace Fdm.Tests.SmartFieldPackEditorLib
{
    public class FieldPackEditorTests
    {
        // As the shared, audit trail and visualization forms set up their pickers.
        private static DateTimePicker NewPicker(string format)
        {
            var picker = new DateTimePicker();
            picker.CultureInfo = CultureInfo.InvariantCulture;
            picker.Format = DateTimePickerFormat.Custom;
            picker.CustomFormat = format;
            // The typed-digit test relies on this: a completed field entry moves the selection to
            // the next field, as from hour to minute.
            picker.JumpToNextFieldOnEdition = true;
            return picker;
        }

        private static TimeSpanEditor NewTimeSpanEditor(string format, TimeSpan min, TimeSpan max)
        {
            // The property setup is bracketed by ISupportInitialize, so the editor receives the
            // whole configuration as one initialization block. Format Custom makes CustomFormat
            // the pattern the fields follow, and ShowUpDown adds the up-down button.
            var editor = new TimeSpanEditor();
            ((System.ComponentModel.ISupportInitialize)editor).BeginInit();
            editor.CustomFormat = format;
            editor.FixedWidth = false;
            editor.Format = TimeSpanEditor.TimeSpanEditorFormat.Custom;
            editor.MaxDuration = max;
            editor.MinDuration = min;
            editor.ShowUpDown = true;
            ((System.ComponentModel.ISupportInitialize)editor).EndInit();
            return editor;
        }

        private static void Key(Control editor, Keys key)
        {
            // OnKeyDown is protected on Control, so reflection reaches it, and virtual dispatch
            // runs the editor's override. No focus, window handle or message loop is needed.
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(editor, new object[] { new KeyEventArgs(key) });
        }

        private static void Type(Control editor, string text)
        {
            // Each character becomes its own KeyPress, as if typed one at a time, so per-digit
            // editing logic runs for every character.
            foreach (char c in text)
                typeof(Control).GetMethod("OnKeyPress", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(editor, new object[] { new KeyPressEventArgs(c) });
        }

        private static void Mouse(Control editor, string method, int x, int y)
        {
            // The method name is passed as "OnMouseDown" or "OnMouseUp". Coordinates are client
            // pixels, with a single left click and no wheel delta.
            typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(editor, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
        }

        private static Field Select(FieldPackEditor editor, string packName, string fieldName)
        {
            // The field is looked up by pack and field name, and the editor's SelectedField is
            // returned after the assignment.
            editor.SelectedField = editor.GetFieldPack(packName).GetField(fieldName);
            return editor.SelectedField;
        }

        [Fact]
        public void DateTimePicker_ValueSetIsValueReadAndShownByItsFields()
        {
            using (var picker = NewPicker("yyyy-MM-dd HH:mm"))
            {
                int changes = 0;
                // One set and one clear must raise exactly two ValueChanged events.
                picker.ValueChanged += (s, e) => changes++;

                picker.Value = new DateTime(2020, 5, 17, 8, 30, 0);

                Assert.Equal(new DateTime(2020, 5, 17, 8, 30, 0), picker.Value);
                Assert.Equal(1, changes);
                // With the invariant culture, "yyyy-MM-dd HH:mm" on 2020-05-17 08:30 gives
                // "2020-05-17 08:30".
                Assert.Equal("2020-05-17 08:30", picker.GetFieldPack(DateTimeFieldPack.FieldPackName).Text);

                picker.Value = null;
                Assert.Null(picker.Value);
                Assert.Equal(2, changes);
            }
        }

        [Theory]
        [InlineData("D", "de-DE")]
        [InlineData("hh:mm:ss tt", "en-US")]
        [InlineData("o", "")]
        [InlineData("d.M.y", "")]
        public void DateTimePicker_FieldsShowTheValueAsTheFormatDoes(string format, string culture)
        {
            using (var picker = NewPicker(format))
            {
                // The date has 123 ms so "o" shows fractional seconds. Hour 14 makes "hh ... tt"
                // give "02:03:09 PM" in en-US, and "d.M.y" gives "7.5.20". An empty culture name
                // is the invariant culture.
                var date = new DateTime(2020, 5, 7, 14, 3, 9, 123);
                picker.CultureInfo = new CultureInfo(culture);
                picker.Value = date;

                // The expected text comes from DateTime.ToString with the same format and culture,
                // so the fields must match .NET formatting character for character.
                Assert.Equal(date.ToString(format, new CultureInfo(culture)),
                    picker.GetFieldPack(DateTimeFieldPack.FieldPackName).Text);
            }
        }

        [Fact]
        public void DateTimePicker_TypingInANullValueBringsThePreviousValueBack()
        {
            using (var picker = NewPicker("yyyy-MM-dd"))
            {
                picker.Value = new DateTime(2020, 5, 17);
                picker.Value = null;

                FieldPack pack = picker.GetFieldPack(DateTimeFieldPack.FieldPackName);
                // A null value leaves the selection in the pack's EmptyFieldPack. Typing "2"
                // restores the last non-null date instead of using the digit, and the selection
                // returns to the real pack.
                Assert.Same(pack.EmptyFieldPack, picker.SelectedField.OwnerFieldPack);
                Type(picker, "2");

                Assert.Equal(new DateTime(2020, 5, 17), picker.Value);
                Assert.Same(pack, picker.SelectedField.OwnerFieldPack);
            }
        }

        [Fact]
        public void DateTimePicker_UpDownButtonChangesTheSelectedField()
        {
            using (var picker = NewPicker("HH:mm"))
            {
                picker.ShowDropDown = false;
                picker.ShowUpDown = true;
                picker.Value = new DateTime(2020, 5, 17, 8, 30, 0);
                Select(picker, DateTimeFieldPack.FieldPackName, MinuteField.FieldName);

                // CurrentlyDisplayedAtRect is where the up-down button was last laid out. A click
                // 2 px inside its top edge hits the up half and one near the bottom hits the down
                // half, so the minute goes 30 → 31 → 30.
                Rectangle button = picker.GetFieldPack(ExtremityButtonPack.FieldPackName)
                    .GetField(UpDownButtonField.UpDownButtonFieldName).CurrentlyDisplayedAtRect;
                Mouse(picker, "OnMouseDown", button.Left + 2, button.Top + 2);
                Mouse(picker, "OnMouseUp", button.Left + 2, button.Top + 2);
                Assert.Equal(new DateTime(2020, 5, 17, 8, 31, 0), picker.Value);

                Mouse(picker, "OnMouseDown", button.Left + 2, button.Bottom - 2);
                Mouse(picker, "OnMouseUp", button.Left + 2, button.Bottom - 2);
                Assert.Equal(new DateTime(2020, 5, 17, 8, 30, 0), picker.Value);
            }
        }

        [Fact]
        public void DateTimePicker_ValueIsKeptBetweenMinDateAndMaxDate()
        {
            using (var picker = NewPicker("G"))
            {
                picker.Value = new DateTime(2019, 6, 1);
                // Raising MinDate above the current 2019 value pulls it up to 2020-01-01. Later
                // values outside the range clamp to the nearest bound: 2021-03-01 → 2020-12-31 and
                // 1999-03-01 → 2020-01-01.
                picker.MinDate = new DateTime(2020, 1, 1);
                Assert.Equal(new DateTime(2020, 1, 1), picker.Value);

                picker.MaxDate = new DateTime(2020, 12, 31);
                picker.Value = new DateTime(2021, 3, 1);
                Assert.Equal(new DateTime(2020, 12, 31), picker.Value);

                picker.Value = new DateTime(1999, 3, 1);
                Assert.Equal(new DateTime(2020, 1, 1), picker.Value);
            }
        }

        [Fact]
        public void DateTimePicker_ArrowKeysRollTheSelectedFieldOver()
        {
            using (var picker = NewPicker("yyyy-MM-dd HH:mm"))
            {
                picker.Value = new DateTime(2020, 4, 30, 0, 59, 0);

                // The hour rolls over without touching the day
                Select(picker, DateTimeFieldPack.FieldPackName, HourField.FieldName);
                // Down on hour 0 wraps to 23 while the date stays April 30.
                Key(picker, Keys.Down);
                Assert.Equal(new DateTime(2020, 4, 30, 23, 59, 0), picker.Value);
                Key(picker, Keys.Up);
                Assert.Equal(new DateTime(2020, 4, 30, 0, 59, 0), picker.Value);

                // The day rolls over at the end of its month
                Select(picker, DateTimeFieldPack.FieldPackName, DayOfMonthField.FieldName);
                // April has 30 days, so Up on day 30 wraps to 1 and the month stays 4.
                Key(picker, Keys.Up);
                Assert.Equal(new DateTime(2020, 4, 1, 0, 59, 0), picker.Value);

                // A month without the current day keeps its last day
                picker.Value = new DateTime(2020, 1, 31);
                Select(picker, DateTimeFieldPack.FieldPackName, MonthField.FieldName);
                // Up on the month turns January 31 into February 29, the last day of February in
                // the leap year 2020.
                Key(picker, Keys.Up);
                Assert.Equal(new DateTime(2020, 2, 29), picker.Value);
            }
        }

        [Fact]
        public void DateTimePicker_TypedDigitsSetTheFieldAndMoveToTheNextOne()
        {
            using (var picker = NewPicker("yyyy-MM-dd HH:mm"))
            {
                picker.Value = new DateTime(2020, 5, 17, 8, 30, 0);

                Select(picker, DateTimeFieldPack.FieldPackName, HourField.FieldName);
                // "1" alone leaves the value unchanged because hours 10–19 are still possible. "5"
                // completes 15, sets the hour and moves the selection to the minute field.
                Type(picker, "1");
                Assert.Equal(new DateTime(2020, 5, 17, 8, 30, 0), picker.Value);
                Type(picker, "5");
                Assert.Equal(new DateTime(2020, 5, 17, 15, 30, 0), picker.Value);
                Assert.Equal(MinuteField.FieldName, picker.SelectedField.Name);

                // A digit that can't be followed by another one ends the edition at once
                Type(picker, "7");
                // Trace: any digit after 7 gives at least 70, above the 59 limit, so minute 7 is
                // applied at once.
                Assert.Equal(new DateTime(2020, 5, 17, 15, 7, 0), picker.Value);

                // Two typed year digits are taken in the calendar's current century window
                Select(picker, DateTimeFieldPack.FieldPackName, YearField.FieldName);
                Type(picker, "21");
                // Two year digits alone are not applied yet; CommitChanges applies them, giving
                // 2021.
                picker.CommitChanges();
                Assert.Equal(new DateTime(2021, 5, 17, 15, 7, 0), picker.Value);
            }
        }

        [Fact]
        public void DateTimePicker_DropDownCalendarSetsTheValueWhenItCloses()
        {
            using (var form = new Form())
            using (var picker = NewPicker("yyyy-MM-dd HH:mm"))
            {
                // The picker sits in a shown form so it has a window handle and a parent when the
                // drop-down opens.
                form.Controls.Add(picker);
                form.Show();
                picker.Value = new DateTime(2020, 5, 17, 8, 30, 0);

                DropDownContainer container = null;
                int closeUps = 0;
                // The DropDown event hands over the container, which the test keeps to reach the
                // calendar inside it.
                picker.DropDown += (s, e) => container = e.DropDownContainer;
                picker.CloseUp += (s, e) => closeUps++;

                picker.DoDropDown();

                var calendar = Assert.IsAssignableFrom<RenbeTra.SmartFieldPackEditor.DateTimePack.MonthCalendar>(container.DropDownContent);
                Assert.Equal(new DateTime(2020, 5, 17, 8, 30, 0), calendar.Value);

                calendar.Value = new DateTime(2020, 6, 2, 8, 30, 0);
                // Passing true closes the container as accepted. The test expects the picker to
                // take the calendar's date, exactly one CloseUp, and a hidden container.
                container.FireMustBeClosedEvent(true);

                Assert.Equal(new DateTime(2020, 6, 2, 8, 30, 0), picker.Value);
                Assert.Equal(1, closeUps);
                Assert.False(container.Visible);
            }
        }

        [Fact]
        public void TimeSpanEditor_ValueIsComposedFromItsFields()
        {
            // In "d 'Tage' h:m:s" the quoted word is literal text. 1.02:03:04 shows as "1 Tage
            // 02:03:04": hours, minutes and seconds are padded to two digits, but days are not.
            using (var editor = NewTimeSpanEditor("d 'Tage' h:m:s", TimeSpan.FromMinutes(1), TimeSpan.FromDays(62)))
            {
                int changes = 0;
                editor.ValueChanged += (s, e) => changes++;
                editor.Value = new TimeSpan(1, 2, 3, 4);

                FieldPack pack = editor.GetFieldPack(TimeSpanFieldPack.FieldPackName);
                Assert.Equal("1 Tage 02:03:04", pack.Text);

                Select(editor, TimeSpanFieldPack.FieldPackName, TimeSpanHourField.FieldName);
                Type(editor, "17");
                Assert.Equal(new TimeSpan(1, 17, 3, 4), editor.Value);
                // One change came from the initial set and one from the edit, so the two typed
                // hour digits raise a single ValueChanged.
                Assert.Equal(2, changes);

                Select(editor, TimeSpanFieldPack.FieldPackName, TimeSpanDayField.FieldName);
                // A single "9" in the day field waits for more digits until CommitChanges applies
                // it, giving 9.17:03:04.
                Type(editor, "9");
                editor.CommitChanges();
                Assert.Equal(new TimeSpan(9, 17, 3, 4), editor.Value);
            }
        }

        [Fact]
        public void TimeSpanEditor_ValueIsKeptBetweenMinAndMaxDuration()
        {
            using (var editor = NewTimeSpanEditor("d 'Tage' h:m:s", TimeSpan.FromMinutes(1), TimeSpan.FromDays(2)))
            {
                // Five days clamps down to the two-day maximum, and five seconds rises to the
                // one-minute minimum.
                editor.Value = TimeSpan.FromDays(5);
                Assert.Equal(TimeSpan.FromDays(2), editor.Value);

                editor.Value = TimeSpan.FromSeconds(5);
                Assert.Equal(TimeSpan.FromMinutes(1), editor.Value);

                // The most significant field can't pass the maximum either
                Select(editor, TimeSpanFieldPack.FieldPackName, TimeSpanDayField.FieldName);
                // End then Up on the day field must not exceed two days; the test expects the
                // value to land on the one-minute minimum.
                Key(editor, Keys.End);
                Key(editor, Keys.Up);
                Assert.Equal(new TimeSpan(0, 0, 1, 0), editor.Value);
            }
        }

        [Fact]
        public void TimeSpanEditor_HourRollsOverOrCarriesIntoTheDays()
        {
            using (var editor = NewTimeSpanEditor("d 'Tage' h:m:s", TimeSpan.Zero, TimeSpan.FromDays(62)))
            {
                editor.Value = new TimeSpan(1, 23, 0, 0);
                Select(editor, TimeSpanFieldPack.FieldPackName, TimeSpanHourField.FieldName);

                // By default, Up on hour 23 wraps to 0 and leaves the day at 1. With
                // ChangeValueAtFieldBounds on, it carries into day 2, and Down borrows back to
                // 1.23:00:00.
                Key(editor, Keys.Up);
                Assert.Equal(new TimeSpan(1, 0, 0, 0), editor.Value);

                editor.Value = new TimeSpan(1, 23, 0, 0);
                editor.ChangeValueAtFieldBounds = true;
                Key(editor, Keys.Up);
                Assert.Equal(new TimeSpan(2, 0, 0, 0), editor.Value);
                Key(editor, Keys.Down);
                Assert.Equal(new TimeSpan(1, 23, 0, 0), editor.Value);
            }
        }

        [Fact]
        public void FieldPackEditor_HiddenCheckBoxLeavesTheButtons()
        {
            using (var picker = NewPicker("HH:mm"))
            {
                // The drop-down is off, one custom button is added, and the check box is shown and
                // then hidden after the up-down button is enabled. Only the check box pack may
                // disappear; the extremity button pack must remain.
                picker.ShowDropDown = false;
                picker.AddButton("x");
                picker.ShowCheckBox = true;
                picker.ShowUpDown = true;
                picker.ShowCheckBox = false;

                Assert.Null(picker.GetFieldPack(CheckBoxFieldPack.FieldPackName));
                Assert.NotNull(picker.GetFieldPack(ExtremityButtonPack.FieldPackName));
            }
        }

        [Fact]
        public void FieldPackEditor_RightToLeftBorderIsDrawnAroundTheFieldsNotOverThem()
        {
            using (var form = new Form { StartPosition = FormStartPosition.Manual, Location = Point.Empty })
            {
                // The picker is not in its own using block; disposing the form disposes its child
                // controls.
                var picker = NewPicker("HH:mm");
                picker.RightToLeft = RightToLeft.Yes;
                form.Controls.Add(picker);
                form.Show();
                // DoEvents lets the form and fields paint before the border message is sent.
                Application.DoEvents();
                // The border, as the window system asks for it once the fields are painted.
                typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(picker, new object[] { Message.Create(picker.Handle, 0x0085, (IntPtr)1, IntPtr.Zero) });

                // A 1×1 bitmap samples the screen pixel at the middle of the client area's top
                // row. With the form placed at the screen origin, that pixel must equal BackColor,
                // so no border line may be drawn inside the fields.
                using (var screen = new Bitmap(1, 1))
                {
                    using (var graphics = Graphics.FromImage(screen))
                        graphics.CopyFromScreen(picker.PointToScreen(new Point(picker.ClientSize.Width / 2, 0)), Point.Empty, screen.Size);
                    Assert.Equal(picker.BackColor.ToArgb(), screen.GetPixel(0, 0).ToArgb());
                }
            }
        }

        /// <summary>
        /// A minimal cell whose EditType makes BeginEdit create a DataGridViewDateTimePicker as the
        /// editing control.
        /// </summary>
        private class DateCell : DataGridViewCell
        {
            public override Type EditType { get { return typeof(DataGridViewDateTimePicker); } }
            public override Type FormattedValueType { get { return typeof(string); } }
        }

        [Fact]
        public void DataGridViewDateTimePicker_CalendarClosesInAGridWithoutBindingSource()
        {
            using (var form = new Form())
            {
                // Rows are added directly with no data source, and AllowUserToAddRows is off so
                // the grid holds a single row.
                var grid = new DataGridView { AllowUserToAddRows = false };
                grid.Columns.Add(new DataGridViewColumn(new DateCell()) { ValueType = typeof(DateTime) });
                grid.Columns[0].DefaultCellStyle.Format = "yyyy-MM-dd";
                grid.Rows.Add(new DateTime(2020, 5, 17));
                form.Controls.Add(grid);
                form.Show();
                grid.CurrentCell = grid.Rows[0].Cells[0];
                grid.BeginEdit(false);

                var picker = (DataGridViewDateTimePicker)grid.EditingControl;
                DropDownContainer container = null;
                picker.DropDown += (s, e) => container = e.DropDownContainer;
                picker.DoDropDown();
                ((RenbeTra.SmartFieldPackEditor.DateTimePack.MonthCalendar)container.DropDownContent).Value = new DateTime(2020, 6, 2);
                container.FireMustBeClosedEvent(true);

                Assert.Equal(new DateTime(2020, 6, 2), picker.Value);
                // Closing the calendar must apply the date and keep the same cell current.
                Assert.Same(grid.Rows[0].Cells[0], grid.CurrentCell);
            }
        }

        [Fact]
        public void TimeSpanEditor_FrameRateIsReadWithItsDecimalPointInACommaCulture()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            // de-DE uses a comma as its decimal separator, yet the format writes "12.5" with a
            // point; this checks that the rate is still read as 12.5.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                using (var editor = NewTimeSpanEditor("s v12.5", TimeSpan.Zero, TimeSpan.FromMinutes(1)))
                {
                    editor.Value = TimeSpan.FromSeconds(1.5);
                    // Trace: 1.5 s is 1 second, and the 0.5 s remainder times 12.5 gives 6.25,
                    // shown as "06", so the text is "01 06".
                    Assert.Equal("01 06", editor.GetFieldPack(TimeSpanFieldPack.FieldPackName).Text);
                }
            }
            finally
            {
                // The culture is restored in finally so later tests keep the original culture even
                // when an assertion fails.
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void LatitudeFieldPack_RoundedSecondsCarryAndDBNullEmptiesIt()
        {
            using (var editor = new LatLongEditor())
            {
                var pack = new LatitudeFieldPack(LatLongEditor.VisibleFieldsMode.DegMinSec, 0);
                editor.AddFieldPack(pack);

                // 10.99999° is 10° 59' 59.964". The seconds round to 60, which carries into the
                // minutes and degrees, giving N11° 00' 00".
                pack.Value = 10.99999m;
                Assert.Equal("N11° 00' 00\"", pack.Text);

                // Assigning DBNull empties the pack, and its Value then reads back as null.
                pack.Value = DBNull.Value;
                Assert.Null(pack.Value);
            }
        }
    }
}
