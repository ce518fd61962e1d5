/*
 * Event data for asking a user to authenticate: it carries the user identifier and whether a
 * reason is required, and a handler fills in the entered password and reason.
 */
using System;

namespace Jalvirio.Fdm.Common.Interfaces.AccessControlService
{
    public class UserAuthenticationEventArgs : EventArgs
    {
        private string _enteredPassword;

        public UserAuthenticationEventArgs(string userIdentifier, bool reasonRequired)
        {
            UserIdentifier = userIdentifier;
            _enteredPassword = string.Empty;
            IsReasonRequired = reasonRequired;
        }

        public string UserIdentifier { get; private set; }

        public bool IsReasonRequired { get; private set; }

        public string EnteredPassword
        {
            get { return _enteredPassword; }
            set
            {
                _enteredPassword = value;
                // Any assignment, even null or empty, marks the password valid without checking
                // it; IsValidPassword starts false and nothing sets it back to false.
                IsValidPassword = true;
            }
        }

        public string Reason { get; set; }

        public bool IsValidPassword { get; private set; }
    }
}
