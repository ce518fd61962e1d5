using System.Net.Mail;

namespace Jalvirio.Fdm.Automatic.WindowsService.Email
{
  internal class LineInfo
  {
    #region Konstruktor

    /// <summary>
    /// Initialisiert eine neue Instanz der <see cref="LineInfo"/>-Klasse.
    /// </summary>
    internal LineInfo(SmtpStatusCode statusCode, string line)
    {
      StatusCode = statusCode;
      Line = line;
    }

    #endregion

    #region Öffentliche Eigenschaften

    /// <summary>
    /// Ruft die Zeile auf.
    /// </summary>
    public string Line { get; private set; }

    /// <summary>
    /// Ruft den Statuscode auf.
    /// </summary>
    public SmtpStatusCode StatusCode { get; private set; }

    #endregion
  }
}
