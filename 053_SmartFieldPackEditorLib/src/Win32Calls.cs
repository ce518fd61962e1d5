using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace RenbeTra.SmartFieldPackEditor
{
	/// <summary>
	/// The Win32 calls of the editor, done through WinForms' own managed members so that they
	/// run wherever WinForms runs (Windows and Mono alike).
	/// </summary>
	internal static class Win32Calls
	{
		public const int WS_BORDER = 0x800000;
		public const int WS_EX_CLIENTEDGE = 0x200;

		public const int WM_SETREDRAW = 0x000B;
		public const int WM_NCCALCSIZE = 0x0083;
		public const int WM_NCPAINT = 0x0085;
		public const int WM_LBUTTONDOWN = 0x0201;
		public const int WM_LBUTTONUP = 0x0202;

		public const int VK_TAB = 0x09;
		public const int VK_SHIFT = 0x10;
		public const int VK_CONTROL = 0x11;
		public const int VK_MENU = 0x12;

		// DrawText flags (same values as TextFormatFlags)
		public const int DT_LEFT = 0x0;
		public const int DT_CENTER = 0x1;
		public const int DT_RIGHT = 0x2;
		public const int DT_VCENTER = 0x4;
		public const int DT_SINGLELINE = 0x20;
		public const int DT_RTLREADING = 0x20000;

		[StructLayout(LayoutKind.Sequential)]
		public struct RECT
		{
			public int Left;
			public int Top;
			public int Right;
			public int Bottom;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct NCCALCSIZE_PARAMS
		{
			public RECT rgrc0;
			public RECT rgrc1;
			public RECT rgrc2;
			public IntPtr lppos;
		}

		private static readonly Dictionary<IntPtr, Graphics> _windowGraphics = new Dictionary<IntPtr, Graphics>();

		public static void DrawText(Graphics graphics, string text, ref Rectangle rect, Font font, Color color, int flags)
		{
			TextRenderer.DrawText(graphics, text, font, rect, color,
				(TextFormatFlags)flags | TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding);
		}

		public static void SetClippingRect(Graphics graphics, Rectangle rect)
		{
			graphics.SetClip(rect);
		}

		public static void ResetClippingRect(Graphics graphics)
		{
			graphics.ResetClip();
		}

		/// <summary>Hands the message to the window procedure of the control that owns the handle.</summary>
		public static IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
		{
			Control control = Control.FromHandle(hWnd);
			if (control == null)
				return IntPtr.Zero;

			Message message = Message.Create(hWnd, msg, wParam, lParam);
			control.WindowTarget.OnMessage(ref message);
			return message.Result;
		}

		/// <summary>Only the frame-changed use (flags 55) is made: the control is redrawn.</summary>
		public static bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, int flags)
		{
			Control control = Control.FromHandle(hWnd);
			if (control == null)
				return false;

			control.Invalidate(true);
			return true;
		}

		/// <summary>Negative when the key is down; known for the modifier keys.</summary>
		public static short GetKeyState(int virtualKey)
		{
			Keys modifiers = Control.ModifierKeys;
			bool down = (virtualKey == VK_SHIFT && (modifiers & Keys.Shift) != 0)
				|| (virtualKey == VK_CONTROL && (modifiers & Keys.Control) != 0)
				|| (virtualKey == VK_MENU && (modifiers & Keys.Alt) != 0);
			return down ? (short)-128 : (short)0;
		}

		/// <summary>The whole window, border included: under Mono that is the X window holding the client one.</summary>
		public static IntPtr GetWindowDC(IntPtr hWnd)
		{
			Type hwndType = typeof(Control).Assembly.GetType("System.Windows.Forms.Hwnd");
			Graphics graphics = hwndType != null
				? Graphics.FromHwnd((IntPtr)hwndType.GetField("whole_window", BindingFlags.Instance | BindingFlags.NonPublic)
					.GetValue(hwndType.GetMethod("ObjectFromHandle").Invoke(null, new object[] { hWnd })))
				: Control.FromHandle(hWnd).CreateGraphics();
			IntPtr hdc = graphics.GetHdc();
			_windowGraphics[hdc] = graphics;
			return hdc;
		}

		public static int ReleaseDC(IntPtr hWnd, IntPtr hDC)
		{
			Graphics graphics;
			if (!_windowGraphics.TryGetValue(hDC, out graphics))
				return 0;

			_windowGraphics.Remove(hDC);
			graphics.ReleaseHdc(hDC);
			graphics.Dispose();
			return 1;
		}

		/// <summary>Bounds of the control in screen coordinates.</summary>
		public static bool GetWindowRect(IntPtr hWnd, ref RECT rect)
		{
			Control control = Control.FromHandle(hWnd);
			if (control == null)
				return false;

			Rectangle bounds = control.Parent != null ? control.Parent.RectangleToScreen(control.Bounds) : control.Bounds;
			rect.Left = bounds.Left;
			rect.Top = bounds.Top;
			rect.Right = bounds.Right;
			rect.Bottom = bounds.Bottom;
			return true;
		}

		public static bool IsChild(IntPtr hWndParent, IntPtr hWnd)
		{
			Control parent = Control.FromHandle(hWndParent);
			Control child = Control.FromChildHandle(hWnd);
			return parent != null && child != null && parent != child && parent.Contains(child);
		}

		/// <summary>Waits up to the timeout (ms) before the modal loop looks at the queue again.</summary>
		public static int MsgWaitForMultipleObjects(int count, IntPtr handles, bool waitAll, int milliseconds, int wakeMask)
		{
			Thread.Sleep(Math.Min(milliseconds, 10));
			return 0;
		}

		public static int MakeLong(int low, int high)
		{
			return (high << 16) | (low & 0xFFFF);
		}
	}
}
