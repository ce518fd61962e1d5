/*
 * Fills Infragistics combo editors with serial connection choices (client identifiers, port names,
 * baud rates, data bits, parity, stop bits), sets a default in most of them, and selects an item
 * by its stored value. Port names from the system are sorted by trailing number before they are
 * listed. Parity and stop-bit items store the enum name as their data value and a translated name
 * as display text, so SelectComboBoxItem can match them by enum name. Every Init method clears the
 * list first, so calling it again rebuilds the list instead of appending.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Infragistics.Win.UltraWinEditors;
using Ports = System.IO.Ports;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.DeviceSettings
{
    internal static class ComboHelper
    {
        /// <summary>
        /// Select the item with the given value on a given combo box
        /// </summary>
        /// <param name="comboBox">Combo box for selection change</param>
        /// <param name="itemValue">New selected value</param>
        internal static bool SelectComboBoxItem(UltraComboEditor comboBox, string itemValue)
        {
            foreach (var vli in comboBox.Items)
            {
                // The first item whose data value, turned into a string, equals itemValue exactly
                // (case-sensitive) is selected; on false the current selection is left unchanged.
                if (vli.DataValue.ToString() == itemValue)
                {
                    comboBox.SelectedItem = vli;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Sort comports like when calling "System.IO.Port.GetPortNames" on linux operating systems
        /// </summary>
        /// <param name="portnames">Array of port names</param>
        private static void SortPortNames(string[] portnames)
        {
            var comparer = new PortnameComparer();
            Array.Sort(portnames, comparer);
        }

        /// <summary>
        /// Comparer class to sort port names like on linux (minicom)
        /// </summary>
        private class PortnameComparer : System.Collections.IComparer
        {
            /// <summary>
            /// Matches the run of digits at the end of a name and may match nothing, e.g. "COM"
            /// gives an empty capture, which TryParse rejects.
            /// </summary>
            private const string SerialPortNumber = "[0-9]*$";

            #region System.Collections.IComparer Members

            /// <summary>
            /// Compare method for port names
            /// </summary>
            /// <param name="x">Left string</param>
            /// <param name="y">Right string</param>
            /// <returns>-1 when left is smaller than right</returns>
            public int Compare(object x, object y)
            {
                var xstr = (string)x;
                var ystr = (string)y;

                try
                {
                    var match_x = Regex.Match(xstr, SerialPortNumber);
                    var match_y = Regex.Match(ystr, SerialPortNumber);

                    int xnr, ynr;
                    // Only trailing numbers are compared when both parse, e.g. "COM2" against
                    // "COM10" compares 2 with 10, so COM2 sorts first, while plain string order
                    // would put COM10 first; "COM1" and "USB1" compare as equal.
                    if ((match_x.Captures.Count > 0) && (match_y.Captures.Count > 0)
                        && Int32.TryParse(match_x.Captures[0].Value, NumberStyles.Integer, CultureInfo.InvariantCulture,
                                          out xnr)
                        && Int32.TryParse(match_y.Captures[0].Value, NumberStyles.Integer, CultureInfo.InvariantCulture,
                                          out ynr))
                    {
                        return xnr.CompareTo(ynr);
                    }
                }
                catch (ArgumentException)
                {
                }
                // Reached when either name has no trailing number that fits an Int32 or Regex
                // threw ArgumentException; the full names are then compared in culture-sensitive
                // string order.
                return xstr.CompareTo(ystr);
            }

            #endregion
        }

        /// <summary>
        /// Init client id combobox
        /// </summary>
        /// <param name="comboBox">Combobox</param>
        internal static void InitClientIdentifiers(UltraComboEditor comboBox)
        {
            comboBox.Items.Clear();
            // BeginUpdate and EndUpdate bracket the adds so the control is not redrawn for each
            // item.
            comboBox.BeginUpdate();
            // Adds identifiers 1 to 4, with int data values and invariant text, then selects the
            // first, 1.
            for (var i = 1; i < 5; i++)
            {
                comboBox.Items.Add(i, i.ToString(CultureInfo.InvariantCulture));
            }
            comboBox.SelectedIndex = 0;
            comboBox.EndUpdate();
        }

        /// <summary>
        /// Init device ports combobox
        /// </summary>
        /// <param name="comboBox">Combobox</param>
        internal static void InitDevicePorts(UltraComboEditor comboBox)
        {
            var cp = Ports.SerialPort.GetPortNames();
            // Sorting happens in place on the array before it is copied into the list, so the list
            // shows sorted order.
            SortPortNames(cp);
            comboBox.Items.Clear();
            foreach (var v in cp)
            {
                comboBox.Items.Add(v);
            }
            // With no serial ports on the machine the list stays empty and nothing is selected.
            if (comboBox.Items.Count > 0)
            {
                comboBox.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Init baud rate combobox
        /// </summary>
        /// <param name="comboBox">Combobox</param>
        internal static void InitBaudRates(UltraComboEditor comboBox)
        {
            var cp = new[] { 110, 300, 600, 1200, 2400, 4800, 9600, 14400, 19200, 28800, 38400, 56000, 57600, 115200, 128000, 256000 };

            comboBox.Items.Clear();
            for (var i = 0; i < cp.Length; i++)
            {
                comboBox.Items.Add(cp[i].ToString(CultureInfo.InvariantCulture));
            }
            // Items hold invariant strings, so the default must be given as the same string text
            // to match an item.
            comboBox.Value = "115200";
        }

        /// <summary>
        /// Init data bit combobox
        /// </summary>
        /// <param name="comboBox">Combobox</param>
        internal static void InitDataBits(UltraComboEditor comboBox)
        {
            var cp = new[] { 5, 6, 7, 8 };

            comboBox.Items.Clear();
            for (var i = 0; i < cp.Length; i++)
            {
                comboBox.Items.Add(cp[i].ToString(CultureInfo.InvariantCulture));
            }
            comboBox.Value = "8";
        }

        /// <summary>
        /// Init parity combobox
        /// </summary>
        /// <param name="comboBox">Combobox</param>
        internal static void InitParities(UltraComboEditor comboBox)
        {
            comboBox.Items.Clear();
            // The data value is the enum name, e.g. "None", and the display text comes from the
            // translation helper.
            comboBox.Items.Add(Ports.Parity.None.ToString(), TranslationHelper.GetParityName(Ports.Parity.None));
            comboBox.Items.Add(Ports.Parity.Even.ToString(), TranslationHelper.GetParityName(Ports.Parity.Even));
            comboBox.Items.Add(Ports.Parity.Mark.ToString(), TranslationHelper.GetParityName(Ports.Parity.Mark));
            comboBox.Items.Add(Ports.Parity.Odd.ToString(), TranslationHelper.GetParityName(Ports.Parity.Odd));
            comboBox.Items.Add(Ports.Parity.Space.ToString(), TranslationHelper.GetParityName(Ports.Parity.Space));
            comboBox.SelectedIndex = 0;
        }

        /// <summary>
        /// Init stop bits combobox
        /// </summary>
        /// <param name="comboBox">Combobox</param>
        internal static void InitStopBits(UltraComboEditor comboBox)
        {
            comboBox.Items.Clear();
            comboBox.Items.Add(Ports.StopBits.None.ToString(), TranslationHelper.GetStopBitsName(Ports.StopBits.None));
            comboBox.Items.Add(Ports.StopBits.One.ToString(), TranslationHelper.GetStopBitsName(Ports.StopBits.One));
            comboBox.Items.Add(Ports.StopBits.Two.ToString(), TranslationHelper.GetStopBitsName(Ports.StopBits.Two));
            comboBox.Items.Add(Ports.StopBits.OnePointFive.ToString(), TranslationHelper.GetStopBitsName(Ports.StopBits.OnePointFive));
            // Index 1 is One, because None is added first.
            comboBox.SelectedIndex = 1;
        }
    }
}
