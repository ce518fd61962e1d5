using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using Jalvirio.Fdm.Automatic.AuditTrail;
using Jalvirio.Fdm.Automatic.TrayIconApplication.Database;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Automatic.TrayIconApplication
{
    /// <summary>
    /// This show the application icon within tray area. It provides 
    /// a context menu that allow users control of the FDM automatic tasks.
    /// </summary>
    public class FdmTrayIconContext : ApplicationContext
    {
        private FdmTrayIconController controller;
        private FdmTrayIconComponent component;
        private readonly EventLogger logger = EventLogger.Instance;

        /// <summary>
        /// Initializes a new instance of the <see cref="FdmTrayIconContext"/> class.
        /// </summary>
        public FdmTrayIconContext()
        {
            Init();
        }

        /// <overloads>Init</overloads>
        /// <summary>
        /// Initialize the application logic.
        /// </summary>
        private void Init()
        {
            logger.Info("Start FDM Tray Icon Application.");

            controller = FdmTrayIconController.Instance;
            controller.WriteAuditTrail(AuditTrailEvents.AutomaticTrayIconStarted, string.Empty);
            Thread.CurrentThread.CurrentUICulture = controller.Culture;

            Application.ApplicationExit += Application_ApplicationExit;
            Application.ThreadException += Application_ThreadException;
            Application.ThreadExit += Application_ThreadExit;

            component = new FdmTrayIconComponent();
            component.AddMenuItemActionListener(controller);
            controller.Initialize();

            LoadAllAssemblies();
        }

        //// hack to load all known assemblies (Remoting load error in FDM box untouchable version without this)
        private void LoadAllAssemblies()
        {
            Assembly executingAssembly = Assembly.GetExecutingAssembly();
            foreach (AssemblyName name in executingAssembly.GetReferencedAssemblies())
            {
                try
                {
                    Assembly.Load(name.FullName);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Handles the ThreadExit event of the Application control.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void Application_ThreadExit(object sender, EventArgs e)
        {
            if (controller != null)
            {
                controller.WriteAuditTrail(AuditTrailEvents.AutomaticTrayIconStopped, string.Empty);
                controller.Dispose();
            }
            controller = null;
        }

        /// <summary>
        /// Handles the ThreadException event of the Application control.
        /// </summary>
        private void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
        }

        /// <summary>
        /// Handles the ApplicationExit event of the Application control.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void Application_ApplicationExit(object sender, EventArgs e)
        {
            if (component != null)
            {
                if (controller != null)
                {
                    controller.WriteAuditTrail(AuditTrailEvents.AutomaticTrayIconStopped, string.Empty);
                }
                component.Dispose();
                component = null;
            }

            if (controller != null)
            {
                controller.Dispose();
                controller = null;
            }
            
            ExitThread();
        }
    }
}
