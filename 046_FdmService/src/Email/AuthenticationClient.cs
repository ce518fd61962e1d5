/*
 * Delivers one MailMessage by speaking SMTP directly over a TcpClient, with optional PLAIN or
 * LOGIN authentication chosen from the email options. Send drives a fixed order: read the server
 * greeting, send EHLO and keep the extension lines, authenticate, then MAIL FROM, RCPT TO for
 * every recipient, DATA and the message content. Each step writes one command through SmtpAccess
 * and checks the reply code, throwing SmtpException on an unexpected one. Refused recipients are
 * collected rather than thrown, so the message still goes to the accepted ones, and they are
 * reported only after the content has been sent.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using Jalvirio.Fdm.Automatic.Resources;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Automatic.WindowsService.Email
{
  // Sendet die E-Mails mit Authentifizierung gegenüber dem SMTP-Server.
  internal class AuthenticationClient : IEmailClient
  {
    /// <summary>
    /// Applied to the socket in Send, so a silent server makes a read or write fail after 30 s
    /// instead of blocking the service.
    /// </summary>
    private const int RECEIVE_TIMEOUT_IN_MS = 30 * 1000; // 30s
    private const int SEND_TIMEOUT_IN_MS = 30 * 1000; // 30s

    /// <summary>
    /// Supplies server, port, authentication mode and credentials for each Send.
    /// </summary>
    private readonly IEmailOptions _emailOptions;
    private readonly EventLogger _logger = EventLogger.GetLogger(Settings.Default.Logger);

    #region Constructor

    /// <summary>
    /// Initialisiert eine neue Instanz der <see cref="AuthenticationClient"/>.
    /// </summary>
    /// <param name="emailOptions">Die Mailoptionen</param>
    public AuthenticationClient(IEmailOptions emailOptions)
    {
      _emailOptions = emailOptions;
    }

    #endregion

    #region IEmailClient Members
    /// <see cref="IEmailClient.Send(MailMessage)"/>
    public void Send(MailMessage mailMessage)
    {
      // Constructing the TcpClient connects at once, so an unreachable host surfaces as a
      // SocketException; this happens outside the try below, so no SMTP log is written for it.
      using (var tcpClient = new TcpClient(_emailOptions.SmtpServer, (int) _emailOptions.Port))
      {
        tcpClient.ReceiveTimeout = RECEIVE_TIMEOUT_IN_MS;
        tcpClient.SendTimeout = SEND_TIMEOUT_IN_MS;
        // Because of the nesting, this is disposed before the TcpClient, and it is still alive in
        // the catch below, which reads its log.
        using (var smtpAccess = new SmtpAccess(tcpClient))
        {
          try
          {
            EvaluateServerInfo(smtpAccess);

            string[] extensions = SendEHello(smtpAccess);

            // Only the three authenticated modes are handled here; any other value ends the send
            // before MAIL FROM.
            switch (_emailOptions.Authentication)
            {
              case EmailAuthentication.Automatic:
                PerformAutomaticAuthentication(smtpAccess, extensions);
                break;
              case EmailAuthentication.Plain:
                SendPlainAuthentication(smtpAccess, extensions);
                break;
              case EmailAuthentication.Login:
                SendLoginAuthentication(smtpAccess, extensions);
                break;
              default:
                throw new InvalidOperationException("Authentication not supported");
            }

            SendFrom(smtpAccess, mailMessage);

            // Recipients refused with a mailbox-level code come back in this list instead of
            // aborting, so DATA is still sent for the accepted ones; SendTo throws by itself only
            // when every recipient was refused.
            List<SmtpFailedRecipientException> failedRecipientExceptions = SendTo(smtpAccess, mailMessage);

            SendMessageBody(smtpAccess, mailMessage);

            // Runs only after the server has accepted the message, so when this throws, the server
            // has still taken the message for the other recipients.
            ThrowFailedRecipientsException(failedRecipientExceptions);
          }
          catch (Exception)
          {
            // Logs the whole exchange recorded by SmtpAccess, then rethrows with the original
            // stack so EmailSender can classify the error.
            _logger.Error(smtpAccess.SmtpLog);
            throw;
          }
        }
      }
    }

    #endregion

    #region SMTP Server Communication
    /// <summary>
    /// Expects the 220 greeting (ServiceReady) that the server sends unprompted after connecting;
    /// it must be read before EHLO, or every later reply would be one line off.
    /// </summary>
    private void EvaluateServerInfo(SmtpAccess smtpAccess)
    {
      LineInfo response = smtpAccess.ReadLine();
      if (response.StatusCode != SmtpStatusCode.ServiceReady)
      {
        throw new SmtpException(response.StatusCode, response.Line);
      }
    }

    private string[] SendEHello(SmtpAccess smtpAccess)
    {
      // The client identifies itself by its first IPv4 address and falls back to the host name
      // when there is none.
      string localIpAddress = GetLocalIpAddress();
      if (string.IsNullOrEmpty(localIpAddress))
      {
        localIpAddress = IPGlobalProperties.GetIPGlobalProperties().HostName;
      }
      string command = SmtpCommands.EHello + localIpAddress + SmtpCommands.CRLF;
      smtpAccess.WriteLine(command, null);
      LineInfo[] response = smtpAccess.ReadLines();

      if (response == null || response.Length == 0)
      {
        throw new SmtpException("EHLO response is invalid");
      }

      // The first line carries the status and must be 250 (Ok); the lines after it are the
      // advertised extensions, e.g. four reply lines give three extensions.
      ThrowExceptionIfNotOk(response[0]);

      var extensions = new string[response.Length - 1];
      for (int i = 1; i < response.Length; i++)
      {
        extensions[i - 1] = response[i].Line;
      }
      return extensions;
    }

    /// <summary>
    /// Resolves the local host name through DNS and returns the first IPv4 address in list order; a
    /// host with only IPv6 addresses yields null.
    /// </summary>
    private static string GetLocalIpAddress()
    {
      IPHostEntry host = Dns.GetHostEntry(Dns.GetHostName());
      foreach (IPAddress ip in host.AddressList)
      {
        if (ip.AddressFamily == AddressFamily.InterNetwork)
        {
          return ip.ToString();
        }
      }
      return null;
    }

    /// <summary>
    /// An empty user name means no AUTH is sent and the mail goes out unauthenticated; otherwise
    /// PLAIN wins when both methods are advertised, and if neither is, the send continues without
    /// authenticating.
    /// </summary>
    private void PerformAutomaticAuthentication(SmtpAccess smtpAccess, string[] extensions)
    {
      if (string.IsNullOrEmpty(_emailOptions.AuthenticationUserName))
      {
        return;
      }

      string[] authenticationTypes = GetAuthenticationTypes(extensions);
      if (IsPlainAuthenticationSupported(authenticationTypes))
      {
        SendPlainAuthentication(smtpAccess, extensions);
      }
      else if (IsLoginAuthenticationSupported(authenticationTypes))
      {
        SendLoginAuthentication(smtpAccess, extensions);
      }
    }

    /// <summary>
    /// Splits the first extension line that starts with auth (any case) on spaces, e.g. AUTH LOGIN
    /// PLAIN gives AUTH, LOGIN and PLAIN; the keyword stays in the array but matches neither method
    /// name. Without such a line the result is an empty array, which makes both support checks
    /// false.
    /// </summary>
    private string[] GetAuthenticationTypes(string[] extensions)
    {
      foreach (string extension in extensions)
      {
        if (string.Compare(extension, 0, "auth", 0, 4, StringComparison.OrdinalIgnoreCase) == 0)
        {
          return extension.Split(' ');
        }
      }
      return new string[0];
    }

    private bool IsPlainAuthenticationSupported(string[] authenticationTypes)
    {
      foreach (string authenticationType in authenticationTypes)
      {
        if (string.Compare(authenticationType, "plain", StringComparison.OrdinalIgnoreCase) == 0)
        {
          return true;
        }
      }
      return false;
    }

    private bool IsLoginAuthenticationSupported(string[] authenticationTypes)
    {
      foreach (string authenticationType in authenticationTypes)
      {
        if (string.Compare(authenticationType, "login", StringComparison.OrdinalIgnoreCase) == 0)
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Checks the advertised methods again because this is also called directly when the options
    /// force PLAIN.
    /// </summary>
    private void SendPlainAuthentication(SmtpAccess smtpAccess, string[] extensions)
    {
      string[] authenticationTypes = GetAuthenticationTypes(extensions);
      bool plainAuthenticationSupported = IsPlainAuthenticationSupported(authenticationTypes);
      if (!plainAuthenticationSupported)
      {
        throw new SmtpException("Authorization PLAIN not supported by server.");
      }

      // PLAIN sends one base64 token of UTF-8 bytes built as identity NUL user NUL password, with
      // the user name filling both identity fields.
      string userNameAndPassword = Convert.ToBase64String(Encoding.UTF8.GetBytes(_emailOptions.AuthenticationUserName + '\0' + _emailOptions.AuthenticationUserName + '\0' + _emailOptions.AuthenticationPassword));
      string command = SmtpCommands.Auth + "PLAIN " + userNameAndPassword + SmtpCommands.CRLF;
      // A fixed text without the credentials is passed as the second argument rather than null, as
      // in the password step of the LOGIN exchange.
      smtpAccess.WriteLine(command, "AUTH PLAIN XXXX");
      LineInfo response = smtpAccess.ReadLine();
      // SMTP code mismatch in .NET framework: The correct response code for Authentication would be 235 .
      // Taken from RFC 4954
      if (response.StatusCode != (SmtpStatusCode)235)
      {
        throw new SmtpException(response.StatusCode, response.Line);
      }
    }

    /// <summary>
    /// The LOGIN exchange takes three rounds: each 334 reply carries a base64 prompt, which is
    /// decoded and must read Username: or Password: (any case) before the matching base64 value is
    /// sent; the last reply must be 235.
    /// </summary>
    private void SendLoginAuthentication(SmtpAccess smtpAccess, string[] extensions)
    {
      string[] authenticationTypes = GetAuthenticationTypes(extensions);
      bool loginAuthenticationSupported = IsLoginAuthenticationSupported(authenticationTypes);
      if (!loginAuthenticationSupported)
      {
        throw new SmtpException("Authorization LOGIN not supported by server.");
      }

      string command = SmtpCommands.Auth + "LOGIN " + SmtpCommands.CRLF;
      smtpAccess.WriteLine(command, null);
      LineInfo response = smtpAccess.ReadLine();
      // SMTP code mismatch in .NET framework: The correct response code for Authentication would be 334 .
      // Taken from RFC 4954
      if (response.StatusCode != (SmtpStatusCode)334)
      {
        throw new SmtpException(response.StatusCode, response.Line);
      }
      // Convert.FromBase64String throws FormatException if the reply text is not valid base64, and
      // that exception leaves Send as a non-SMTP error.
      string responseToken = Encoding.ASCII.GetString(Convert.FromBase64String(response.Line));
      if (!string.Equals(responseToken, "Username:", StringComparison.OrdinalIgnoreCase))
      {
        throw new SmtpException("Login authentication: Server requested unknown token: " + responseToken);
      }

      command = Convert.ToBase64String(Encoding.UTF8.GetBytes(_emailOptions.AuthenticationUserName)) + SmtpCommands.CRLF;
      smtpAccess.WriteLine(command, null);
      response = smtpAccess.ReadLine();
      // SMTP code mismatch in .NET framework: The correct response code for Authentication would be 334 .
      // Taken from RFC 4954
      if (response.StatusCode != (SmtpStatusCode)334)
      {
        throw new SmtpException(response.StatusCode, response.Line);
      }

      responseToken = Encoding.ASCII.GetString(Convert.FromBase64String(response.Line));
      if (!string.Equals(responseToken, "Password:", StringComparison.OrdinalIgnoreCase))
      {
        throw new SmtpException("Login authentication: Server requested unknown token: " + responseToken);
      }

      command = Convert.ToBase64String(Encoding.UTF8.GetBytes(_emailOptions.AuthenticationPassword)) + SmtpCommands.CRLF;
      smtpAccess.WriteLine(command, "XXXX");
      response = smtpAccess.ReadLine();
      // SMTP code mismatch in .NET framework: The correct response code for Authentication would be 235 .
      // Taken from RFC 4954
      if (response.StatusCode != (SmtpStatusCode)235)
      {
        throw new SmtpException(response.StatusCode, response.Line);
      }
    }

    /// <summary>
    /// Only the address of From goes into the envelope, without its display name, and the reply
    /// must be 250.
    /// </summary>
    private void SendFrom(SmtpAccess smtpAccess, MailMessage mailMessage)
    {
      string command = SmtpCommands.Mail + "<" + mailMessage.From.Address + ">" + SmtpCommands.CRLF;
      smtpAccess.WriteLine(command, null);
      LineInfo response = smtpAccess.ReadLine();

      ThrowExceptionIfNotOk(response);
    }

    /// <summary>
    /// Issues RCPT TO for the To, then CC, then Bcc addresses in that order; their combined count
    /// decides the all-refused case below.
    /// </summary>
    private List<SmtpFailedRecipientException> SendTo(SmtpAccess smtpAccess, MailMessage mailMessage)
    {
      var failedRecipientExceptions = new List<SmtpFailedRecipientException>();
      var recipients = new List<MailAddress>(mailMessage.To);
      recipients.AddRange(mailMessage.CC);
      recipients.AddRange(mailMessage.Bcc);
      foreach (MailAddress mailAddress in recipients)
      {
        string command = SmtpCommands.Recipient + "<" + mailAddress.Address + ">" + SmtpCommands.CRLF;
        smtpAccess.WriteLine(command, null);
        LineInfo response = smtpAccess.ReadLine();
        bool isOk = EvaluateRecipientResponse(response);
        if (!isOk)
        {
          failedRecipientExceptions.Add(new SmtpFailedRecipientException(response.StatusCode, mailAddress.Address));
        }
      }

      if (failedRecipientExceptions.Count > 0)
      {
        // Example: with three recipients and two refused by 550, the two-item list is returned; if
        // all three are refused, an SmtpFailedRecipientsException is thrown here, and a single
        // refused recipient out of one throws that recipient's own exception. With no recipients
        // nothing is thrown.
        Exception ex = failedRecipientExceptions.Count == 1 ? failedRecipientExceptions[0] : new SmtpFailedRecipientsException("Cannot deliver emails to all recipients.", failedRecipientExceptions.ToArray());
        if (failedRecipientExceptions.Count == recipients.Count)
        {
          throw ex;
        }
      }
      return failedRecipientExceptions;
    }

    /// <summary>
    /// Ok (250) and UserNotLocalWillForward (251) accept the address, and the listed 45x and 55x
    /// mailbox codes reject only that recipient. Any other code ends the whole send: a code below
    /// 400, such as 354, counts as a protocol violation, and others, such as 421 or 554, keep their
    /// status.
    /// </summary>
    private bool EvaluateRecipientResponse(LineInfo response)
    {
      switch (response.StatusCode)
      {
        case SmtpStatusCode.Ok:
        case SmtpStatusCode.UserNotLocalWillForward:
          return true;
        case SmtpStatusCode.MailboxBusy:
        case SmtpStatusCode.InsufficientStorage:
        case SmtpStatusCode.MailboxUnavailable:
        case SmtpStatusCode.UserNotLocalTryAlternatePath:
        case SmtpStatusCode.ExceededStorageAllocation:
        case SmtpStatusCode.MailboxNameNotAllowed:
          return false;
        default:
          if ((int)response.StatusCode < 400)
          {
            throw new SmtpException("Server portocol violation");
          }
          throw new SmtpException(response.StatusCode, response.Line);
      }
    }

    /// <summary>
    /// The server must answer DATA with 354 (StartMailInput) before any content may be written.
    /// </summary>
    private void SendMessageBody(SmtpAccess smtpAccess, MailMessage mailMessage)
    {
      string command = SmtpCommands.Data;
      smtpAccess.WriteLine(command, null);
      LineInfo response = smtpAccess.ReadLine();
      if (response.StatusCode != SmtpStatusCode.StartMailInput)
      {
        if ((int)response.StatusCode < 400)
        {
          throw new SmtpException("Server protocol violation");
        }
        throw new SmtpException(response.StatusCode, response.Line);
      }

      // Body schreiben
      Type mailWriterType = typeof(SmtpClient).Assembly.GetType("System.Net.Mail.MailWriter");
      object mailWriter = Activator.CreateInstance(mailWriterType, BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { smtpAccess.NetworkStream }, null);
      MethodInfo sendMethodInfo = mailMessage.GetType().GetMethod("Send", BindingFlags.NonPublic | BindingFlags.Instance);
      sendMethodInfo.Invoke(mailMessage, BindingFlags.NonPublic | BindingFlags.InvokeMethod, null, new[] { mailWriter, false }, null);

      // Ends the content with a line break followed by the CRLF.CRLF terminator; the final reply
      // must be 250 for the message to count as accepted.
      smtpAccess.WriteLine(SmtpCommands.CRLF, null);
      smtpAccess.WriteLine(SmtpCommands.DataStop, null);

      response = smtpAccess.ReadLine();

      ThrowExceptionIfNotOk(response);
    }

    /// <summary>
    /// One refused recipient is thrown as SmtpFailedRecipientException, and several are wrapped in
    /// one SmtpFailedRecipientsException so EmailSender can list every address.
    /// </summary>
    private void ThrowFailedRecipientsException(List<SmtpFailedRecipientException> failedRecipientExceptions)
    {
      if (failedRecipientExceptions.Count > 0)
      {
        if (failedRecipientExceptions.Count == 1)
        {
          throw failedRecipientExceptions[0];
        }

        throw new SmtpFailedRecipientsException("Cannot deliver emails to all recipients.", failedRecipientExceptions.ToArray());
      }
    }

    /// <summary>
    /// Any reply other than 250 fails. Codes below 400, e.g. 354, give a message-only
    /// SmtpException, whose status code is GeneralFailure, while 4xx and 5xx replies keep the
    /// server's code and text.
    /// </summary>
    private void ThrowExceptionIfNotOk(LineInfo response)
    {
      if (response.StatusCode != SmtpStatusCode.Ok)
      {
        if ((int)response.StatusCode < 400)
        {
          throw new SmtpException("Server protocol violation");
        }
        throw new SmtpException(response.StatusCode, response.Line);
      }
    }
    #endregion

    /// <summary>
    /// Command prefixes; the callers complete every one except Data with an argument and CRLF.
    /// </summary>
    private static class SmtpCommands
    {
      internal const string Auth = "AUTH ";
      internal const string CRLF = "\r\n";
      internal const string Data = "DATA\r\n";
      internal const string DataStop = "\r\n.\r\n";
      internal const string EHello = "EHLO ";
      internal const string Mail = "MAIL FROM:";
      internal const string Recipient = "RCPT TO:";
    }
  }
}
