/*
 * Exposes a single option, enabling custom device export, as a check box whose caption comes from
 * resources. LoadSettings reads the flag from the option service, and SaveSettings writes it back
 * and persists it at once.
 */
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.Resources.Export;
using Jalvirio.Fdm.Common.Resources.SharedUserInterface;
using Infragistics.Win.UltraWinEditors;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.ProgramSettings
{
  public partial class DeviceSettingsSubPage : UserControl, IExportSettingsSubPage
  {
    private readonly IOptionService _optionService;

    public DeviceSettingsSubPage(IOptionService optionService)
    {
      _optionService = optionService;
      // InitializeComponent must run before the caption is assigned, since the check box is
      // created there.
      InitializeComponent();

      _enableCustomDeviceExport.Text = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources.DeviceSettingsSubPage_CustomDeviceExport;
    }

    public void LoadSettings()
    {
      _enableCustomDeviceExport.Checked = _optionService.EnableCustomDeviceExport;
    }

    public void SaveSettings()
    {
      _optionService.EnableCustomDeviceExport = _enableCustomDeviceExport.Checked;
      _optionService.Save();
    }

    /// <summary>
    /// Returns the page itself, so callers host this control directly.
    /// </summary>
    public UserControl Control
    {
      get { return this; }
    }

    public string SettingsName
    {
      get { return Jalvirio.Fdm.Common.Resources.Export.Resources.Str_DeviceSettings; }
    }
  }
}
