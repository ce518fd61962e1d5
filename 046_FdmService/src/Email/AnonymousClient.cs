/*
 * Builds one SmtpClient from the configured server and port, then reuses it to send each message
 * synchronously.
 */
using System.Net.Mail;
using Jalvirio.Fdm.Common.Interfaces.OptionService;

namespace Jalvirio.Fdm.Automatic.WindowsService.Email
{
  // Send all e-mails via SMTP server without authentication
  internal class AnonymousClient : IEmailClient
  {
    private readonly SmtpClient _smtpClient;

    public AnonymousClient(IEmailOptions emailOptions)
    {
      // UseDefaultCredentials sends the process's default network credentials if the server asks.
      _smtpClient = new SmtpClient(emailOptions.SmtpServer, (int)emailOptions.Port)
                      {
                        UseDefaultCredentials = true
                      };
    }

    #region IEmailClient Members

    public void Send(MailMessage mailMessage)
    {
      // Blocks until the server accepts the message; failures propagate as exceptions.
      _smtpClient.Send(mailMessage);
    }

    #endregion
  }
}
