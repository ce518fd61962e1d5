/*
 * Shows the message boxes the services request, owned by OwnerControl when one is set. Each report
 * method only picks an icon and a text, uses the application name as title, and goes through
 * ShowMessage.
 */
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces;
using EH.Fdm.Common.Branding.Properties;

namespace Jalvirio.Fdm.Application.Gui.Tools
{
  /// <summary>
  /// Shows the messages of the services to the user, owned by the main window.
  /// </summary>
  internal class MessageService : IMessageService
  {
    public Control OwnerControl { get; set; }

    public void ReportOutOfMemoryError()
    {
      ShowMessage(MessageBoxIcon.Error, "There is not enough memory to complete the operation.", Resources.ApplicationName);
    }

    public void ReportDatabaseError()
    {
      ShowMessage(MessageBoxIcon.Error, Jalvirio.Fdm.Common.Resources.Gui.Resources.Str_NoDatabaseConnectionMbox, Resources.ApplicationName);
    }

    public void ReportEventBufferFull()
    {
      ShowMessage(MessageBoxIcon.Warning, "The event buffer is full.", Resources.ApplicationName);
    }

    public void ShowMessage(MessageBoxIcon icon, string message, string title)
    {
      var owner = OwnerControl;
      // From a worker thread the call is marshalled to the owner's UI thread; Invoke waits until
      // the box is closed. Without an owner, the box shows on the calling thread.
      if (owner != null && owner.InvokeRequired)
      {
        owner.Invoke((MethodInvoker)(() => ShowMessage(icon, message, title)));
        return;
      }
      MessageBox.Show(owner, message, title, MessageBoxButtons.OK, icon);
    }
  }
}
