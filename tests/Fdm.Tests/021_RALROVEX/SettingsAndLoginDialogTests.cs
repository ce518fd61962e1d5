/*
 * Covers the program settings dialog and its pages, the automatic settings page and the login
 * dialog. Dialogs are shown and Application.DoEvents pumps messages so that pages are attached and
 * laid out. Find walks the control tree to reach controls of a given type. The save test writes
 * the real settings file and restores it in finally. The automatic settings test runs on a
 * TestDatabase that its using block disposes.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinExplorerBar;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Automatic.WindowsService.Email;
using Jalvirio.Fdm.Automatic.WindowsService.Shared;
using Jalvirio.Fdm.Common.SharedUserInterfaces;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic;
using Jalvirio.Fdm.Common.SharedUserInterfaces.ProgramSettings;
using Jalvirio.Fdm.Common.SharedUserInterfaces.UserManagement;
using Npgsql;
using Xunit;

namespace Fdm.Tests.SharedUserInterfaces
{
  public class SettingsAndLoginDialogTests
  {
    /// <summary>
    /// Depth-first search in child order: a child is checked before its own descendants, and null
    /// is returned when nothing matches.
    /// </summary>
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
        // The explorer items follow the order of AddPage; the second argument is passed as null
        // throughout.
        dialog.AddPage(general, null);
        dialog.AddPage(language, null);
        dialog.AddPage(export, null);
        dialog.AddPage(printer, null);
        dialog.Show();
        Application.DoEvents();

        var explorer = Find<UltraExplorerBar>(dialog);
        var items = explorer.Groups[0].Items.Cast<UltraExplorerBarItem>().ToList();
        Assert.Equal(new ISettingsPageInfo[] { general, language, export, printer }.Select(p => ((ISettingsPageInfo)p).PageName), items.Select(i => i.Text));
        // Only the active page is hosted: the first page sits in the dialog while the others have
        // no parent.
        Assert.Same(dialog, general.FindForm());
        Assert.Null(language.Parent);

        // Activating an item puts its page into the dialog and detaches the page shown before it.
        explorer.ActiveItem = items[1];
        Application.DoEvents();

        Assert.Same(dialog, language.FindForm());
        Assert.Null(general.Parent);

        // Jumping from item 1 to item 3 detaches the language page; the export page was never
        // attached.
        explorer.ActiveItem = items[3];
        Application.DoEvents();

        Assert.Same(dialog, printer.FindForm());
        Assert.Null(language.Parent);
        dialog.Close();
      }
    }

    [Fact]
    public void OkSavesTheChangeOfOnePageAndLeavesWhatTheOtherPagesOnlyShowed()
    {
      string settingsFile = Path.Combine(PathUtilities.GetSavePath(EH.Fdm.Common.Branding.Properties.Resources.SettingsPath),
        EH.Fdm.Common.Branding.Properties.Resources.SettingsFileName);
      // The existing file is backed up, then restored or deleted in finally, so the machine's
      // settings survive the test.
      byte[] backup = File.Exists(settingsFile) ? File.ReadAllBytes(settingsFile) : null;
      try
      {
        // Deleting first makes Save write a fresh default file, whose text becomes the baseline
        // for the final comparison.
        File.Delete(settingsFile);
        var optionService = new Jalvirio.Fdm.Common.OptionService.OptionService();
        optionService.Save();
        string saved = File.ReadAllText(settingsFile);
        // a database that is never created: the page reads and writes nothing of the shared one
        var databaseService = new Jalvirio.Fdm.Common.DatabaseService.DatabaseService((IDatabaseConnectionSetting)null);
        var setting = databaseService.GetConnectionSetting(DatabaseAdapterType.PostgreSql);
        // Only the database name is replaced; host and credentials stay as the service's default
        // setting has them.
        setting.ConnectionString = new NpgsqlConnectionStringBuilder(setting.ConnectionString) { Database = "fdm_test_" + Guid.NewGuid().ToString("N") }.ConnectionString;
        databaseService.ChangeConnectionSettings(setting);
        var accessControlService = new Jalvirio.Fdm.Common.AccessControlService.AccessControlService(databaseService);
        var services = new InterfaceFake<IServiceManager>()
          .Returns("get_DatabaseService", databaseService).Returns("get_AccessControlService", accessControlService);
        var general = new GeneralSettingsPage(optionService);

        using (var dialog = new ProgramSettingsDialog())
        {
          dialog.AddPage(general, null);
          dialog.AddPage(new DatabaseSettingsPage(services.Object, new InterfaceFake<IWindowManager>().Object), null);
          dialog.AddPage(new ExportSettingsPage(optionService, accessControlService), null);
          dialog.Show();
          Application.DoEvents();
          var items = Find<UltraExplorerBar>(dialog).Groups[0].Items.Cast<UltraExplorerBarItem>().ToList();

          // the database page, once shown, lets the user go on to the export page and back
          Find<UltraExplorerBar>(dialog).ActiveItem = items[1];
          Find<UltraExplorerBar>(dialog).ActiveItem = items[2];
          Find<UltraExplorerBar>(dialog).ActiveItem = items[0];
          Application.DoEvents();
          Assert.Same(dialog, general.FindForm());

          // Choosing the second option on the general page is the one change; the assertions below
          // expect StandardReadout to become false.
          Find<UltraOptionSet>(general).CheckedIndex = 1;
          var ok = dialog.Controls.Find("m_OKBtn", true).OfType<UltraButton>().Single();
          // The OK button must be visible and lie fully inside the dialog's client area after the
          // pages were shown.
          Assert.True(ok.Visible && dialog.ClientRectangle.Contains(dialog.RectangleToClient(ok.RectangleToScreen(ok.ClientRectangle))));
          ok.PerformClick();
        }

        // A new OptionService reads the file, so this checks what OK actually saved.
        Assert.False(new Jalvirio.Fdm.Common.OptionService.OptionService().StandardReadout);
        // Apart from that one element the file must equal the defaults, so the database and export
        // pages wrote nothing.
        Assert.Equal(saved.Replace("<StandardReadout>true</StandardReadout>", "<StandardReadout>false</StandardReadout>"), File.ReadAllText(settingsFile));
      }
      finally
      {
        // Puts the backup back, or deletes the file when there was none before.
        if (backup != null) File.WriteAllBytes(settingsFile, backup); else File.Delete(settingsFile);
      }
    }

    // The network password that a job's login dialog stores is shown by the automatic settings page, and what the page
    // saves is what the service decrypts for its network jobs; the alarm e-mail password is kept encrypted the same way.
    [Fact]
    public void AutomaticSettingsPageKeepsTheNetworkPasswordAsTheServiceReadsIt()
    {
      using (var database = new TestDatabase())
      {
        var settings = database.Service.StructuralDatabaseLayer;
        // The e-mail options are written with a password so the later assertions can check how it
        // is stored.
        new EmailOptions { IsEnabled = true, AuthenticationPassword = "Mail1" }.WriteToDatabase(settings);
        var automatic = database.Service.AutomaticDatabaseLayer;
        var stored = automatic.GetAutomaticSettings();
        stored.UserName = "svcuser";
        // The password is stored encrypted, as a job's login dialog would store it.
        stored.Password = AutomaticSecurityHelper.Encrypt("Secret1", true);
        automatic.UpdateAutomaticSettings(stored);
        var services = new InterfaceFake<IServiceManager>().Returns("get_DatabaseService", database.Service)
          .Returns("get_AccessControlService", new Jalvirio.Fdm.Common.AccessControlService.AccessControlService(database.Service))
          .Returns("get_OptionService", new InterfaceFake<IOptionService>().Object);
        var page = new AutomaticSettingsPage(services.Object);
        page.Initialize();
        // The page decrypts the stored password into its password box.
        Assert.Equal("Secret1", page.Controls.Find("m_password", true).Single().Text);

        // OnOK and then OnDialogClosed are called in the order the dialog calls them, so the page
        // saves.
        page.OnOK();
        page.OnDialogClosed();

        // Decrypting the saved value with the service's own helper must give the same password, so
        // both helpers agree.
        Assert.Equal("Secret1", FdmAutomaticSecurity.DecryptText(automatic.GetAutomaticSettings().Password, true));
        string mailPassword;
        // The stored mail password differs from the plain text, yet ReadFromDatabase returns it
        // decrypted.
        Assert.True(settings.TryGetSetting("SETTING_KEY_EMAIL_PASSWORD", out mailPassword));
        Assert.NotEqual("Mail1", mailPassword);
        Assert.Equal("Mail1", EmailOptions.ReadFromDatabase(settings).AuthenticationPassword);
      }
    }

    [Fact]
    public void LoginDialogOpensWithTheTitleOfItsLogic()
    {
      var accessControlService = new Jalvirio.Fdm.Common.AccessControlService.AccessControlService(new InterfaceFake<IDatabaseService>().Object);
      // The LDAP logic is built over an empty database fake; the test only reads its title.
      var logic = new LdapLoginValidationLogic(accessControlService);

      using (var dialog = new LoginDialog(logic, accessControlService))
      {
        dialog.Show();
        Application.DoEvents();

        Assert.True(dialog.Visible);
        // The window title is taken from the logic's Title.
        Assert.Equal(logic.Title, dialog.Text);
        // At least one text box must exist once the dialog is shown.
        Assert.NotNull(Find<TextBox>(dialog));
        dialog.Close();
      }
    }
  }
}
