/*
 * Abstracts sending a prepared MailMessage behind one method, so callers do not depend on a
 * concrete sender.
 */
using System.Net.Mail;

namespace Jalvirio.Fdm.Automatic.WindowsService.Email
{
    interface IEmailClient
    {
        void Send(MailMessage mailMessage);
    }
}
