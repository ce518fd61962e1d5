/*
 * Looks up, starts, stops and reconfigures Windows services of the local machine by service name,
 * through one shared instance. A service counts as installed when its key under the services path
 * of HKEY_LOCAL_MACHINE opens. GetStatus checks that first, so an unknown name yields NotInstalled
 * instead of an exception from ServiceController. The start type is read straight from the
 * registry value "Start" but written through WMI's Win32_Service ChangeStartMode method.
 */
using System.Management;
using System.ServiceProcess;
using Microsoft.Win32;

namespace Jalvirio.Shared.Service
{
    /// <summary>
    /// Queries and controls the Windows services of this machine by their service name. Each
    /// installed service has its key under <see cref="ServicesKey"/>, which holds its start type.
    /// </summary>
    public class WindowsServiceController
    {
        /// <summary>
        /// The trailing backslash lets a service name be appended directly to form the service's
        /// key path.
        /// </summary>
        private const string ServicesKey = @"SYSTEM\CurrentControlSet\Services\";

        /// <summary>
        /// Built by the static initializer; the private constructor keeps this the only instance.
        /// </summary>
        private static readonly WindowsServiceController instance = new WindowsServiceController();

        private WindowsServiceController()
        {
        }

        public static WindowsServiceController Instance
        {
            get { return instance; }
        }

        public bool Exists(string serviceName)
        {
            // OpenSubKey returns null for a missing key, and the using block disposes a key that
            // did open.
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(ServicesKey + serviceName))
            {
                return key != null;
            }
        }

        public ServiceStatus GetStatus(string serviceName)
        {
            if (!Exists(serviceName))
            {
                return ServiceStatus.NotInstalled;
            }

            using (ServiceController controller = new ServiceController(serviceName))
            {
                switch (controller.Status)
                {
                    case ServiceControllerStatus.Stopped: return ServiceStatus.Stopped;
                    case ServiceControllerStatus.StartPending: return ServiceStatus.Starting;
                    case ServiceControllerStatus.StopPending: return ServiceStatus.Stopping;
                    case ServiceControllerStatus.Running: return ServiceStatus.Running;
                    case ServiceControllerStatus.ContinuePending: return ServiceStatus.Continuing;
                    case ServiceControllerStatus.PausePending: return ServiceStatus.Pausing;
                    case ServiceControllerStatus.Paused: return ServiceStatus.Paused;
                    // Any controller status outside the seven mapped ones is reported as Unknown.
                    default: return ServiceStatus.Unknown;
                }
            }
        }

        public void Start(string serviceName)
        {
            using (ServiceController controller = new ServiceController(serviceName))
            {
                controller.Start();
            }
        }

        public void Stop(string serviceName)
        {
            using (ServiceController controller = new ServiceController(serviceName))
            {
                controller.Stop();
            }
        }

        public ServiceStarTypes GetStartModeUpdate(string serviceName)
        {
            // With a null default, a missing key or a missing value both come back as null.
            object startType = Registry.GetValue(@"HKEY_LOCAL_MACHINE\" + ServicesKey + serviceName, "Start", null);
            // A missing or non-integer value is reported as Manual_Start; any integer is cast
            // without a range check, so only 2 and 3 match named values.
            return startType is int ? (ServiceStarTypes)(int)startType : ServiceStarTypes.Manual_Start;
        }

        public void SetStartModeUpdate(string serviceName, ServiceStarTypes startType)
        {
            using (ManagementObject service = new ManagementObject("Win32_Service.Name='" + serviceName + "'"))
            {
                // Only Auto_Start is sent as "Automatic"; every other value is sent as "Manual".
                service.InvokeMethod("ChangeStartMode", new object[] { startType == ServiceStarTypes.Auto_Start ? "Automatic" : "Manual" });
            }
        }
    }
}
