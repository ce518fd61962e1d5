using System;
using System.Drawing;
using System.Windows.Forms.VisualStyles;

namespace Skybound.Windows.Forms
{
	[Flags]
	internal enum ThemeDrawFlags
	{
		None = 0,
		OmitBorder = 1,
		OmitContent = 2
	}

	/// <summary>
	/// One part of a visual-styles class; the id is the class number * 256 + the part number
	/// (ThemeSpin, ThemeTab... list them). Drawing goes through WinForms' VisualStyleRenderer,
	/// and <see cref="Enabled"/> tells whether visual styles can be drawn at all; when they can't,
	/// the callers draw with ControlPaint.
	/// </summary>
	internal class ThemeRenderer
	{
		private static readonly string[] ClassNames =
		{
			null, "BUTTON", "CLOCK", "COMBOBOX", "EDIT", "EXPLORERBAR", "HEADER", "LISTVIEW", "MENU", "MENUBAND",
			"PAGE", "PROGRESS", "REBAR", "SCROLLBAR", "SPIN", "STARTPANEL", "STATUS", "TAB", "TASKBAND", "TASKBAR",
			"TOOLBAR", "TOOLTIP", "TRACKBAR", "TRAYNOTIFY", "TREEVIEW", "WINDOW"
		};

		private static bool _initialized;
		private static bool _enabled;

		private string _className;
		private int _partID;

		public ThemeRenderer(int id)
		{
			_className = ClassNames[id / 256];
			_partID = id % 256;
		}

		public static bool Enabled
		{
			get
			{
				if (!_initialized)
				{
					_enabled = VisualStyleRenderer.IsSupported;
					_initialized = true;
				}
				return _enabled;
			}
		}

		/// <summary>The visual style changed: Enabled is found again on its next use.</summary>
		public static void ResetInitialization()
		{
			_initialized = false;
		}

		public int PartID
		{
			get { return _partID; }
			set { _partID = value; }
		}

		public void Draw(Graphics graphics, int state, Rectangle bounds)
		{
			new VisualStyleRenderer(_className, _partID, state).DrawBackground(graphics, bounds);
		}

		public void Draw(IntPtr hdc, int state, Rectangle bounds, Rectangle clip, ThemeDrawFlags flags)
		{
			using (Graphics graphics = Graphics.FromHdc(hdc))
			{
				new VisualStyleRenderer(_className, _partID, state).DrawBackground(graphics, bounds, clip);
			}
		}
	}

	internal class ThemeButton
	{
		const int ClassID = 256;

		public static readonly ThemeRenderer PushButton = new ThemeRenderer(ClassID + 1);
		public static readonly ThemeRenderer CheckBox = new ThemeRenderer(ClassID + 3);
	}

	internal class ThemeComboBox
	{
		const int ClassID = 768;

		public static readonly ThemeRenderer DropDownButton = new ThemeRenderer(ClassID + 1);
	}

	internal class ThemeEdit
	{
		const int ClassID = 1024;

		public static readonly ThemeRenderer Caret = new ThemeRenderer(ClassID + 2);
	}

	internal class ThemeScrollBar
	{
		const int ClassID = 3328;

		public static readonly ThemeRenderer ArrowBtn = new ThemeRenderer(ClassID + 1);
	}
}
