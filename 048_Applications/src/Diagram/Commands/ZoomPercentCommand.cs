/*
 * Wraps the library's zoom-percent command so that it is enabled exactly when the given
 * DrawingView has a controlling object with a non-null target, ignoring the base enabled state.
 */
namespace Jalvirio.Diagramer.Application.Diagram.Commands
{
  using Nevron.Diagram.WinForm.Commands;

  public class ZoomPercentCommand : NZoomPercentCommand
  {
    public ZoomPercentCommand(DrawingView view)
    {
      this.View = view;
    }

    public override bool Enabled
    {
      get
      {
        return this.View.Controlling != null && this.View.Controlling.Target != null;
      }
    }

    public DrawingView View { get; private set; }
  }
}
