using Infragistics.Win.UltraWinEditors;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.DeviceSettings
{
    /// <summary>
    /// Shared handling of the numeric editors of the connection pages.
    /// </summary>
    internal static class NumbericEditorHelper
    {
        /// <summary>
        /// A value out of range or not a number is dropped: the editor gets back its last valid value.
        /// </summary>
        public static void OnNumericEditorValidationError(object sender, ValidationErrorEventArgs e)
        {
            var editor = sender as UltraNumericEditor;
            if (editor != null)
            {
                editor.Value = e.LastValidValue;
            }

            e.RetainFocus = false;
        }
    }
}
