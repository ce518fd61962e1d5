/*
 * Turns a subject and a plain-text body into a MailMessage for the configured receivers and sends
 * it through an IEmailClient chosen by the authentication mode. The outcome is reported as an
 * EmailSendResult instead of an exception: each exception type is mapped to an error state, the
 * most specific SMTP types are caught first, and the message is disposed in every case.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Net.Mail;
using System.Net.Sockets;
using Jalvirio.Fdm.Automatic.Resources;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Automatic.WindowsService.Email
{
  public class EmailSender
  {
    private readonly IEmailOptions _emailOptions;
    private readonly EventLogger _logger = EventLogger.GetLogger(Settings.Default.Logger);

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="EmailSender"/> class.
    /// </summary>
    /// <param name="emailOptions">The email options.</param>
    public EmailSender(IEmailOptions emailOptions)
    {
      _emailOptions = emailOptions;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Sends the email.
    /// </summary>
    /// <param name="subject">The subject of email.</param>
    /// <param name="message">The email body.</param>
    /// <returns></returns>
    public EmailSendResult SendEmail(string subject, string message)
    {
      MailMessage mailMessage = null;
      try
      {
        IEmailClient mailClient;
        // Automatic, Plain and Login go through the SMTP exchange in AuthenticationClient; every
        // other mode uses AnonymousClient.
        switch (_emailOptions.Authentication)
        {
          case EmailAuthentication.Automatic:
          case EmailAuthentication.Plain:
          case EmailAuthentication.Login:
            mailClient = new AuthenticationClient(_emailOptions);
            break;
          default:
            mailClient = new AnonymousClient(_emailOptions);
            break;
        }

        mailMessage = new MailMessage
          {
            From = new MailAddress(_emailOptions.Sender, Text.TxtKeyAutomaticService),
            Subject = subject,
            Body = message,
            IsBodyHtml = false
          };
        // All receivers go into To; a malformed address makes MailAddress throw FormatException,
        // which ends in the generic Error state.
        foreach (string eMailReceiver in _emailOptions.Receivers)
        {
          mailMessage.To.Add(new MailAddress(eMailReceiver));
        }

        mailClient.Send(mailMessage);

        return new EmailSendResult(EmailResultErrorState.Successful, null);
      }
      catch (SmtpFailedRecipientsException sfr)
      {
        // SmtpFailedRecipientsException derives from SmtpFailedRecipientException, which derives
        // from SmtpException, so this order of catches is what lets each type reach its own
        // handler.
        _logger.Error(sfr);

        var recipients = new List<string>();
        foreach (SmtpFailedRecipientException sfre in sfr.InnerExceptions)
        {
          // Collects each refused address, e.g. two refusals give the text Failed to send e-mails
          // to A, B.
          recipients.Add(sfre.FailedRecipient);
        }
        string errorMessage = string.Format(CultureInfo.InvariantCulture, "Failed to send e-mails to {0}", string.Join(", ", recipients.ToArray()));
        return new EmailSendResult(EmailResultErrorState.SmtpFailedRecipientsError, errorMessage);
      }
      catch (SmtpFailedRecipientException sfr)
      {
        _logger.Error(sfr);

        string errorMessage = string.Format(CultureInfo.InvariantCulture, "Failed to send an e-mail to {0}.", sfr.FailedRecipient);
        return new EmailSendResult(EmailResultErrorState.SmtpFailedRecipientsError, errorMessage);
      }
      catch (SmtpException se)
      {
        _logger.Error(se);

        // GeneralFailure is the status of message-only SmtpExceptions, such as the
        // protocol-violation or unsupported-authentication errors, and it is reported as
        // CannotConnectToServer; any other code is put before the message, e.g. 554 followed by
        // the server's text.
        var state = se.StatusCode == SmtpStatusCode.GeneralFailure ? EmailResultErrorState.CannotConnectToServer : EmailResultErrorState.SmtpError;
        string errorMessage;
        if (se.StatusCode != SmtpStatusCode.GeneralFailure)
        {
          errorMessage = string.Format(CultureInfo.InvariantCulture, "{0} {1}", (int)se.StatusCode, se.Message);
        }
        else
        {
          errorMessage = se.Message;
        }
        return new EmailSendResult(state, errorMessage);
      }
      catch (SocketException se)
      {
        _logger.Error(se);

        // The TcpClient connection in AuthenticationClient throws this when the server cannot be
        // reached.
        return new EmailSendResult(EmailResultErrorState.CannotConnectToServer, se.Message);
      }
      catch (System.Exception ex)
      {
        _logger.Error(ex);

        return new EmailSendResult(EmailResultErrorState.Error, ex.Message);
      }
      finally
      {
        // Still null when the exception came before the message was built, e.g. from choosing the
        // client.
        if (mailMessage != null)
        {
          mailMessage.Dispose();
        }
      }
    }

    #endregion
  }
}
