/*
 * Binds the Excel export options to the same inherited editors as the CSV page, but disables the
 * quoting, decimal character and column-limit editors. LoadSettings fills the editors from
 * ExcelExportOptions, with the column separator fixed to tab. SaveSettings writes eight fields
 * back, leaving the separator out, and then persists them through the option service.
 */
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.Resources.Export;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.ProgramSettings
{
  public class ExcelSettingsSubPage : ExcelCsvSettingsSubPage, IExportSettingsSubPage
  {
    private readonly IOptionService _optionService;

    public ExcelSettingsSubPage(IOptionService optionService)
    {
      _optionService = optionService;

      m_checkEditorGenerateHeader.Enabled = true;
      m_checkEditorExportStatus.Enabled = true;
      m_checkEditorExportLimit.Enabled = true;
      m_checkEditorDateTimeToDifferentColumns.Enabled = true;
      m_optionSetFormatOperatingTime.Enabled = true;
      // These four editors stay disabled. Load and Save still copy the quoting and decimal values,
      // so the stored values pass through unchanged because the user cannot edit them here.
      m_optionSetColumnLimits.Enabled = false;
      m_optionSetDecimalCharacter.Enabled = false;
      m_checkEditorAllValuesInInvertedCommas.Enabled = false;
      m_checkEditorTextInInvertedCommas.Enabled = false;
    }

    #region IExportSettingsSubPage Members

    public void LoadSettings()
    {
      var excelExportOptions = _optionService.ExcelExportOptions;

      m_checkEditorGenerateHeader.Checked = excelExportOptions.GenerateHeader;
      m_checkEditorAllValuesInInvertedCommas.Checked = excelExportOptions.ValuesInInvertedCommas;
      m_checkEditorTextInInvertedCommas.Checked = excelExportOptions.TextInInvertedCommas;
      m_checkEditorExportStatus.Checked = excelExportOptions.ExportStatusInformation;
      m_checkEditorExportLimit.Checked = excelExportOptions.ExportLimitInformation;
      m_checkEditorDateTimeToDifferentColumns.Checked = excelExportOptions.DateTimeToDifferentColumns;

      // The separator comes from no stored option. It is always shown as Tabulator, and
      // SaveSettings never reads it back.
      SelectColumnSeparator(ColumnSeparatorTypes.Tabulator);
      SelectTimeFormat(excelExportOptions.TimeFormat);
      SelectDecimalCharacter(excelExportOptions.DecimalCharacter);
    }

    public void SaveSettings()
    {
      // Writes go into the options object the service returns, and the Save call at the end
      // persists them together.
      var excelExportOptions = _optionService.ExcelExportOptions;

      excelExportOptions.GenerateHeader = m_checkEditorGenerateHeader.Checked;
      excelExportOptions.ValuesInInvertedCommas = m_checkEditorAllValuesInInvertedCommas.Checked;
      excelExportOptions.TextInInvertedCommas = m_checkEditorTextInInvertedCommas.Checked;
      excelExportOptions.ExportStatusInformation = m_checkEditorExportStatus.Checked;
      excelExportOptions.ExportLimitInformation = m_checkEditorExportLimit.Checked;
      excelExportOptions.DateTimeToDifferentColumns = m_checkEditorDateTimeToDifferentColumns.Checked;
      // No ColumnSeparator is written, unlike the CSV page, because the tab choice is fixed on
      // load.
      excelExportOptions.TimeFormat = GetSelectedTimeFormat();
      excelExportOptions.DecimalCharacter = GetSelectedDecimalCharacter();

      _optionService.Save();
    }

    public string SettingsName
    {
      get { return Jalvirio.Fdm.Common.Resources.Export.Resources.Str_ExcelFiles; }
    }

    #endregion
  }
}
