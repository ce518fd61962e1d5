using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinExplorerBar;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.SharedUserInterfaces.ProgramSettings;
using Jalvirio.Fdm.Common.SharedUserInterfaces.UserManagement;
using Xunit;

namespace Fdm.Tests.SharedUserInterfaces
{
  public class SettingsAndLoginDialogTests
  {
    private static T Find<T>(Control root) where T : Control
    {
      foreach (Control child in root.Controls)
      {
        var found = child as T ?? Find<T>(child);
        if (found != null)
        {
          return found;
        }
      }

      return null;
    }

    [Fact]
    public void SettingsDialogShowsFirstPageAndSwitchesToTheChosenOne()
    {
      var optionService = new Jalvirio.Fdm.Common.OptionService.OptionService();
      var accessControlService = new Jalvirio.Fdm.Common.AccessControlService.AccessControlService(new InterfaceFake<IDatabaseService>().Object);
      var general = new GeneralSettingsPage(optionService);
      var language = new LanguageSettingsPage(optionService);
      var export = new ExportSettingsPage(optionService, accessControlService);
      var printer = new PrinterSettingsPage(optionService, accessControlService);

      using (var dialog = new ProgramSettingsDialog())
      {
        dialog.AddPage(general, null);
        dialog.AddPage(language, null);
        dialog.AddPage(export, null);
        dialog.AddPage(printer, null);
        dialog.Show();
        Application.DoEvents();

        var explorer = Find<UltraExplorerBar>(dialog);
        var items = explorer.Groups[0].Items.Cast<UltraExplorerBarItem>().ToList();
        Assert.Equal(new ISettingsPageInfo[] { general, language, export, printer }.Select(p => ((ISettingsPageInfo)p).PageName), items.Select(i => i.Text));
        Assert.Same(dialog, general.FindForm());
        Assert.Null(language.Parent);

        explorer.ActiveItem = items[1];
        Application.DoEvents();

        Assert.Same(dialog, language.FindForm());
        Assert.Null(general.Parent);

        explorer.ActiveItem = items[3];
        Application.DoEvents();

        Assert.Same(dialog, printer.FindForm());
        Assert.Null(language.Parent);
        dialog.Close();
      }
    }

    [Fact]
    public void LoginDialogOpensWithTheTitleOfItsLogic()
    {
      var accessControlService = new Jalvirio.Fdm.Common.AccessControlService.AccessControlService(new InterfaceFake<IDatabaseService>().Object);
      var logic = new LdapLoginValidationLogic(accessControlService);

      using (var dialog = new LoginDialog(logic, accessControlService))
      {
        dialog.Show();
        Application.DoEvents();

        Assert.True(dialog.Visible);
        Assert.Equal(logic.Title, dialog.Text);
        Assert.NotNull(Find<TextBox>(dialog));
        dialog.Close();
      }
    }
  }
}
