using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using EH.Fdm.Common.Branding.Properties;

namespace Jalvirio.Fdm.Application.Gui.Tools
{
  /// <summary>
  /// The licence dependent steps of the main window: title, floating licences and the licence menu entry.
  /// </summary>
  internal class WorkflowFactory
  {
    private readonly ILicensing m_licensing;

    public WorkflowFactory(ILicensing licensing)
    {
      m_licensing = licensing;
    }

    public string ApplicationTitle
    {
      get { return Resources.ApplicationName + " - " + m_licensing.CurrentLicense; }
    }

    /// <summary>Starts the licence monitoring of a floating licence once the database can be reached.</summary>
    public void CheckFloatingLicenses(IDatabaseService databaseService, IWin32Window owner)
    {
      if (m_licensing.CurrentLicense == LicenseType.Floating && databaseService.IsDatabaseLayerAvailable)
      {
        ShowLicenseError(owner, m_licensing.StartLicenseMonitoring(false));
      }
    }

    /// <summary>Tells the user when the floating licence of the logged in user is not available.</summary>
    public void CheckFloatingLicenseAvailability(IWin32Window owner, IAccessControlService accessControlService)
    {
      if (m_licensing.CurrentLicense == LicenseType.Floating && accessControlService.UserRole != UserRoleType.NoRole)
      {
        ShowLicenseError(owner, m_licensing.StartLicenseMonitoring(true));
      }
    }

    /// <summary>Shows the remaining days of a professional demo licence.</summary>
    public void ShowUpdateToProfessionalInfoDialog(IWin32Window owner, IAccessControlService accessControlService, IOptionService optionService)
    {
      if (m_licensing.CurrentLicense == LicenseType.ProfessionalDemoNotExpired)
      {
        MessageBox.Show(owner, string.Format("{0}: {1} days remain of the professional demo licence.",
          Resources.ApplicationName, m_licensing.RemainingDaysForProfessionalDemoVersion),
          Resources.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
      }
    }

    /// <summary>The licence can be changed by an administrator, or by anyone while user administration is off.</summary>
    public bool ShowChangeLicenseMenuEntry(IAccessControlService accessControlService)
    {
      return !accessControlService.IsUserAdministrationEnabled || accessControlService.UserRole == UserRoleType.Administrator;
    }

    private static void ShowLicenseError(IWin32Window owner, LicenseErrorState state)
    {
      if (state != LicenseErrorState.NoError)
      {
        LicenseErrorMessageBox.ShowMessage(owner, state);
      }
    }
  }
}
