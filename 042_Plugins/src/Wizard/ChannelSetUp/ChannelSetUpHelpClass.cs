using Infragistics.Win.UltraWinEditors;

namespace Jalvirio.Fdm.Plugin.Visualization.Wizard.ChannelSetUp
{
    /// <summary>
    /// Static helper class used for setting up channels.
    /// </summary>
    internal static class ChannelSetUpHelpClass
    {
        /// <summary>
        /// Selects the comboBox item.
        /// </summary>
        /// <typeparam name="T">Items data value type</typeparam>
        /// <param name="comboBox">The combo box.</param>
        /// <param name="itemValue">The item value.</param>
        internal static void SelectComboBoxItem<T>(UltraComboEditor comboBox, T itemValue)
        {
            foreach (var item in comboBox.Items)
            {
                if (!Equals(item.DataValue, itemValue))
                    continue;

                comboBox.SelectedItem = item;
                break;
            }
        }

        /// <summary>
        /// Selects the comboBox item.
        /// </summary>
        /// <param name="comboBox">The combo box.</param>
        /// <param name="itemValue">The item value.</param>
        internal static void SelectComboBoxItem(UltraComboEditor comboBox, string itemValue)
        {
            // http://support.microsoft.com/kb/828916
            var item = comboBox.Items[0];
            foreach (var i in comboBox.Items)
            {
                if (!i.DataValue.ToString().Equals(itemValue))
                    continue;

                comboBox.SelectedItem = i;
                break;
            }
        }

        /// <summary>
        /// Selects the comboBox item.
        /// </summary>
        /// <param name="comboBox">The combo box.</param>
        /// <param name="itemValue">The item value.</param>
        internal static void SelectComboBoxItem(UltraComboEditor comboBox, int itemValue)
        {
            // http://support.microsoft.com/kb/828916
            var item = comboBox.Items[0];
            foreach (var i in comboBox.Items)
            {
                if (!i.DataValue.Equals(itemValue))
                    continue;

                comboBox.SelectedItem = i;
                break;
            }
        }
    }
}
