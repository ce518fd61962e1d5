/*
 * Checks the tray application's menu and event log window against real resources. The menu test
 * creates a PostgreSQL database with a unique name and prepares its schema. It saves that
 * connection as the program's settings, clicks the Excel export item through the tray controller,
 * and reads the host's state from the database after each click. The log test writes two lines to
 * the controller's log file and reads what the window shows. Both tests keep the bytes of any
 * existing settings or log file, then in finally write them back, or delete the file when there
 * was none.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Jalvirio.Fdm.Automatic.TrayIconApplication;
using Jalvirio.Fdm.Automatic.TrayIconApplication.Forms;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.DatabaseService;
using Jalvirio.Fdm.Database.PostgreSqlAdapter;
using Npgsql;
using Xunit;

namespace Fdm.Tests.TrayIconApplication
{
    public class TrayIconMenuTests
    {
        /// <summary>
        /// Searches depth-first: each item's Tag is checked before its submenu, and the first match
        /// wins. Returns null when no item carries the key. The static Equals compares the boxed
        /// enum values, where == on object would compare references.
        /// </summary>
        private static MenuItem Find(Menu.MenuItemCollection items, NotifyIconMenu.NotifyMenuItemKeys key)
        {
            foreach (MenuItem item in items)
            {
                if (Equals(item.Tag, key)) return item;
                var inner = Find(item.MenuItems, key);
                if (inner != null) return inner;
            }
            return null;
        }

        // The tray's menu against a database of its own, saved as the program's settings (put back afterwards).
        [Fact]
        public void ExcelExportMenuItem_SwitchesTheJobTypeOffAndOnForThisHost()
        {
            var setting = new PostgreConnectionSetting(null);
            string name = "fdm_tray_" + Guid.NewGuid().ToString("N");
            // Pooling is off so that no idle pooled connection keeps the test database open when
            // it is dropped at the end.
            setting.ConnectionString = new NpgsqlConnectionStringBuilder(setting.ConnectionString) { Database = name, Pooling = false }.ConnectionString;
            var adapter = new PostgreDatabaseAdapter(setting);
            adapter.UpdateDatabaseSchema(false);
            string configFile = Path.Combine(PathUtilities.GetSavePath(EH.Fdm.Common.Branding.Properties.Resources.DbConfigPath), EH.Fdm.Common.Branding.Properties.Resources.DbConfigName);
            // Null here means no settings file existed, and the finally block then deletes the
            // file that SaveCurrentConnectionSettings wrote.
            byte[] savedConfig = File.Exists(configFile) ? File.ReadAllBytes(configFile) : null;
            try
            {
                Assert.True(new DatabaseService(setting).SaveCurrentConnectionSettings());
                var controller = FdmTrayIconController.Instance;
                using (var menu = new NotifyIconMenu())
                {
                    menu.AddItemActionListener(controller);
                    var excel = Find(menu.MenuItems, NotifyIconMenu.NotifyMenuItemKeys.StartAutoExcelExport);
                    // Reads the flag from the database on every call, so each check sees the state
                    // after the latest click; null when the host has no state yet.
                    System.Func<bool?> excelActiv = () => adapter.AutomaticDatabaseLayer.GetAutomaticHostState(Environment.MachineName)?.ExcelExportJobActiv;

                    excel.PerformClick(); // a new host's job types are on
                    // So the first click switches the job type off and the second switches it back
                    // on.
                    Assert.False(excelActiv());
                    excel.PerformClick();
                    Assert.True(excelActiv());
                }
            }
            finally
            {
                if (savedConfig != null) File.WriteAllBytes(configFile, savedConfig);
                else File.Delete(configFile);
                NpgsqlConnection.ClearAllPools();
                // The drop runs from the "postgres" database because PostgreSQL refuses to drop a
                // database that the current session is connected to. ClearAllPools and WITH
                // (FORCE) end any connections still open on it.
                using (var connection = new NpgsqlConnection(new NpgsqlConnectionStringBuilder(setting.ConnectionString) { Database = "postgres" }.ConnectionString))
                {
                    connection.Open();
                    new NpgsqlCommand("DROP DATABASE IF EXISTS \"" + name + "\" WITH (FORCE);", connection).ExecuteNonQuery();
                }
            }
        }

        // The event log window shows the log the service writes (its controller's LogFilePath), numbered by line.
        [Fact]
        public void EventLogWindow_ShowsTheServiceLogLineByLine()
        {
            string logFile = FdmTrayIconController.Instance.LogFilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(logFile));
            byte[] savedLog = File.Exists(logFile) ? File.ReadAllBytes(logFile) : null;
            try
            {
                File.WriteAllLines(logFile, new[] { "job 1 done", "job 2 failed" });
                using (var window = new FdmTrayIconEventLog())
                {
                    window.Show();
                    // DoEvents lets the window's pending messages run before its text is read.
                    Application.DoEvents();
                    var text = window.Controls.OfType<RichTextBox>().Single().Text;
                    // Lines are numbered from 0 as "number - text", each ending in \n.
                    Assert.Equal("0 - job 1 done\n1 - job 2 failed\n", text);
                }
            }
            finally
            {
                if (savedLog != null) File.WriteAllBytes(logFile, savedLog);
                else File.Delete(logFile);
            }
        }
    }
}
