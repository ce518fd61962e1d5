using Nevron.Diagram;
using Jalvirio.Diagramer.Resources;
using Nevron.Diagram.WinForm.Commands;
using Jalvirio.Diagramer.Common;

namespace Jalvirio.Diagramer.Application.Diagram.Commands
{
  public class RotateLeftCommand : NRotateLeftCommand
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="view">The view the command is used in</param>
    public RotateLeftCommand(DrawingView view)
    {
      View = view;
    }

    /// <summary>
    /// The enabled property.
    /// </summary>
    public override bool Enabled
    {
      get
      {
        return (View.Controlling != null
                && View.Controlling.Target != null
                && View.Selection.NodesCount > 0
                && View.Selection.Nodes.ExistsTargetNodes() == false
                && base.Enabled);

      }
    }

    /// <summary>
    /// The text property.
    /// </summary>
    public override string Text
    {
      get { return Strings.MenuRotateLeft; }
    }

    /// <summary>
    /// The tool tip text property
    /// </summary>
    public override string TooltipText
    {
      get { return Strings.MenuRotateLeft; }
    }

    /// <summary>
    /// The view the command is valid for.
    /// </summary>
    public DrawingView View
    {
      get; private set;
    }

  }
}
