using System.Windows.Forms;

namespace Jalvirio.Fdm.Common.Interfaces
{
  /// <summary>
  /// error service for errors which occur in any component
  /// </summary>
  public interface IMessageService
  {
    /// <summary>
    /// report possible out of memory error
    /// </summary>
    void ReportOutOfMemoryError();

    /// <summary>
    /// report database system error to user
    /// </summary>
    void ReportDatabaseError();

    /// <summary>
    /// report event buffer full error
    /// </summary>
    void ReportEventBufferFull();

    /// <summary>
    /// show message to user
    /// </summary>
    /// <param name="icon">message icon</param>
    /// <param name="message">message</param>
    /// <param name="title">title of the message</param>
    void ShowMessage(MessageBoxIcon icon, string message, string title);
  }
}
