/*
 * Wraps the library's zoom-out command with one localized string for text and tooltip, and enables
 * it from the DrawingView's controlling target.
 */
namespace Jalvirio.Diagramer.Application.Diagram.Commands
{
  using Jalvirio.Diagramer.Resources;
  using Nevron.Diagram.WinForm.Commands;

  public class ZoomOutCommand : NZoomOutCommand
  {
    public ZoomOutCommand(DrawingView view)
    {
      this.View = view;
    }

    public override bool Enabled
    {
      get
      {
        // Unlike the align and tool commands, base.Enabled is not consulted here; the command is
        // enabled whenever Controlling and its Target are both non-null.
        return this.View.Controlling != null && this.View.Controlling.Target != null;
      }
    }

    public override string Text
    {
      get
      {
        return Strings.MenuZoomOutText;
      }
    }

    public override string TooltipText
    {
      get
      {
        return Strings.MenuZoomOutText;
      }
    }

    public DrawingView View { get; private set; }
  }
}
