/*
 * Replaces the library's exit command so that executing it calls Application.Exit for the whole
 * Windows Forms application, keeps it always enabled, and uses one localized string for text and
 * tooltip.
 */
namespace Jalvirio.Diagramer.Application.Diagram.Commands
{
  using Jalvirio.Diagramer.Resources;
  using Nevron.Diagram.WinForm.Commands;

  public class ExitCommand : NExitCommand
  {
    public ExitCommand()
    {
    }

    public override void Execute()
    {
      System.Windows.Forms.Application.Exit();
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
        return Strings.MenuExitText;
      }
    }

    public override string TooltipText
    {
      get
      {
        return Strings.MenuExitText;
      }
    }
  }
}
