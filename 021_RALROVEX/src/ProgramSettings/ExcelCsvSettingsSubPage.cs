/*
 * Presents export settings for spreadsheet and CSV output as three option sets plus checkboxes,
 * and converts between each option set's checked position and the ColumnSeparatorTypes,
 * DecimalCharacterTypes and TimeFormatTypes enums. A derived class constructs the page, pushes
 * stored values in through the Select methods and reads the user's choices back through the
 * GetSelected methods. The only state these methods share is each option set's CheckedIndex. On
 * Load, InitTranslations assigns localized captions, including each option item's text by
 * position, so the positions used in the switches and the captions assigned there must stay in
 * step.
 */
using System;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Resources.SharedUserInterface;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.ProgramSettings
{
    using Resources = global::Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources;

    /// <summary>
    /// This is simple class, just a few settings. Used the whole space for those properties.
    /// </summary>
    public partial class ExcelCsvSettingsSubPage : UserControl
    {

        /// <summary>
        /// Protected, so only a derived class can create the page; InitializeComponent must run
        /// first because every other method here reads or writes designer-created controls.
        /// </summary>
        protected ExcelCsvSettingsSubPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns the page itself typed as UserControl, so a caller can host it without knowing
        /// the concrete type.
        /// </summary>
        public UserControl Control
        {
            get { return this; }
        }

        /// <summary>
        /// Maps each separator to a fixed position in m_optionSetColumnLimits, e.g. Semicolon
        /// becomes index 2. A value with no case leaves the current selection untouched rather than
        /// clearing it.
        /// </summary>
        protected void SelectColumnSeparator(
            ColumnSeparatorTypes columnSeparatorTypes)
        {
            switch (columnSeparatorTypes)
            {
                case ColumnSeparatorTypes.Tabulator:
                    m_optionSetColumnLimits.CheckedIndex = 0;
                    break;

                case ColumnSeparatorTypes.Space:
                    m_optionSetColumnLimits.CheckedIndex = 1;
                    break;

                case ColumnSeparatorTypes.Semicolon:
                    m_optionSetColumnLimits.CheckedIndex = 2;
                    break;

                case ColumnSeparatorTypes.FixedLength:
                    m_optionSetColumnLimits.CheckedIndex = 3;
                    break;

                case ColumnSeparatorTypes.Comma:
                    m_optionSetColumnLimits.CheckedIndex = 4;
                    break;
            }
        }

        /// <summary>
        /// Inverse of SelectColumnSeparator, e.g. index 3 yields FixedLength. Any other index, such
        /// as -1 when nothing is checked, falls to default(ColumnSeparatorTypes), the enum's zero
        /// value, so an unchecked set still reads back as a setting.
        /// </summary>
        protected ColumnSeparatorTypes GetSelectedColumnSeparator()
        {
            switch (m_optionSetColumnLimits.CheckedIndex)
            {
                case 0:
                    return ColumnSeparatorTypes.Tabulator;
                case 1:
                    return ColumnSeparatorTypes.Space;
                case 2:
                    return ColumnSeparatorTypes.Semicolon;
                case 3:
                    return ColumnSeparatorTypes.FixedLength;
                case 4:
                    return ColumnSeparatorTypes.Comma;
                default:
                    return default(ColumnSeparatorTypes);
            }
        }

        /// <summary>
        /// Point goes to position 0 and Comma to position 1; any other value keeps the existing
        /// check.
        /// </summary>
        protected void SelectDecimalCharacter(
            DecimalCharacterTypes decimalCharacterTypes)
        {
            switch (decimalCharacterTypes)
            {
                case DecimalCharacterTypes.Point:
                    m_optionSetDecimalCharacter.CheckedIndex = 0;
                    break;

                case DecimalCharacterTypes.Comma:
                    m_optionSetDecimalCharacter.CheckedIndex = 1;
                    break;
            }
        }

        /// <summary>
        /// Returns default(DecimalCharacterTypes) for any index other than 0 or 1.
        /// </summary>
        protected DecimalCharacterTypes GetSelectedDecimalCharacter()
        {
            switch (m_optionSetDecimalCharacter.CheckedIndex)
            {
                case 0:
                    return DecimalCharacterTypes.Point;
                case 1:
                    return DecimalCharacterTypes.Comma;
                default:
                    return default(DecimalCharacterTypes);
            }
        }

        /// <summary>
        /// The five time formats occupy positions 0 to 4 in the same order GetSelectedTimeFormat
        /// decodes them; an unmatched value changes nothing.
        /// </summary>
        protected void SelectTimeFormat(TimeFormatTypes timeFormat)
        {
            switch (timeFormat)
            {
                case TimeFormatTypes.ThousandTimeHoursStandard:
                    m_optionSetFormatOperatingTime.CheckedIndex = 0;
                    break;

                case TimeFormatTypes.ThousandTimeHoursSemiColons:
                    m_optionSetFormatOperatingTime.CheckedIndex = 1;
                    break;

                case TimeFormatTypes.DecimalHours:
                    m_optionSetFormatOperatingTime.CheckedIndex = 2;
                    break;

                case TimeFormatTypes.DecimalDays:
                    m_optionSetFormatOperatingTime.CheckedIndex = 3;
                    break;

                case TimeFormatTypes.DecimalSeconds:
                    m_optionSetFormatOperatingTime.CheckedIndex = 4;
                    break;
            }
        }

        /// <summary>
        /// Selecting any of the five mapped formats and reading it back here returns the same
        /// value; an out-of-range index yields the enum's zero value.
        /// </summary>
        protected TimeFormatTypes GetSelectedTimeFormat()
        {
            switch (m_optionSetFormatOperatingTime.CheckedIndex)
            {
                case 0:
                    return TimeFormatTypes.ThousandTimeHoursStandard;
                case 1:
                    return TimeFormatTypes.ThousandTimeHoursSemiColons;
                case 2:
                    return TimeFormatTypes.DecimalHours;
                case 3:
                    return TimeFormatTypes.DecimalDays;
                case 4:
                    return TimeFormatTypes.DecimalSeconds;
                default:
                    return default(TimeFormatTypes);
            }
        }

        /// <summary>
        /// Captions are applied on Load, so texts set by the designer are replaced only when this
        /// event fires.
        /// </summary>
        private void ExcelCsvSettingsSubPageOnLoad(object sender, EventArgs e)
        {
            InitTranslations();
        }

        private void InitTranslations()
        {
            // group box
            groupColumnLimits.Text = Resources.ExcelCsvSettingsSubPage_GroupColumnLimits;
            groupDecimalCharacter.Text = Resources.ExcelCsvSettingsSubPage_GroupDecimalCharacter;
            groupFormatOperatingTime.Text = Resources.ExcelCsvSettingsSubPage_GroupFormatOperatingTime;
            groupTabular.Text = Resources.ExcelCsvSettingsSubPage_GroupTabular;

            // check editor
            m_checkEditorAllValuesInInvertedCommas.Text = Resources.ExcelCsvSettingsSubPage_CheckEditorAllValuesInInvertedCommas;
            m_checkEditorDateTimeToDifferentColumns.Text = Resources.ExcelCsvSettingsSubPage_CheckEditorDateTimeToDifferentColumns;
            m_checkEditorExportLimit.Text = Resources.ExcelCsvSettingsSubPage_CheckEditorExportLimit;
            m_checkEditorExportStatus.Text = Resources.ExcelCsvSettingsSubPage_CheckEditorExportStatus;
            m_checkEditorGenerateHeader.Text = Resources.ExcelCsvSettingsSubPage_CeckEditorGenerateHeader;
            m_checkEditorTextInInvertedCommas.Text = Resources.ExcelCsvSettingsSubPage_CheckEditorTextInInvertedCommas;

            // option set
            m_optionSetColumnLimits.Items[0].DisplayText = Resources.ExcelCsvSettingsSubPage_ValueListItem1;
            // The resource numbering does not follow position order: position 1 takes item 4 and
            // position 3 takes item 5. The caption at each index must describe the enum value that
            // the separator switches map to that index.
            m_optionSetColumnLimits.Items[1].DisplayText = Resources.ExcelCsvSettingsSubPage_ValueListItem4;
            m_optionSetColumnLimits.Items[2].DisplayText = Resources.ExcelCsvSettingsSubPage_ValueListItem2;
            m_optionSetColumnLimits.Items[3].DisplayText = Resources.ExcelCsvSettingsSubPage_ValueListItem5;
            m_optionSetColumnLimits.Items[4].DisplayText = Resources.ExcelCsvSettingsSubPage_ValueListItem3;

            m_optionSetDecimalCharacter.Items[0].DisplayText = Resources.ExcelCsvSettingsSubPage_ValueListItem6;
            m_optionSetDecimalCharacter.Items[1].DisplayText = Resources.ExcelCsvSettingsSubPage_ValueListItem7;

            m_optionSetFormatOperatingTime.Items[0].DisplayText = Resources.ExcelCsvSettingsSubPage_ValueListItem8;
            // Likewise positions 1 and 3 take items 11 and 12, while positions 0, 2 and 4 take
            // items 8 to 10. Reordering the items means changing these lines and both time-format
            // switches together.
            m_optionSetFormatOperatingTime.Items[1].DisplayText = Resources.ExcelCsvSettingsSubPage_ValueListItem11;
            m_optionSetFormatOperatingTime.Items[2].DisplayText = Resources.ExcelCsvSettingsSubPage_ValueListItem9;
            m_optionSetFormatOperatingTime.Items[3].DisplayText = Resources.ExcelCsvSettingsSubPage_ValueListItem12;
            m_optionSetFormatOperatingTime.Items[4].DisplayText = Resources.ExcelCsvSettingsSubPage_ValueListItem10;
        }
    }
}
