using System;
using Infragistics.Win;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Conditions
{
    /// <summary>
    /// Matches a host name or an IP address (a server to connect to).
    /// </summary>
    public class NetworkAddressCondition : ICondition
    {
        public object Clone()
        {
            return new NetworkAddressCondition();
        }

        public bool Matches(object value, IConditionContextProvider contextProvider)
        {
            var text = value as string;
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }

            return Uri.CheckHostName(text.Trim()) != UriHostNameType.Unknown;
        }

        #pragma warning disable 67
        public event EventHandler PropertyChanged;
        #pragma warning restore 67
    }
}
