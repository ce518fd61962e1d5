using Nevron.Diagram.WinForm.Commands;
using Jalvirio.Diagramer.Resources;

namespace Jalvirio.Diagramer.Application.Diagram.Commands
{
  /// <summary>
  /// Command to control the text tool.
  /// </summary>
  public class EnableCreateTextToolCommand : NEnableCreateTextToolCommand
  {
    #region Constructor

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="view">The view the command is used in.</param>
    public EnableCreateTextToolCommand(DrawingView view)
    {
      View = view;
    }

    #endregion

    #region Properties

    /// <summary>
    /// The enabled property.
    /// </summary>
    public override bool Enabled
    {
      get { return View.Controlling != null && View.Controlling.Target != null && base.Enabled; }
    }

    /// <summary>
    /// The text property.
    /// </summary>
    public override string Text
    {
      get { return Strings.MenuTextToolText; }
    }

    /// <summary>
    /// The tool tip text property
    /// </summary>
    public override string TooltipText
    {
      get { return Strings.MenuTextToolText; }
    }

    /// <summary>
    /// The view the command is valid for.
    /// </summary>
    public DrawingView View
    {
      get; private set;
    }

    #endregion
  }
}
