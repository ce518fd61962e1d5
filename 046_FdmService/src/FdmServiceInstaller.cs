/*
 * Installs the program as a Windows service that starts automatically and runs as LocalSystem, and
 * removes the files it leaves behind on uninstall. The RunInstaller attribute lets installer
 * tooling create this class. The constructor builds a process installer and a service installer,
 * then replaces their service names with branding resources. When the install commits, the service
 * is started after a short wait. Uninstall deletes the service log file and the .InstallLog and
 * .InstallState files next to the assembly before the base uninstall runs. Every error is logged
 * rather than rethrown.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;
using System.Reflection;
using System.ServiceProcess;
using LANLAVAN.Fdm.Common.Branding.Properties;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Automatic.WindowsService
{
    using Resources = EH.Fdm.Common.Branding.Properties.Resources;
    [RunInstaller(true)]
    public class FdmServiceInstaller : Installer
    {
        #region Fields
        private System.ComponentModel.IContainer components = null;
        private System.ServiceProcess.ServiceProcessInstaller fdmServiceProcessInstaller;
        private System.ServiceProcess.ServiceInstaller fmdServiceInstaller;
        private EventLogger logger = EventLogger.GetLogger(Settings.Default.Logger);
        #endregion Fields

        #region Constructors

        /// <summary>
        /// The order matters: InitializeComponent creates fmdServiceInstaller, and Initialize then
        /// overwrites the literal names set there.
        /// </summary>
        public FdmServiceInstaller()
        {
            InitializeComponent();
            Initialize();
        }

        #endregion Constructors

        #region Methods

        private void Initialize()
        {
            fmdServiceInstaller.DisplayName = Resources.AutomaticServiceName;
            fmdServiceInstaller.ServiceName = Resources.AutomaticServiceName;
        }

        /// <summary>
        /// Returns true when File.Delete succeeds and false after logging any exception; the
        /// callers here ignore the result.
        /// </summary>
        private bool TryToDelete(string filePath)
        {
            try {
                File.Delete(filePath);

                return true;
            } catch (Exception) {
                logger.Error("FdmServiceInstaller.TryToDelete. Can't delete file {0}", filePath);
            }

            return false;
        }

        public override void Uninstall(IDictionary savedState)
        {
            try {
                // The log file path comes from the service controller singleton, so uninstall
                // depends on that instance being obtainable.
                if (File.Exists(FdmAutomaticServiceController.Instance.LogFilePath)) {
                    TryToDelete(FdmAutomaticServiceController.Instance.LogFilePath);
                }

                // Path.GetDirectoryName can return null or empty, which is why the install files
                // are only looked for when a directory was found.
                string curDir = Path.GetDirectoryName(Assembly.GetAssembly(GetType()).Location);
                if (!string.IsNullOrEmpty(curDir)) {
                    // The name is the branding exe name with ".InstallLog" appended, in this
                    // assembly's directory.
                    string installLogFile = Path.Combine(curDir, string.Format("{0}.InstallLog", Resources.AutomaticServiceExeName));
                    if (File.Exists(installLogFile)) {
                        TryToDelete(installLogFile);
                    }
                    installLogFile = Path.Combine(curDir, string.Format("{0}.InstallState", Resources.AutomaticServiceExeName));
                    if (File.Exists(installLogFile)) {
                        TryToDelete(installLogFile);
                    }
                }
                // The base uninstall runs after the cleanup and inside the same try, so its
                // exceptions are logged and never reach the installer.
                base.Uninstall(savedState);
            } catch (Exception ex) {
                EventLogger.Instance.Error(ex, "Error during FdmServiceInstaller.Uninstall");
            }
        }

        private void fmdServiceInstaller_Committed(object sender, InstallEventArgs e)
        {
            // Start the service.
            try {
                // Waits 2000 ms after commit before trying to start the service.
                System.Threading.Thread.Sleep(2000);
                // Uses the ServiceName assigned in Initialize, that is, the resource name rather
                // than the literal from InitializeComponent.
                ServiceController sc = new ServiceController(fmdServiceInstaller.ServiceName);
                sc.Start();
            } catch (Exception ex) {
                EventLogger.Instance.Error("FdmServiceInstaller.FdmTrayIconInstaller_Committed Error: " + ex.Message);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Methods

        #region Component Designer generated code

        /// <summary>
        /// Wires the Committed handler and adds both installers to Installers; the DisplayName and
        /// ServiceName literals are replaced by the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.fdmServiceProcessInstaller = new System.ServiceProcess.ServiceProcessInstaller();
            this.fmdServiceInstaller = new System.ServiceProcess.ServiceInstaller();
            // 
            // fdmServiceProcessInstaller
            // 
            this.fdmServiceProcessInstaller.Account = System.ServiceProcess.ServiceAccount.LocalSystem;
            this.fdmServiceProcessInstaller.Password = null;
            this.fdmServiceProcessInstaller.Username = null;
            // 
            // fmdServiceInstaller
            // 
            this.fmdServiceInstaller.DisplayName = "Field Data Manager Service";
            this.fmdServiceInstaller.ServiceName = "Field Data Manager Service";
            this.fmdServiceInstaller.StartType = System.ServiceProcess.ServiceStartMode.Automatic;
            this.fmdServiceInstaller.Committed += new System.Configuration.Install.InstallEventHandler(this.fmdServiceInstaller_Committed);
            // 
            // FdmServiceInstaller
            // 
            this.Installers.AddRange(new System.Configuration.Install.Installer[] {
            this.fdmServiceProcessInstaller,
            this.fmdServiceInstaller});
        }

        #endregion
    }
}
