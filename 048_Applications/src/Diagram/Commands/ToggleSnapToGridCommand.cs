/*
 * Wraps the library's snap-to-grid toggle with localized text and the same enabling rule as the
 * other view commands. After each toggle, it keeps the view's SnapTo.None flag as the inverse of
 * SnapTo.Grid.
 */
namespace Jalvirio.Diagramer.Application.Diagram.Commands
{
  using Jalvirio.Diagramer.Resources;
  using Nevron.Diagram.WinForm.Commands;

  public class ToggleSnapToGridCommand : NToggleSnapToGridCommand
  {   
    public ToggleSnapToGridCommand(DrawingView view)
    {
      this.View = view;
    }

    public override bool Enabled
    {
      get
      {
        return this.View.Controlling != null && this.View.Controlling.Target != null && base.Enabled;
      }
    }

    public override string Text
    {
      get
      {
        return Strings.MenuSnapToGridText;
      }
    }

    public override string TooltipText
    {
      get
      {
        return Strings.MenuSnapToGridText;
      }
    }

    public override void Execute()
    {
      base.Execute();
      // This must run after base.Execute so that it reads the updated Grid flag: grid on sets None
      // false, and grid off sets None true.
      this.View.SnapManager.SnapTo.None = !this.View.SnapManager.SnapTo.Grid;
    }

    public DrawingView View { get; private set; }
  }
}
