/*
 * Event data for a failed authentication, holding a login state type and an error text that only
 * the constructor sets.
 */
using System;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.Interfaces.AccessControlService
{
    public class FdaAuthenticationFailedEventArgs : EventArgs
    {
        public FdaAuthenticationFailedEventArgs(LoginStateType errorType, string errorText)
        {
            ErrorType = errorType;
            ErrorText = errorText;
        }

        public LoginStateType ErrorType { get; private set; }

        public string ErrorText { get; private set; }
    }
}
