/*
 * Shows an error message box with an OK button and an error icon, laid out right to left when the
 * owner window or the current UI culture reads right to left. The shorter Show overload fills in
 * the database-access message and title from resources and passes them to the full overload.
 */
using System;
using System.Globalization;
using System.Security.Permissions;
using System.Windows.Forms;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces
{
    public static class ExceptionDialog
    {
        public static void Show(IWin32Window parent, Exception exception)
        {
            Show(parent, exception, Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources.Str_ErrorDatabaseAccessMbox,
                 Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources.Str_ErrorDatabaseAccessMboxTitle);
        }

        public static void Show(IWin32Window parent, Exception exception, string message, string title)
        {
            MessageBoxOptions options = 0;
            if (IsRightToLeft(parent))
            {
                options |= MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading;
            }
            MessageBox.Show(parent, message, title, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, options);
        }

        private static bool IsRightToLeft(IWin32Window owner)
        {
            // A Control owner decides by its own RightToLeft setting, so both Inherit and No count
            // as left to right; any other owner, null included, falls back to the current UI
            // culture.
            var control = owner as Control;
            if (control != null)
            {
                return control.RightToLeft == RightToLeft.Yes;
            }
            return CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft;
        }
    }
}
