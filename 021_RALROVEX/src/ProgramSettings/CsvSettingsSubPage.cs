/*
 * Binds the CSV export options held by the option service to the shared export editors inherited
 * from ExcelCsvSettingsSubPage. The constructor enables the editors, LoadSettings copies each
 * stored option into its editor, and SaveSettings copies the editors back into the same options
 * object before asking the service to persist it. If SaveSettings runs without a prior
 * LoadSettings, it stores whatever the editors held initially.
 */
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.Resources.Export;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.ProgramSettings
{
  public class CsvSettingsSubPage : ExcelCsvSettingsSubPage, IExportSettingsSubPage
  {
    private readonly IOptionService _optionService;

    public CsvSettingsSubPage(IOptionService optionService)
    {
      _optionService = optionService;

      // Unlike the Excel page, every editor is enabled here, so the user can change each value
      // that SaveSettings writes back.
      m_checkEditorGenerateHeader.Enabled = true;
      m_checkEditorExportStatus.Enabled = true;
      m_checkEditorExportLimit.Enabled = true;
      m_checkEditorDateTimeToDifferentColumns.Enabled = true;
      m_optionSetFormatOperatingTime.Enabled = true;
      m_optionSetColumnLimits.Enabled = true;
      m_optionSetDecimalCharacter.Enabled = true;
      m_checkEditorAllValuesInInvertedCommas.Enabled = true;
      m_checkEditorTextInInvertedCommas.Enabled = true;
    }

    #region IExportSettingsSubPage Members

    public void LoadSettings()
    {
      var csvExportOptions = _optionService.CsvExportOptions;

      m_checkEditorGenerateHeader.Checked = csvExportOptions.GenerateHeader;
      m_checkEditorAllValuesInInvertedCommas.Checked = csvExportOptions.ValuesInInvertedCommas;
      m_checkEditorTextInInvertedCommas.Checked = csvExportOptions.TextInInvertedCommas;
      m_checkEditorExportStatus.Checked = csvExportOptions.ExportStatusInformation;
      m_checkEditorExportLimit.Checked = csvExportOptions.ExportLimitInformation;
      m_checkEditorDateTimeToDifferentColumns.Checked = csvExportOptions.DateTimeToDifferentColumns;

      // Option sets are chosen through the inherited Select helpers; the matching Get helpers in
      // SaveSettings read the choices back.
      SelectColumnSeparator(csvExportOptions.ColumnSeparator);
      SelectDecimalCharacter(csvExportOptions.DecimalCharacter);
      SelectTimeFormat(csvExportOptions.TimeFormat);
    }

    public void SaveSettings()
    {
      // All nine fields are written before Save is called, so one save covers the whole page.
      var csvExportOptions = _optionService.CsvExportOptions;

      csvExportOptions.GenerateHeader = m_checkEditorGenerateHeader.Checked;
      csvExportOptions.ValuesInInvertedCommas = m_checkEditorAllValuesInInvertedCommas.Checked;
      csvExportOptions.TextInInvertedCommas = m_checkEditorTextInInvertedCommas.Checked;
      csvExportOptions.ExportStatusInformation = m_checkEditorExportStatus.Checked;
      csvExportOptions.ExportLimitInformation = m_checkEditorExportLimit.Checked;
      csvExportOptions.DateTimeToDifferentColumns = m_checkEditorDateTimeToDifferentColumns.Checked;
      csvExportOptions.ColumnSeparator = GetSelectedColumnSeparator();
      csvExportOptions.DecimalCharacter = GetSelectedDecimalCharacter();
      csvExportOptions.TimeFormat = GetSelectedTimeFormat();

      _optionService.Save();
    }

    public string SettingsName
    {
      get { return Jalvirio.Fdm.Common.Resources.Export.Resources.Str_CSV; }
    }

    #endregion
  }
}
