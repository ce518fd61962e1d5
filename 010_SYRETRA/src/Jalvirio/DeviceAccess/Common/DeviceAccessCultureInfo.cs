using System.Threading;
using Jalvirio.DeviceAccess.Resources;

namespace Jalvirio.DeviceAccess.Common
{
    /// <summary>
    /// Sets the culture of the device access texts.
    /// </summary>
    public static class DeviceAccessCultureInfo
    {
        /// <summary>
        /// Makes the device access texts follow the UI culture of the calling thread.
        /// </summary>
        public static void Initialize()
        {
            Strings.Culture = Thread.CurrentThread.CurrentUICulture;
        }
    }
}
