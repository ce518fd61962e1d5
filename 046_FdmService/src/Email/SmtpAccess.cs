/*
 * Carries one SMTP conversation over a connected TcpClient's stream: commands go out as ASCII
 * bytes, and each server reply is read in full, split into lines and parsed into a status code and
 * text. ReadAll keeps reading chunks until IsMoreDataAvailable's state machine sees a final reply
 * line, then ReadLines parses that text and ReadLine returns its first entry. Every line written
 * or read is also added to a shared transcript exposed through SmtpLog.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net.Mail;
using System.Net.Sockets;
using System.Text;

namespace Jalvirio.Fdm.Automatic.WindowsService.Email
{
  internal class SmtpAccess : IDisposable
  {
    private readonly NetworkStream _networkStream;
    /// <summary>
    /// Taken from the client once, and used as the size of each chunk read in ReadAll.
    /// </summary>
    private readonly int _receiveBufferSize;

    /// <summary>
    /// The constructor starts it with an empty line, so the transcript always begins with a line
    /// break.
    /// </summary>
    private StringBuilder _smtpLog = new StringBuilder();

    public SmtpAccess(TcpClient tcpClient)
    {
      _smtpLog.AppendLine();
      _receiveBufferSize = tcpClient.ReceiveBufferSize;
      _networkStream = tcpClient.GetStream();
    }

    public string SmtpLog
    {
      get { return _smtpLog.ToString(); }
    }

    public Stream NetworkStream
    {
      get { return _networkStream; }
    }

    public LineInfo[] ReadLines()
    {
      var response = ReadAll();
      var lines = response.Split(new[] {"\r\n"}, StringSplitOptions.RemoveEmptyEntries);
      var lineInfos = new LineInfo[lines.Length];

      for (var i = 0; i < lines.Length; i++)
      {
        var statusCode = GetStatusCode(lines[i]);
        // Drops the three-digit code and the separator after it, so "250-SIZE 1000" gives "SIZE
        // 1000". A line of four or fewer characters gives empty text.
        var line = lines[i].Length > 4 ? lines[i].Substring(4) : string.Empty;

        lineInfos[i] = new LineInfo(statusCode, line);
        // The separator is always written back as a space, so a continuation line "250-SIZE 1000"
        // is logged as "250 SIZE 1000".
        _smtpLog.AppendFormat(CultureInfo.InvariantCulture, "{0} {1}\r\n", (int) lineInfos[i].StatusCode,
                              lineInfos[i].Line);
      }
      return lineInfos;
    }

    public LineInfo ReadLine()
    {
      // A multi-line reply is read in full, but only its first line is returned. The other lines
      // appear only in the transcript.
      var lineInfos = ReadLines();
      if (lineInfos != null && lineInfos.Length > 0)
      {
        return lineInfos[0];
      }
      // Reached when the reply held no non-empty lines.
      return new LineInfo(SmtpStatusCode.GeneralFailure, string.Empty);
    }

    // The readState is used to keep track of the state of the response. 
    // I wanted to use a regular expression to do this, 
    // however since you cannot do a regular expression search across streams without
    // knowing the length, I did it by hand.
    private enum ReadState
    {
      Status0, // Status character 0
      Status1, // Status character 1
      Status2, // Status character 2
      ContinueFlag,
      ContinueCR,
      ContinueLF,
      LastCR,
      LastLF,
      Done
    }

    /// <summary>
    /// The line is sent exactly as given, so the caller must add the CRLF. When logfileContent is
    /// set, it goes into the transcript in place of the sent text.
    /// </summary>
    public void WriteLine(string line, string logfileContent = null)
    {
      if (!string.IsNullOrEmpty(logfileContent))
      {
        _smtpLog.AppendLine(logfileContent);
      }
      else
      {
        _smtpLog.AppendLine(line.TrimEnd('\r', '\n'));
      }

      var message = Encoding.ASCII.GetBytes(line);
      _networkStream.Write(message, 0, message.Length);
    }

    public void Dispose()
    {
      if (_networkStream != null)
      {
        _networkStream.Dispose();
      }
    }

    private SmtpStatusCode GetStatusCode(string line)
    {
      if (String.IsNullOrEmpty(line))
      {
        throw new IOException("No SMTP response from server received.");
      }

      int statusCode;
      // Status codes are parsed from the first three characters. The cast does not check that the
      // value is a defined SmtpStatusCode.
      if (line.Length < 3 || !int.TryParse(line.Substring(0, 3), NumberStyles.Integer, CultureInfo.InvariantCulture, out statusCode))
      {
        throw new FormatException("Invalid SMTP response from server: " + line);
      }

      return (SmtpStatusCode)statusCode;
    }

    private string ReadAll()
    {
      string response = null;
      if (_networkStream.CanRead)
      {
        var read = new byte[_receiveBufferSize];
        using (var memoryStream = new MemoryStream())
        {
          do
          {
            // Read blocks until at least one byte arrives. Zero means the peer closed the
            // connection, and the loop then stops with whatever was received.
            int byteCount = _networkStream.Read(read, 0, read.Length);
            if (byteCount > 0)
            {
              memoryStream.Write(read, 0, byteCount);
            }
            else
            {
              break;
            }
          } while (this.IsMoreDataAvailable(memoryStream.ToArray()));
          response = Encoding.ASCII.GetString(memoryStream.ToArray());
        }
      }
      return response;
    }

    private bool IsMoreDataAvailable(byte[] response)
    {
      // Trace of "250-a\r\n250 b\r\n": three digits, then '-' leads to ContinueCR, and CRLF
      // returns to Status0. Next come three digits, then ' ' leads to LastCR, and CRLF reaches
      // Done, so the method returns false. Bytes after Done match no case and are ignored.
      ReadState readState = ReadState.Status0;
      for (int LoopIndex = 0; LoopIndex < response.Length; LoopIndex++)
      {
        byte nextByte = response[LoopIndex];

        switch (readState)
        {
          case ReadState.Status0:
            if (nextByte < '0' || nextByte > '9')
            {
              throw new FormatException("Invalid SMTP response");
            }
            readState = ReadState.Status1;
            break;

          case ReadState.Status1:
            if (nextByte < '0' || nextByte > '9')
            {
              throw new FormatException("Invalid SMTP response");
            }
            readState = ReadState.Status2;
            break;

          case ReadState.Status2:
            if (nextByte < '0' || nextByte > '9')
            {
              throw new FormatException("Invalid SMTP response");
            }
            readState = ReadState.ContinueFlag;
            break;

          case ReadState.ContinueFlag:
            // Space means this is it
            if (nextByte == ' ')
            {
              readState = ReadState.LastCR;
            }
              // Hyphen means there are more lines to read
            else if (nextByte == '-')
            {
              readState = ReadState.ContinueCR;
            }
            else
            {
              throw new FormatException("Invalid SMTP response");
            }
            break;

          case ReadState.ContinueCR:
            // Any byte other than CR counts as reply text and keeps the state. A CR not followed
            // by LF throws in the next state.
            if (nextByte == '\r')
            {
              readState = ReadState.ContinueLF;
            }
            break;

          case ReadState.ContinueLF:
            if (nextByte == '\n')
            {
              // More data so reset the state
              readState = ReadState.Status0;
            }
            else
            {
              throw new FormatException("Invalid SMTP response");
            }
            break;

          case ReadState.LastCR:
            if (nextByte == '\r')
            {
              readState = ReadState.LastLF;
            }
            break;

          case ReadState.LastLF:
            if (nextByte == '\n')
            {
              // Looks like we're done
              readState = ReadState.Done;
            }
            else
            {
              throw new FormatException("Invalid SMTP response");
            }
            break;
        }
      }
      // Incomplete data, including an empty array, returns true, which asks ReadAll to read again.
      return readState != ReadState.Done;
    }
  }
}
