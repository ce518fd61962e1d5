namespace RenbeTra.SmartFieldPackEditor
{
	using System;
	using System.ComponentModel;
	using System.Globalization;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.Windows.Forms;
    using System.Drawing.Drawing2D;
    using Skybound.Windows.Forms;
    using RenbeTra.SmartFieldPackEditor.DateTimePack;

	public class CustomDrawManager : IDisposable, ICloneable
	{
		public event EventHandler NonClientAreaMustBeResized;			

		protected void OnNonClientAreaMustBeResized()
		{
			if (this.NonClientAreaMustBeResized != null)
				this.NonClientAreaMustBeResized(this, EventArgs.Empty);
		}



        protected static Color HSLtoRGB(double H, double S, double L)
        {
            double r, g, b;
            if (S == 0)
            {
                r = g = b = L;
            }
            else
            {
                double m2;
                if (L <= 0.5) m2 = L * ((double)1 + S);
                else m2 = L + S - L * S;
                double m1 = (double)2 * L - m2;
                r = CustomDrawManager.HueToRGB(m1, m2, H + ((double)1 / (double)3));
                g = CustomDrawManager.HueToRGB(m1, m2, H);
                b = CustomDrawManager.HueToRGB(m1, m2, H - ((double)1 / (double)3));
            }

            return Color.FromArgb((int)Math.Round(r*255), (int)Math.Round(g*255), (int)Math.Round(b*255));
        }

        protected static void RGBtoHSL(Color rgb, out double H, out double S, out double L)
        {
            double R = ((double)rgb.R / 255);				//Where RGB values = 0  255
            double G = ((double)rgb.G / 255);
            double B = ((double)rgb.B / 255);


            double min = Math.Min(R, Math.Min(G, B));    //Min. value of RGB
            double max = Math.Max(R, Math.Max(G, B));    //Max. value of RGB
            double minMax = max - min;             //Delta RGB value 
            
            L = (max + min) / 2;
            if (max == min)
			{ //This is a gray, no chroma...
				S = 0;                             //Saturation = 0
				H = 0;                             //Hue = 0
				return;
			}
            
			//Chroma
			if (L < 0.5)
				S = minMax / (max + min);
			else
				S = minMax / (2 - max - min);

			//Hue
			if (R == max)
				H = ( ( G - B ) / minMax );   //Resulting color is between yellow and magenta
			else if (G == max)
				H = ( 2 + ( B - R ) / minMax ); //Resulting color is between cyan and yellow
			else
				H = ( 4 + ( R - G ) / minMax ); //Resulting color is between magenta and cyan
  			
			H = H / 6;                         //Convert to range [0,1]
			if (H < 0)
				H = H + 1;          //Make sure that the value is not negative,
			
		}

        protected static double HueToRGB(double m1, double m2, double h)
        {
            if (h < 0) h = h + 1;
            if (h > 1) h = h - 1;
            if (6*h < 1)  return m1 + (m2 - m1)*h*6;
            if (2*h < 1)  return m2;
            if (3*h < 2)  return m1 + (m2 - m1) * (((double)2/(double)3) - h) * 6;
            return m1;
        }

		public CustomDrawManager()
		{
		}

		public virtual object Clone()
		{
			CustomDrawManager manager = new CustomDrawManager();
			return manager;
		}

		private FieldPackEditor _editor;
		/// <summary>
		/// Gets or sets the editor.
		/// </summary>
		/// <value>The editor.</value>
		public virtual FieldPackEditor Editor
		{
			get { return _editor; }
			set 
			{ 
				_editor = value;
	
				//we want fixed 3d border is we are on sunken rect
				_editor.BorderStyle = BorderStyle.Fixed3D;
			}
		}

		private RenbeTra.SmartFieldPackEditor.DateTimePack.MonthCalendar _calendar;
		/// <summary>
		/// Gets or sets the calendar.
		/// </summary>
		/// <value>The calendar.</value>
		public virtual RenbeTra.SmartFieldPackEditor.DateTimePack.MonthCalendar Calendar
		{
			get { return _calendar; }
			set 
			{ 
				_calendar = value;

				//we want fixed single border is we are on flat border style
				_calendar.BorderStyle = BorderStyle.FixedSingle;
			}
		}

		/// <summary>
		/// Gets the control which is owner of this instance.
		/// </summary>
		/// <value>The control.</value>
		protected Control OwnerControl
		{
			get 
			{
				if (this.Editor != null)
					return this.Editor;
				else
					return this.Calendar;
			}
		}

		public virtual void Dispose()
		{
		}

		public virtual bool DrawNonClientArea(Control control, Graphics graphics, Rectangle rect)
		{
            if (ThemeRenderer.Enabled)
            {
                ThemeRenderer theme = ThemeEdit.Caret;
                theme.PartID = 1;
                IntPtr hdc = graphics.GetHdc();
                theme.Draw(hdc, 1, rect, rect, ThemeDrawFlags.OmitContent);
                graphics.ReleaseHdc(hdc);
                return true;
            }



            if ((this.Editor != null) && (this.Editor.BorderStyle == BorderStyle.Fixed3D) && (this.Editor.IsRightToLeft))
            {
                Utilities.DrawMirroredSunkenRect(graphics, rect);
                return true;
            }

            if ((this.Calendar != null) && (this.Calendar.BorderStyle == BorderStyle.Fixed3D) && (this.Calendar.RightToLeft == RightToLeft.Yes))
            {
                Utilities.DrawMirroredSunkenRect(graphics, rect);
                return true;
            }

            return false;
		}

        /// <summary>
        /// Gets the color of the editor back.
        /// </summary>
        /// <returns></returns>
        public virtual Color GetEditorBackColor()
        {
            return this.Editor.GetBackColor();
        }

        /// <summary>
        /// Gets the button text color.
        /// </summary>
        /// <param name="enabled">if set to <c>true</c> the editor is enabled.</param>
        /// <returns></returns>
        public virtual Color GetButtonTextColor(bool enabled)
        {
            if (enabled)
                return Color.Black;
            else
                return SystemColors.GrayText;
        }
		/// <summary>
		/// Calculates the non client size.
		/// </summary>
		/// <param name="rect">The rect.</param>
		public virtual void NcCalcSize(ref Rectangle rect)
		{
		}

		/// <summary>
		/// Draws a button.
		/// </summary>
		/// <param name="graphics">The graphics.</param>
		/// <param name="buttonRect">The button rect.</param>
		/// <param name="drawPressed">if set to <c>true</c> it draws the button pushed in.</param>
		/// <param name="drawHoverEffect">if set to <c>true</c> it draws the button with a mouse over effect.</param>
		/// <param name="enabled">if set to <c>true</c> the editor is enabled.</param>
		/// <param name="clickable">if set to <c>true</c> the editor is clickable.</param>
		public virtual void DrawButton(Graphics graphics, Rectangle buttonRect, bool drawPressed, bool drawHoverEffect, bool enabled, bool clickable)
        {
            int state;
            if (ThemeRenderer.Enabled)
            {
                // Calculate the current button state
                state = drawPressed ? drawHoverEffect ? 3 : 2 : drawHoverEffect ? 2 : enabled ? 1 : 4;

                ThemeButton.PushButton.Draw(graphics, state, buttonRect);
                return;
            }

            if ((this.Editor != null) && (this.Editor.IsRightToLeft) ||
                (this.Calendar != null) && (this.Calendar.RightToLeft == RightToLeft.Yes))
            {
                using (Bitmap btnBitmapToRotate = new Bitmap(buttonRect.Width, buttonRect.Height))
                {
                    using (Graphics gBtn = Graphics.FromImage(btnBitmapToRotate))
                    {
                        ControlPaint.DrawButton(gBtn, new Rectangle(0, 0, buttonRect.Width, buttonRect.Height),
                       (drawPressed && drawHoverEffect ? ButtonState.Flat : enabled ? ButtonState.Normal : ButtonState.Inactive));
                    }
                    btnBitmapToRotate.RotateFlip(RotateFlipType.RotateNoneFlipX);
                    graphics.DrawImage(btnBitmapToRotate, buttonRect.X, buttonRect.Y);
                }
            }
            else
            {
                ControlPaint.DrawButton(graphics, buttonRect,
                    (drawPressed && drawHoverEffect ? ButtonState.Flat : enabled ? ButtonState.Normal : ButtonState.Inactive));
            }
        }

        /// <summary>
        /// Draws the up down button.
        /// </summary>
        /// <param name="graphics">The graphics.</param>
        /// <param name="buttonRect">The button rect.</param>
        /// <param name="pushedButton">The pushed button.</param>
        /// <param name="overButton">The over button.</param>
        /// <param name="enabled">if set to <c>true</c> the editor is enabled.</param>
        /// <param name="clickable">if set to <c>true</c> the editor is clickable.</param>
		public virtual void DrawUpDownButton(Graphics graphics, Rectangle buttonRect, UpDownButtonField.ButtonID pushedButton, UpDownButtonField.ButtonID overButton, bool enabled, bool clickable)
        {
            int w = SystemInformation.VerticalScrollBarWidth;
            int h = (int)Math.Round((double)buttonRect.Height / 2) + buttonRect.Height % 2;
            int state;

            if (ThemeRenderer.Enabled)
            {
                state = pushedButton == UpDownButtonField.ButtonID.Down ? 3 : overButton == UpDownButtonField.ButtonID.Down ?2 : enabled && clickable ? 1 : 4;
                ThemeSpin.Down.Draw(graphics, state, new Rectangle(buttonRect.Left, buttonRect.Bottom - h, w, h));

                state = pushedButton == UpDownButtonField.ButtonID.Up ? 3 : overButton == UpDownButtonField.ButtonID.Up ? 2 : enabled && clickable ? 1 : 4;
                ThemeSpin.Up.Draw(graphics, state, new Rectangle(buttonRect.Left, 0, w, h));
                return;
            }

            if (this.Editor.IsRightToLeft)
            {
                using (Bitmap btnBitmapToRotate = new Bitmap(buttonRect.Width, buttonRect.Height))
                {
                    using (Graphics gBtn = Graphics.FromImage(btnBitmapToRotate))
                    {
                        ControlPaint.DrawScrollButton(gBtn, new Rectangle(0, buttonRect.Bottom - h, w, h), ScrollButton.Down,
                            (pushedButton == UpDownButtonField.ButtonID.Down ? ButtonState.Flat : enabled && clickable ? ButtonState.Normal : ButtonState.Inactive));
                        ControlPaint.DrawScrollButton(gBtn, new Rectangle(0, 0, w, h), ScrollButton.Up,
                            (pushedButton == UpDownButtonField.ButtonID.Up ? ButtonState.Flat : enabled && clickable ? ButtonState.Normal : ButtonState.Inactive));
                    }
                    btnBitmapToRotate.RotateFlip(RotateFlipType.RotateNoneFlipX);
                    graphics.DrawImage(btnBitmapToRotate, buttonRect.X, buttonRect.Y);
                }
            }
            else
            {
                ControlPaint.DrawScrollButton(graphics, new Rectangle(buttonRect.Left, buttonRect.Bottom - h, w, h), ScrollButton.Down,
                    (pushedButton == UpDownButtonField.ButtonID.Down ? ButtonState.Flat : enabled && clickable ? ButtonState.Normal : ButtonState.Inactive));
                ControlPaint.DrawScrollButton(graphics, new Rectangle(buttonRect.Left, 0, w, h), ScrollButton.Up,
                    (pushedButton == UpDownButtonField.ButtonID.Up ? ButtonState.Flat : enabled && clickable ? ButtonState.Normal : ButtonState.Inactive));
            }
        }

		public virtual void DrawCheckbox(Graphics graphics, Rectangle buttonRect,
			bool drawPressed, bool drawHoverEffect, bool selected, bool isChecked)
		{
			int state;
			if (ThemeRenderer.Enabled)
			{


				state =
					drawPressed
					?	drawHoverEffect
					?	isChecked ? 7 : 3
					:	isChecked ? 6 : 2
					:	drawHoverEffect
					?	isChecked ? 6 : 2
					:	Editor.Enabled
					?	selected
					?	isChecked ? 6 : 2
					:	isChecked ? 5 : 1
					:	isChecked ? 8 : 4;

				ThemeButton.CheckBox.Draw(graphics, state, buttonRect);
                return;
			}

            ButtonState buttonState = ButtonState.Normal;
            if (isChecked) buttonState |= ButtonState.Checked;
            if (drawPressed)
                if (drawHoverEffect) buttonState |= ButtonState.Pushed;

            if (!Editor.Enabled) buttonState |= ButtonState.Inactive;

            ControlPaint.DrawCheckBox(graphics, buttonRect, buttonState);

            if (selected)
            {
                Pen dottedPen = new Pen(SystemColors.ControlText);
                dottedPen.DashStyle = DashStyle.Dot;
                graphics.DrawLine(dottedPen, buttonRect.Left, buttonRect.Bottom,
                        buttonRect.Right, buttonRect.Bottom);

            }
		}


        /// <summary>
        /// Draws a drop down button.
        /// </summary>
        /// <param name="graphics">The graphics.</param>
        /// <param name="buttonRect">The button rect.</param>
        /// <param name="drawPressed">if set to <c>true</c> it draws the button pushed in.</param>
        /// <param name="drawHoverEffect">if set to <c>true</c> it draws the button with a mouse over effect.</param>
        /// <param name="enabled">if set to <c>true</c> the editor is enabled.</param>
        /// <param name="clickable">if set to <c>true</c> the editor is clickable.</param>
		public virtual void DrawDropDownButton(Graphics graphics, Rectangle buttonRect, bool drawPressed, bool drawHoverEffect, bool enabled, bool clickable)
        {
            int state;
            if (ThemeRenderer.Enabled)
            {
                // Calculate the current button state
                state = drawPressed ? drawHoverEffect ? 3 : 2 : drawHoverEffect ? 2 : enabled && clickable ? 1 : 4;
                ThemeComboBox.DropDownButton.Draw(graphics, state, buttonRect);
                return;
            }

            if (this.Editor.IsRightToLeft)
            {
                using (Bitmap btnBitmapToRotate = new Bitmap(buttonRect.Width, buttonRect.Height))
                {
                    using (Graphics gBtn = Graphics.FromImage(btnBitmapToRotate))
                    {
                        ControlPaint.DrawComboButton(gBtn, new Rectangle(0, 0, buttonRect.Width, buttonRect.Height),
                       (drawPressed && drawHoverEffect ? ButtonState.Flat : enabled && clickable ? ButtonState.Normal : ButtonState.Inactive));
                    }
                    btnBitmapToRotate.RotateFlip(RotateFlipType.RotateNoneFlipX);
                    graphics.DrawImage(btnBitmapToRotate, buttonRect.X, buttonRect.Y);
                }
            }
            else
            {
                ControlPaint.DrawComboButton(graphics, buttonRect,
                    (drawPressed && drawHoverEffect ? ButtonState.Flat : enabled && clickable ? ButtonState.Normal : ButtonState.Inactive));
            }
        }

        /// <summary>
        /// Gets the color of the calendar back.
        /// </summary>
        /// <returns></returns>
        public virtual Color GetCalendarBackColor()
        {
            return _calendar.BackColor;
        }

        /// <summary>
        /// Gets the color of the calendar header back.
        /// </summary>
        /// <returns></returns>
        public virtual Color GetCalendarHeaderBackColor()
        {
            return _calendar.TitleBackColor;
        }

        /// <summary>
        /// Gets the color of the calendar footer back.
        /// </summary>
        /// <returns></returns>
        public virtual Color GetCalendarFooterBackColor()
        {
            return _calendar.BackColor;
        }
        
        /// <summary>
        /// Gets the color of the calendar title fore.
        /// </summary>
        /// <returns></returns>
        public virtual Color GetCalendarTitleForeColor()
        {
            if (_calendar.Enabled)
                return _calendar.TitleForeColor;
            else
                return SystemColors.GrayText;
        }

        /// <summary>
        /// Draws the calendar right nav button.
        /// </summary>
        /// <param name="graphics">The graphics.</param>
        /// <param name="rect">The rect.</param>
        /// <param name="drawPressed">if set to <c>true</c> it draws the button pushed in.</param>
        /// <param name="drawHoverEffect">if set to <c>true</c> it draws the button with a mouse over effect.</param>
        public virtual void DrawCalendarRightNavButton(Graphics graphics, Rectangle rect, bool drawPressed, bool drawHoverEffect)
        {
            int State;

            if (ThemeRenderer.Enabled)
            {
                // Calculate the current button state
                State =
                    drawPressed
                    ? drawHoverEffect ? 15 : 14
                    : drawHoverEffect ? 14 : _calendar.Enabled ? 13 : 16;

                // Find the part we're drawing
                ThemeScrollBar.ArrowBtn.Draw(graphics, State, rect);
                return;
            }

            if (Calendar.RightToLeft == RightToLeft.Yes)
            {
                using (Bitmap btnBitmapToRotate = new Bitmap(rect.Width, rect.Height))
                {
                    using (Graphics gBtn = Graphics.FromImage(btnBitmapToRotate))
                    {
                        ControlPaint.DrawScrollButton(gBtn, new Rectangle(0, 0, rect.Width, rect.Height), ScrollButton.Right,
                            (drawPressed && drawHoverEffect ? ButtonState.Flat | ButtonState.Pushed : _calendar.Enabled ? ButtonState.Normal : ButtonState.Inactive));
                    }
                    btnBitmapToRotate.RotateFlip(RotateFlipType.RotateNoneFlipX);
                    graphics.DrawImage(btnBitmapToRotate, rect.X, rect.Y);
                }
            }
            else
            {
                ControlPaint.DrawScrollButton(graphics, rect, ScrollButton.Right,
                    (drawPressed && drawHoverEffect ? ButtonState.Flat | ButtonState.Pushed : _calendar.Enabled ? ButtonState.Normal : ButtonState.Inactive));
            }
        }

        /// <summary>
        /// Draws the calendar left nav button.
        /// </summary>
        /// <param name="graphics">The graphics.</param>
        /// <param name="rect">The rect.</param>
        /// <param name="drawPressed">if set to <c>true</c> it draws the button pushed in.</param>
        /// <param name="drawHoverEffect">if set to <c>true</c> it draws the button with a mouse over effect.</param>
        public virtual void DrawCalendarLeftNavButton(Graphics graphics, Rectangle rect, bool drawPressed, bool drawHoverEffect)
        {
            int State;

            if (ThemeRenderer.Enabled)
            {
                // Calculate the current button state
                State =
                    drawPressed
                    ? drawHoverEffect ? 11 : 10
                    : drawHoverEffect ? 10 : _calendar.Enabled ? 9 : 12;

                // Find the part we're drawing
                ThemeScrollBar.ArrowBtn.Draw(graphics, State, rect);
                return;
            }

            if (Calendar.RightToLeft == RightToLeft.Yes)
            {
                using (Bitmap btnBitmapToRotate = new Bitmap(rect.Width, rect.Height))
                {
                    using (Graphics gBtn = Graphics.FromImage(btnBitmapToRotate))
                    {
                        ControlPaint.DrawScrollButton(gBtn, new Rectangle(0, 0, rect.Width, rect.Height), ScrollButton.Left,
                            (drawPressed && drawHoverEffect ? ButtonState.Flat | ButtonState.Pushed : this._calendar.Enabled ? ButtonState.Normal : ButtonState.Inactive));
                    }
                    btnBitmapToRotate.RotateFlip(RotateFlipType.RotateNoneFlipX);
                    graphics.DrawImage(btnBitmapToRotate, rect.X, rect.Y);
                }
            }
            else
            {
                ControlPaint.DrawScrollButton(graphics, rect, ScrollButton.Left,
                    (drawPressed && drawHoverEffect ? ButtonState.Flat | ButtonState.Pushed : this._calendar.Enabled ? ButtonState.Normal : ButtonState.Inactive));
            }
        }

        /// <summary>
        /// Draws the calendar header background.
        /// </summary>
        /// <param name="graphics">The graphics.</param>
        /// <param name="rect">The rect.</param>
        public virtual void DrawCalendarHeaderBackground(Graphics graphics, Rectangle rect)
        {
            using (Brush b = new SolidBrush(GetCalendarHeaderBackColor()))
            {
                graphics.FillRectangle(b, rect);
            }
        }

        /// <summary>
        /// Draws the calendar footer background.
        /// </summary>
        /// <param name="graphics">The graphics.</param>
        /// <param name="rect">The rect.</param>
        public virtual void DrawCalendarFooterBackground(Graphics graphics, Rectangle rect)
        {
            using (Brush b = new SolidBrush(GetCalendarFooterBackColor()))
            {
                graphics.FillRectangle(b, rect);
            }
        }

        /// <summary>
        /// Draws the calendar control background.
        /// </summary>
        /// <param name="graphics">The graphics.</param>
        /// <param name="rect">The rect.</param>
        public virtual void DrawCalendarControlBackground(Graphics graphics, Rectangle rect)
        {
            using (Brush b = new SolidBrush(GetCalendarBackColor()))
            {
                graphics.FillRectangle(b, rect);
            }
        }

        /// <summary>
        /// Draws the calendar day names background.
        /// </summary>
        /// <param name="graphics">The graphics.</param>
        /// <param name="dayNamesRect">The day names rect.</param>
        /// <param name="dayNamesInternalRect">The day names internal rect.</param>
        public virtual void DrawCalendarDayNamesBackground(Graphics graphics, Rectangle dayNamesRect, Rectangle dayNamesInternalRect)
        {
            int y = dayNamesRect.Bottom;
            using (Pen pen = new Pen(Calendar.DayNamesForeColor))
            {
                graphics.DrawLine(pen, dayNamesInternalRect.Left, y, dayNamesInternalRect.Right - 1, y);
            }
        }

        /// <summary>
        /// Draws the calendar day name.
        /// </summary>
        /// <param name="graphics">The graphics.</param>
        /// <param name="dayName">Name of the day.</param>
        /// <param name="dayNameRect">Name of the day rect.</param>
        public virtual void DrawCalendarDayName(Graphics graphics, string dayName, Rectangle dayNameRect)
        {
            Win32Calls.DrawText(graphics, dayName, ref dayNameRect, Calendar.Font, Calendar.DayNamesForeColor,
                Win32Calls.DT_VCENTER | Win32Calls.DT_SINGLELINE | Win32Calls.DT_CENTER
                | (Calendar.RightToLeft == RightToLeft.Yes ? Win32Calls.DT_RTLREADING | Win32Calls.DT_RIGHT : 0));
        }


        /// <summary>
        /// Draws the calendar day number.
        /// </summary>
        /// <param name="graphics">The graphics.</param>
        /// <param name="rect">The rect.</param>
        /// <param name="dateToDraw">The date to draw.</param>
        /// <param name="mouseOver">if set to <c>true</c> the mouse is over this day.</param>
        /// <param name="selected">if set to <c>true</c> this day is selected.</param>
        /// <param name="isToday">if set to <c>true</c> this day is the current day.</param>
        public virtual void DrawCalendarDayNumber(Graphics graphics, Rectangle rect, DateTime dateToDraw, bool mouseOver, bool selected, bool isToday)
        {
            DateTime dt = Calendar.Date == null ? DateTime.Today : Calendar.Date.Value;
            bool inCurrentMonth = dateToDraw.Month == dt.Month;
            bool inRange = (dateToDraw <= Calendar.MaxDate) && (dateToDraw >= Calendar.MinDate);

            double hue;
            double sat;
            double light;
            
            Color color;
            RGBtoHSL(Calendar.SelectedDateBackColor, out hue, out sat, out light);
            Color brushMouseOver = HSLtoRGB(hue, sat, light + (2 * (1 - light) / 3));

            RGBtoHSL(Calendar.TrailingForeColor, out hue, out sat, out light);
            Color disabledColor = HSLtoRGB(hue, sat, light + (1 - light) / 2);

            if (!inRange)
                color = disabledColor;
            else if (mouseOver || selected)
                color = Calendar.SelectedDateForeColor;
            else if (inCurrentMonth)
                color = Calendar.ForeColor;
            else
                color = Calendar.TrailingForeColor;

            if (selected)
            {
                using (Brush b = new SolidBrush(Calendar.SelectedDateBackColor))
                {
                    graphics.FillRectangle(b, rect);
                }
            }
            else if (mouseOver)
            {
                if (inRange)
                    graphics.FillRectangle(new SolidBrush(brushMouseOver), rect);
            }


            Win32Calls.DrawText(graphics, dateToDraw.Day.ToString(), ref rect, Calendar.Font, color,
                Win32Calls.DT_VCENTER | Win32Calls.DT_SINGLELINE | Win32Calls.DT_CENTER
                | (Calendar.RightToLeft == RightToLeft.Yes ? Win32Calls.DT_RTLREADING | Win32Calls.DT_RIGHT : 0));

            if (isToday)
            {
                Rectangle rectTodayMarquee = rect;
                rectTodayMarquee.Width -= 1;
                rectTodayMarquee.Height -= 1;
                using (Pen pen = new Pen(Calendar.TodayRectColor))
                {
                    graphics.DrawRectangle(pen, rectTodayMarquee);
                }
            }

        }

        /// <summary>
        /// Draws the calendar focus on clicked day number.
        /// </summary>
        /// <param name="graphics">The graphics.</param>
        /// <param name="rect">The rect.</param>
        /// <param name="dateToDraw">The date to draw.</param>
        public virtual void DrawCalendarFocusOnClickedDayNumber(Graphics graphics, Rectangle rect, DateTime dateToDraw)
        {
            if ((dateToDraw <= Calendar.MaxDate) && (dateToDraw >= Calendar.MinDate))
            {
                ControlPaint.DrawFocusRectangle(graphics, rect);
            }
        }

        /// <summary>
        /// Draws the calendar button.
        /// </summary>
        /// <param name="graphics">The graphics.</param>
        /// <param name="rect">The rect.</param>
        /// <param name="label">The label.</param>
        /// <param name="isPushed">if set to <c>true</c> this instvanceobject is pushed.</param>
        /// <param name="mouseOver">if set to <c>true</c> mouse is over this instance.</param>
        public virtual void DrawCalendarButton(Graphics graphics, Rectangle rect, string label, bool isPushed, bool mouseOver)
        {
            DrawButton(graphics, rect, isPushed, mouseOver,
                this._calendar.Enabled && this._calendar.IsTodayEnabled, true);

            if (isPushed && mouseOver)
            {
                //if we're clicking the button, we want label to look as they are pressed
                rect.Offset(Calendar.RightToLeft == RightToLeft.Yes ? -1 : 1, 1);
            }

            Win32Calls.DrawText(graphics, label, ref rect, Calendar.Font, GetButtonTextColor(Calendar.Enabled),
                Win32Calls.DT_VCENTER | Win32Calls.DT_SINGLELINE | Win32Calls.DT_CENTER
                | (Calendar.RightToLeft == RightToLeft.Yes ? Win32Calls.DT_RTLREADING | Win32Calls.DT_RIGHT : 0));
        }

        /// <summary>
        /// Gets the calendar header font.
        /// </summary>
        /// <returns></returns>
        public virtual Font GetCalendarHeaderFont()
        {
            return new Font(Calendar.Font, FontStyle.Bold);
        }

        /// <summary>
        /// Gets the height of the calendar header.
        /// </summary>
        /// <returns></returns>
        public virtual int GetCalendarHeaderHeight()
        {
            using (Font font = GetCalendarHeaderFont())
            {
                return Math.Max(font.Height * 2, SystemInformation.HorizontalScrollBarHeight + 2);
            }
        }

        /// <summary>
        /// Gets the region.
        /// </summary>
        /// <returns></returns>
        public virtual Region GetRegion()
        {
            return null;
        }

        /// <summary>
        /// Gets the size of the control border.
        /// </summary>
        /// <value>The size of the control border.</value>
        public virtual Padding ControlBorderSize
        {
            get{
                return new Padding((OwnerControl.Width - OwnerControl.ClientSize.Width) / 2);
            }
        }
	}
}
