/*
 * Drives EmailSender against a minimal SMTP server on the loopback interface and checks the
 * results it reports. SmtpSession listens on a free port and answers a single connection on a
 * background thread, recording each line the client sends. A test reads Transcript only after
 * SendEmail returns, because the getter waits for the session thread and stops the listener. Two
 * tests use bare listeners instead, to cover connection failures: one drops the connection at
 * once, and one has its port closed again before sending.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Jalvirio.Fdm.Automatic.WindowsService.Email;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Xunit;

namespace Fdm.Tests.SharedUserInterfaces
{
  public class EmailSenderTests
  {
    /// <summary>
    /// Answers one SMTP session on this machine: offers AUTH LOGIN, refuses the receivers named "refused",
    /// and keeps what the client wrote.
    /// </summary>
    private sealed class SmtpSession
    {
      /// <summary>
      /// Port 0 lets the operating system pick a free port, which Port then reads back for the
      /// options.
      /// </summary>
      private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
      private readonly StringBuilder _transcript = new StringBuilder();
      private readonly Thread _thread;

      public SmtpSession()
      {
        _listener.Start();
        _thread = new Thread(Serve) { IsBackground = true };
        _thread.Start();
      }

      public ushort Port { get { return (ushort)((IPEndPoint)_listener.LocalEndpoint).Port; } }

      public string Transcript
      {
        // Waits at most ten seconds for the session to end, so a client that never hangs up cannot
        // block the test for ever.
        get { _thread.Join(TimeSpan.FromSeconds(10)); _listener.Stop(); return _transcript.ToString(); }
      }

      private void Serve()
      {
        using (var client = _listener.AcceptTcpClient())
        using (var stream = client.GetStream())
        using (var reader = new StreamReader(stream, Encoding.ASCII))
        {
          Action<string> answer = text => { var bytes = Encoding.ASCII.GetBytes(text + "\r\n"); stream.Write(bytes, 0, bytes.Length); };
          answer("220 localhost ready");
          string line;
          while ((line = reader.ReadLine()) != null)
          {
            _transcript.AppendLine(line);
            // Commands are matched in upper case, but the credential lines below are compared raw,
            // because Base64 is case-sensitive.
            string command = line.ToUpperInvariant();
            // Offering AUTH LOGIN in the EHLO reply is what lets the client start the login
            // exchange.
            if (command.StartsWith("EHLO")) answer("250-localhost\r\n250 AUTH LOGIN");
            else if (command.StartsWith("AUTH LOGIN")) answer("334 " + Convert.ToBase64String(Encoding.ASCII.GetBytes("Username:")));
            else if (line == Convert.ToBase64String(Encoding.UTF8.GetBytes("operator"))) answer("334 " + Convert.ToBase64String(Encoding.ASCII.GetBytes("Password:")));
            else if (line == Convert.ToBase64String(Encoding.UTF8.GetBytes("secret"))) answer("235 authenticated");
            else if (command.StartsWith("RCPT") && command.Contains("REFUSED")) answer("550 no such mailbox");
            else answer("250 ok");
          }
        }
      }
    }

    /// <summary>
    /// Points the sender at this machine on the given port, with a fixed sender and the user name
    /// and password the session expects.
    /// </summary>
    private static IEmailOptions Options(ushort port, EmailAuthentication authentication, params string[] receivers)
    {
      return new InterfaceFake<IEmailOptions>()
        .Returns("get_SmtpServer", "127.0.0.1").Returns("get_Port", port).Returns("get_Authentication", authentication)
        .Returns("get_Sender", "fdm@plant.example").Returns("get_Receivers", new List<string>(receivers))
        .Returns("get_AuthenticationUserName", "operator").Returns("get_AuthenticationPassword", "secret").Object;
    }

    [Fact]
    public void LoginEmailAuthenticatesAndReportsTheRefusedReceiver()
    {
      var server = new SmtpSession();

      var result = new EmailSender(Options(server.Port, EmailAuthentication.Login, "refused@plant.example"))
        .SendEmail("Alarm", "Level high");

      Assert.Equal(EmailResultErrorState.SmtpFailedRecipientsError, result.State);
      Assert.Contains("refused@plant.example", result.ErrorMessage);
      string transcript = server.Transcript;
      // The encoded password appears in the transcript only if the client went through the whole
      // login exchange.
      Assert.Contains(Convert.ToBase64String(Encoding.UTF8.GetBytes("secret")), transcript);
      Assert.Contains("RCPT TO:<refused@plant.example>", transcript);
    }

    [Fact]
    public void TheMessageFollowsTheDataCommandWithoutABlankLine()
    {
      var server = new SmtpSession();

      new EmailSender(Options(server.Port, EmailAuthentication.Login, "shift@plant.example")).SendEmail("Alarm", "Level high");

      // a blank line would end the headers before the message's own headers come
      Assert.DoesNotContain("DATA" + Environment.NewLine + Environment.NewLine, server.Transcript);
    }

    [Fact]
    public void EmailToAServerThatClosesTheConnectionReportsAnError()
    {
      var listener = new TcpListener(IPAddress.Loopback, 0);
      listener.Start();
      new Thread(() => listener.AcceptTcpClient().Close()) { IsBackground = true }.Start();

      // Sending runs on a task, so a sender stuck on the dropped connection makes the wait below
      // fail instead of hanging the test run.
      var send = System.Threading.Tasks.Task.Run(() => new EmailSender(Options((ushort)((IPEndPoint)listener.LocalEndpoint).Port, EmailAuthentication.Login, "shift@plant.example")).SendEmail("Alarm", "Level high"));

      Assert.True(send.Wait(TimeSpan.FromSeconds(10)), "the sender waits for ever on the closed connection");
      Assert.Equal(EmailResultErrorState.CannotConnectToServer, send.Result.State);
      listener.Stop();
    }

    [Fact]
    public void EmailToAServerThatIsNotListeningReportsAnError()
    {
      var listener = new TcpListener(IPAddress.Loopback, 0);
      listener.Start();
      var port = (ushort)((IPEndPoint)listener.LocalEndpoint).Port;
      // Stopping the listener leaves a port that was free a moment ago with nobody listening on
      // it.
      listener.Stop();

      var result = new EmailSender(Options(port, EmailAuthentication.Login, "shift@plant.example")).SendEmail("Alarm", "Level high");

      Assert.Equal(EmailResultErrorState.CannotConnectToServer, result.State);
    }
  }
}
