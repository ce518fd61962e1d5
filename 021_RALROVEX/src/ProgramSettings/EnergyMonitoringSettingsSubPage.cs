/*
 * Builds a fixed-format CSV export page for energy monitoring files: the constructor locks the
 * inherited option controls listed there, and LoadSettings fills them with preset values rather
 * than stored ones.
 */
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.Resources.Export;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.ProgramSettings
{
  public class EnergyMonitoringSettingsSubPage : ExcelCsvSettingsSubPage, IExportSettingsSubPage
  {
    /// <summary>
    /// Disabling happens once here, so the user cannot change the values that LoadSettings later
    /// writes.
    /// </summary>
    public EnergyMonitoringSettingsSubPage()
    {
      m_checkEditorGenerateHeader.Enabled = false;
      m_checkEditorExportStatus.Enabled = false;
      m_checkEditorExportLimit.Enabled = false;
      m_checkEditorDateTimeToDifferentColumns.Enabled = false;
      m_optionSetFormatOperatingTime.Enabled = false;
      m_optionSetColumnLimits.Enabled = false;
      m_optionSetDecimalCharacter.Enabled = false;
      m_checkEditorAllValuesInInvertedCommas.Enabled = false;
      m_checkEditorTextInInvertedCommas.Enabled = false;
    }

    #region IExportSettingsSubPage Members

    public void LoadSettings()
    {
      // Each call resets these checkboxes to unchecked, overwriting any earlier state.
      m_checkEditorGenerateHeader.Checked = false;
      m_checkEditorAllValuesInInvertedCommas.Checked = false;
      m_checkEditorTextInInvertedCommas.Checked = false;
      m_checkEditorExportStatus.Checked = false;
      m_checkEditorExportLimit.Checked = false;
      m_checkEditorDateTimeToDifferentColumns.Checked = false;

      // A semicolon separator is paired with a comma decimal character, so a value such as 1,5
      // stays in one column.
      SelectColumnSeparator(ColumnSeparatorTypes.Semicolon);
      SelectTimeFormat(TimeFormatTypes.DecimalHours);
      SelectDecimalCharacter(DecimalCharacterTypes.Comma);
    }

    public void SaveSettings()
    {
    }

    public string SettingsName
    {
      // The title is read from the export resources.
      get { return Jalvirio.Fdm.Common.Resources.Export.Resources.Str_CSVEnergyMonitoringFiles; }
    }

    #endregion
  }
}
