/*
 * Declares the Win32 tooltip interop used by this namespace: the TOOLINFO and RECT structures,
 * tooltip message, style and flag constants, window-positioning imports, and a public wrapper
 * around the private SendMessage import.
 */
namespace Jalvirio.Fdm.Common.SharedUserInterfaces
{
	using System;
	using System.Runtime.InteropServices;
	internal class NativeMethods
	{

		/// <summary>
		/// Sequential layout keeps the fields in declared order so the structure marshals to match
		/// the native TOOLINFO.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct TOOLINFO
		{
			/// <summary>
			/// Callers set this to the marshaled size of the structure, which the tooltip control
			/// expects.
			/// </summary>
			public int cbSize;
			public int uFlags;
			public IntPtr hwnd;
			public IntPtr uId;
			public RECT rect;
			public IntPtr hinst;
			/// <summary>
			/// LPTStr marshals the text with the platform's native character width.
			/// </summary>
			[MarshalAs(UnmanagedType.LPTStr)]
			public string lpszText;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct RECT
		{
			public int left;
			public int top;
			public int right;
			public int bottom;
		}

		public const int WM_USER = 0x0400;

		public const int TTM_ADDTOOL = (WM_USER + 50);

		public const int TTM_DELTOOL = (WM_USER + 51);

		public const int TTM_ACTIVATE = (WM_USER + 1);

		public const int TTM_SETMAXTIPWIDTH = (WM_USER + 24);

		public const int TTM_SETTITLE = WM_USER + 33;

		public const int TTM_SETDELAYTIME = (WM_USER + 3);

		public const int TTM_UPDATETIPTEXT = (WM_USER + 57);

		public const int TTM_TRACKACTIVATE = (WM_USER + 17);

		public const int TTM_TRACKPOSITION = (WM_USER + 18);

		/// <summary>
		/// Passed as hWndInsertAfter to SetWindowPos to place a window above non-topmost windows.
		/// </summary>
		public static readonly IntPtr TOPMOST = new IntPtr(-1);

		public const int TTM_SETTIPBKCOLOR = (WM_USER + 19);

		public const int TTM_SETTIPTEXTCOLOR = (WM_USER + 20);

		public const int TTM_POP = (WM_USER + 28);

		public const int TTS_ALWAYSTIP = 0x01;

		public const int TTS_NOPREFIX = 0x02;

		public const int TTS_BALLOON = 0x40;

		public const int TTF_SUBCLASS = 0x0010;

		public const int TTF_TRANSPARENT = 0x0100;

		public const int TTF_CENTERTIP = 0x0002;

		public const int TTF_IDISHWND = 0x0001;

		public const int SWP_NOSIZE = 0x0001;

		public const int SWP_NOMOVE = 0x0002;

		public const int SWP_NOZORDER = 0x0004;

		public const int SWP_NOACTIVATE = 0x0010;

		public const int TTM_NEWTOOLRECT = (WM_USER + 52);

		public const int TTM_GETTOOLINFO = (WM_USER + 53);

		public const int TTM_SETTOOLINFO = (WM_USER + 54);

		public const int TTDT_AUTOPOP = 2;

		public const int TTDT_INITIAL = 3;

		public const int WS_POPUP = unchecked((int)0x80000000);

		/// <summary>
		/// The unchecked cast wraps 2147483648 to int.MinValue, the same bit pattern as WS_POPUP.
		/// </summary>
		public const int CW_USEDEFAULT = unchecked((int)2147483648);

		public const int TTF_TRACK = 0x0020;

		public const int TTF_ABSOLUTE = 0x0080;

		[DllImport("User32", SetLastError = true)]
		public static extern int GetClientRect(IntPtr hWnd, ref RECT lpRect);

		[DllImport("User32", SetLastError = true)]
		public static extern int ClientToScreen(IntPtr hWnd, ref RECT lpRect);

		[DllImport("User32", SetLastError = true)]
		public static extern int SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, int uFlags);

		[DllImport("User32.dll")]
		static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, IntPtr lParam);

		/// <summary>
		/// The private constructor blocks instantiation, since every member is static.
		/// </summary>
		private NativeMethods() { }

		/// <summary>
		/// Packs two 16-bit values into one int; for example, loWord 10 and hiWord 20 give (20
		/// &lt;&lt; 16) | 10 = 1310730, and masking a loWord of -1 yields 0xFFFF so it cannot spill
		/// into the high word.
		/// </summary>
		public static int MAKELONG(int loWord, int hiWord)
		{
			return ((hiWord << 16) | (loWord & 0xFFFF));
		}

		/// <summary>
		/// Exposes the private SendMessage import and returns its result unchanged.
		/// </summary>
		public static int SendMessageHelper(IntPtr hWnd, int Msg, int wParam, IntPtr lParam)
		{
			return SendMessage(hWnd, Msg, wParam, lParam);
		}
	}
}
