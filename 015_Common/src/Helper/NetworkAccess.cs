namespace Jalvirio.Fdm.Common.BusinessEntities.Helper
{
    using System;
    using System.Net;
    using System.Net.Sockets;

    /// <summary>
    /// Network questions about server names in the settings.
    /// </summary>
    public static class NetworkAccess
    {
        /// <summary>
        /// Determines whether the host name or address stands for this computer.
        /// </summary>
        /// <param name="host">Host name or IP address, optionally with an instance ("host\instance") or port ("host:port").</param>
        public static bool IsLocalIpAddress(string host)
        {
            if (string.IsNullOrEmpty(host))
            {
                return false;
            }

            string hostName = host.Split('\\', ',')[0];
            if (hostName.IndexOf(':') > 0 && hostName.IndexOf(':') == hostName.LastIndexOf(':'))
            {
                hostName = hostName.Substring(0, hostName.IndexOf(':'));
            }
            if (hostName == "." || string.Equals(hostName, "(local)", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            try
            {
                IPAddress[] hostAddresses = Dns.GetHostAddresses(hostName);
                IPAddress[] localAddresses = Dns.GetHostAddresses(Dns.GetHostName());
                foreach (IPAddress hostAddress in hostAddresses)
                {
                    if (IPAddress.IsLoopback(hostAddress) || Array.IndexOf(localAddresses, hostAddress) >= 0)
                    {
                        return true;
                    }
                }
            }
            catch (SocketException)
            {
            }
            catch (ArgumentException)
            {
            }
            return false;
        }
    }
}
