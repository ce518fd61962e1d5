/*
 * Checks whether a remote host answers an ICMP ping, using one shared instance reached through
 * Instance.
 */
using System;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Text;

namespace Jalvirio.Fdm.Automatic.WindowsService.Shared
{
    public class FdmAutomaticPingServer
    {
        private static FdmAutomaticPingServer instance;

        private FdmAutomaticPingServer()
        {
        }

        /// <summary>
        /// Synchronized locks on the instance, so pings run one at a time and a slow host delays
        /// other callers by up to the timeout.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public bool IsRemoteAccessible(string ip)
        {
            try
            {
                using (var ping = new Ping())
                {
                    var options = new PingOptions { DontFragment = true };
                    var buffer = Encoding.ASCII.GetBytes("ehping");
                    // Waits at most 120 milliseconds; a timeout yields a non-Success status and
                    // therefore false.
                    var reply = ping.Send(ip, 120, buffer, options);
                    return ((reply != null) && (reply.Status == IPStatus.Success));
                }
            }
            catch (Exception)
            {
                // Any exception, such as an unresolvable name or a null ip, counts as unreachable.
                return false;
            }
        }


        // Singleton
        public static FdmAutomaticPingServer Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new FdmAutomaticPingServer();
                }
                return instance;
            }
        }
    }
}
