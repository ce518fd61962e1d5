/*
 * Closes windows of a given class whose parent handle matches the one supplied at construction.
 * CloseChildWindows first gathers every matching handle by walking the top-level windows with
 * FindWindowEx, then sends each one a close message, so closing only starts after the scan has
 * finished.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces
{
    // See: http://www.codeproject.com/KB/dialog/closingawin32child.aspx
    public class CloseChildWindowsHelper
    {
        /// <summary>
        /// A found window is closed only when its GetParent result equals this handle.
        /// </summary>
        private readonly IntPtr _parentHandle;

        public CloseChildWindowsHelper(IntPtr parentHandle)
        {
            _parentHandle = parentHandle;
        }


        public void CloseChildWindows(ChildWindowType childWindowType)
        {
            // The text from the enum value's ToString is used as the window class name to search
            // for.
            List<IntPtr> children = FindChildren(childWindowType.ToString());
            CloseChildrenByHandle(children);
        }

        private List<IntPtr> FindChildren(string childWindowType)
        {
            List<IntPtr> children = new List<IntPtr>();
            IntPtr foundHandle = IntPtr.Zero;

            do
            {
                // A zero first argument searches top-level windows. Passing the previous handle
                // resumes the search after it, and a zero result ends the loop.
                foundHandle = NativeMethods.FindWindowEx(IntPtr.Zero, foundHandle, childWindowType, null);
                if (foundHandle != IntPtr.Zero)
                {
                    IntPtr parent = NativeMethods.GetParent(foundHandle);
                    // Windows of the same class under other parents are skipped.
                    if (parent == _parentHandle)
                    {
                        children.Add(foundHandle);
                    }
                }
            }
            while (foundHandle != IntPtr.Zero);

            return children;
        }

        private void CloseChildrenByHandle(List<IntPtr> children)
        {
            foreach (var child in children)
            {
                // SendMessage is synchronous, so each window handles the close message before the
                // next one is sent.
                NativeMethods.SendMessage(child, NativeMethods.WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
            }
        }

        static class NativeMethods
        {
            [DllImport("user32.dll", CharSet = CharSet.Auto)]
            public static extern IntPtr SendMessage(
                IntPtr hWnd, // handle to destination window
                uint Msg, // message
                IntPtr wParam, // first message parameter
                IntPtr lParam // second message parameter
                );

            [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
            public static extern IntPtr FindWindowEx(
                IntPtr hwndParent, 
                IntPtr hwndChildAfter,
                [MarshalAs(UnmanagedType.LPTStr)] string lpszClass, 
                [MarshalAs(UnmanagedType.LPTStr)] string lpszWindow);

            [DllImport("user32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
            public static extern IntPtr GetParent(IntPtr hWnd);


            public static uint WM_CLOSE = 0x0010;
        }
    }
}
