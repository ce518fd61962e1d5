using System;
using System.Globalization;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Resources.DataManagement;

namespace InitPostgreSql
{
    /// <summary>
    /// This program is used to initialize the PostgreSql BPI database.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Entry point of the application.
        /// </summary>
        /// <param name="args">May contain /silent to run in silent mode</param>
        [STAThread()]
        public static void Main(string[] args)
        {
            if (IsSilentUpdate(args))
            {
                PerformSilentUpdate();
                return;
            }

            var optionService = new Jalvirio.Fdm.Common.OptionService.OptionService();
            CultureInfo culture = optionService.Culture;

            System.Threading.Thread.CurrentThread.CurrentUICulture = culture;

            if (!UserAccessHelper.IsCurrentUserAdministrator())
            {
                MessageBox.Show(Resources.UserIsNoAdministratorMessageBox, Resources.UserIsNoAdministratorMessageBoxTitle,
                                MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0);
                return;
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new InitPostgreDialog());
        }

        /// <summary>
        /// Indicates, whether this application shall run in silent update mode.
        /// </summary>
        /// <param name="args">Command line arguments as passed to Main method.</param>
        /// <returns>True, if /silent has been passed as command line argument.</returns>
        private static bool IsSilentUpdate(string[] args)
        {
            if (args == null)
            {
                return false;
            }

            foreach (string s in args)
            {
                if (String.Equals("/silent", s.Trim(), StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Performs a silent update.
        /// </summary>
        private static void PerformSilentUpdate()
        {
            var initializer = new Lanlavan.Fdm.Database.InitPostgreSql.PostgreSqlInitializer();

            IDatabaseConnectionSetting originalConnectionSettings = initializer.CurrentConnectionSetting;

            initializer.InitDatabase();

            if (originalConnectionSettings != null)
            {
                initializer.SaveConnectionSetting(originalConnectionSettings);
            }
        }
    }
}
