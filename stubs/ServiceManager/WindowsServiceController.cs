// Stand-in for the Windows service control manager, as FDM reaches it through 043's WindowsServiceController.
// Off Windows, Mono's ServiceController, the services' registry keys and WMI don't run, so 043 compiles this file
// in place of src/Jalvirio.Shared/Service/WindowsServiceController.cs; on Windows that file is built as it is.
// Mono's own service host, mono-service, runs the FDM Automatic service: it counts as installed when its exe stands
// beside the program, and runs while the lock file of README's command (mono-service -l:/tmp/fdm-service.lock)
// holds the id of a live process. Start runs that command, Stop ends that process (as `kill $(cat <lock file>)`
// does), and the start-up mode is kept in Mono's registry under the service's key, where Windows keeps it.
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;

namespace Jalvirio.Shared.Service
{
    public class WindowsServiceController
    {
        private const string ServicesKey = @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Services\";
        private const string AutomaticServiceName = "FDM Service";
        private const string AutomaticServiceExe = "Jalvirio.Fdm.Automatic.WindowsService.exe";
        private const string LockFile = "/tmp/fdm-service.lock";

        private static readonly WindowsServiceController instance = new WindowsServiceController();

        private WindowsServiceController()
        {
        }

        public static WindowsServiceController Instance
        {
            get { return instance; }
        }

        private static string ProgramFolder
        {
            get { return System.AppDomain.CurrentDomain.BaseDirectory; }
        }

        public bool Exists(string serviceName)
        {
            return serviceName == AutomaticServiceName && System.IO.File.Exists(Path.Combine(ProgramFolder, AutomaticServiceExe));
        }

        public ServiceStatus GetStatus(string serviceName)
        {
            if (!Exists(serviceName))
            {
                return ServiceStatus.NotInstalled;
            }
            return RunningProcessId() != null ? ServiceStatus.Running : ServiceStatus.Stopped;
        }

        public void Start(string serviceName)
        {
            if (!Exists(serviceName) || RunningProcessId() != null)
            {
                return;
            }
            // mono-service refuses to start while the lock file of a process that has ended is left.
            System.IO.File.Delete(LockFile);
            var startInfo = new ProcessStartInfo("mono-service", "-d:. -l:" + LockFile + " " + AutomaticServiceExe)
            {
                UseShellExecute = false,
                WorkingDirectory = ProgramFolder
            };
            using (Process.Start(startInfo))
            {
            }
        }

        public void Stop(string serviceName)
        {
            string processId = RunningProcessId();
            if (!Exists(serviceName) || processId == null)
            {
                return;
            }
            using (Process kill = Process.Start(new ProcessStartInfo("kill", processId) { UseShellExecute = false }))
            {
                kill.WaitForExit();
            }
        }

        public ServiceStarTypes GetStartModeUpdate(string serviceName)
        {
            object startType = Registry.GetValue(ServicesKey + serviceName, "Start", null);
            return startType is int ? (ServiceStarTypes)(int)startType : ServiceStarTypes.Manual_Start;
        }

        public void SetStartModeUpdate(string serviceName, ServiceStarTypes startType)
        {
            Registry.SetValue(ServicesKey + serviceName, "Start", (int)startType, RegistryValueKind.DWord);
        }

        /// <summary>The process id that the lock file holds, while that process lives; else null.</summary>
        private static string RunningProcessId()
        {
            string processId = System.IO.File.Exists(LockFile) ? System.IO.File.ReadAllText(LockFile).Trim() : string.Empty;
            int id;
            return int.TryParse(processId, out id) && Directory.Exists("/proc/" + id) ? processId : null;
        }
    }
}
