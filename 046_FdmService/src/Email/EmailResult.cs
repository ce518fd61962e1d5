/*
 * Outcome of sending an email: success, or which kind of failure occurred.
 */
using System.Net.Mail;

namespace Jalvirio.Fdm.Automatic.WindowsService.Email
{
    public enum EmailResultErrorState
    {
        Successful,
        CannotConnectToServer,
        SmtpError,
        SmtpFailedRecipientsError,
        Error
    }
}
