/*
 * Wraps the library's paste command with one localized string for its text and tooltip. Pasting is
 * disabled unless the given DrawingView has a controlling object with a non-null target and the
 * base command is also enabled.
 */
namespace Jalvirio.Diagramer.Application.Diagram.Commands
{
  using Jalvirio.Diagramer.Resources;
  using Nevron.Diagram.WinForm.Commands;

  public class PasteCommand : NPasteCommand
  {
    public PasteCommand(DrawingView view)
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
        return Strings.MenuPasteText;
      }
    }

    public override string TooltipText
    {
      get
      {
        return Strings.MenuPasteText;
      }
    }

    public DrawingView View { get; private set; }
  }
}
