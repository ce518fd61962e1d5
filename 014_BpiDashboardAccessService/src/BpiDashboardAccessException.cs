namespace Jalvirio.Fdm.Common.BpiDashboardAccessService
{
    using System;
    using System.Net;

    /// <summary>
    /// An error of the access to the BPI dashboard server.
    /// </summary>
    public class BpiDashboardAccessException : Exception
    {
        /// <param name="key">what went wrong</param>
        /// <param name="server">the server domain</param>
        /// <param name="info">the url, name or message that belongs to the error</param>
        public BpiDashboardAccessException(BpiDashboardInfoKeys key, string server, string info)
            : base(String.IsNullOrEmpty(info) ? key.ToString() : String.Format("{0}: {1}", key, info))
        {
            Key = key;
            Server = server;
            ExceptionText = info;
        }

        public BpiDashboardAccessException(Exception ex, string server)
            : base(ex.Message, ex)
        {
            Key = ex is WebException ? BpiDashboardInfoKeys.HttpRequestError : BpiDashboardInfoKeys.Exception;
            Server = server;
            ExceptionText = ex.Message;
        }

        public BpiDashboardInfoKeys Key { get; private set; }

        public string Server { get; private set; }

        public string ExceptionText { get; private set; }

        /// <summary>
        /// the text the user sees in place of the message
        /// </summary>
        public string UserText { get; set; }

        public string Text
        {
            get { return String.IsNullOrEmpty(UserText) ? Message : UserText; }
        }
    }
}
