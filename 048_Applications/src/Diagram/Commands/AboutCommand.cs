/*
 * Replaces the library's About command so that it opens the application's own About dialog for the
 * model behind the view, while always reporting itself enabled.
 */
namespace Jalvirio.Diagramer.Application.Diagram.Commands
{
  using Jalvirio.Diagramer.Application.View;
  using Jalvirio.Diagramer.Resources;
  using Nevron.Diagram.WinForm.Commands;

  public class AboutCommand : NAboutCommand
  {
    public AboutCommand()
    {
    }

    public override void Execute()
    {
      // The explicit cast throws InvalidCastException if the commander's view is not a
      // DrawingView. ShowDialog blocks until the dialog closes.
      var dlg = new AboutForm(((DrawingView)this.Commander.View).Controlling.Model);
      dlg.ShowDialog();
    }

    public override bool Enabled
    {
      get
      {
        return true;
      }
    }

    public override string Text
    {
      get
      {
        return Strings.MenuItemAboutText;
      }
    }

    public override string TooltipText
    {
      get
      {
        return Strings.MenuItemAboutDescription;
      }
    }
  }
}
