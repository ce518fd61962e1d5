/*
 * Six tool-activation commands subclass the library's create-tool commands for rectangles,
 * ellipses, lines, elliptical arcs, polylines and polygons. Each keeps the DrawingView passed to
 * its constructor and is enabled only while that view has a controlling object with a non-null
 * target and the base command is also enabled. Each returns one localized string for both text and
 * tooltip. Execution is left entirely to the base classes.
 */
namespace Jalvirio.Diagramer.Application.Diagram.Commands
{
  using Jalvirio.Diagramer.Resources;
  using Nevron.Diagram.WinForm.Commands;

  public class EnableCreateRectangleToolCommand : NEnableCreateRectangleToolCommand
  {
    public EnableCreateRectangleToolCommand(DrawingView view)
    {
      this.View = view;
    }

    public override bool Enabled
    {
      get
      {
        // View is read without a null check, so a command built with a null view throws
        // NullReferenceException here. A null Controlling or Target simply disables the command.
        return this.View.Controlling != null && this.View.Controlling.Target != null && base.Enabled;
      }
    }

    public override string Text
    {
      get
      {
        return Strings.MenuRectangleToolText;
      }
    }

    public override string TooltipText
    {
      get
      {
        return Strings.MenuRectangleToolText;
      }
    }

    /// <summary>
    /// Only the constructor assigns this, so the view stays the same for the command's lifetime.
    /// </summary>
    public DrawingView View { get; private set; }
  }

  /// <summary>
  /// Same enabling rule as the rectangle command; text comes from Strings.MenuEllipseToolText.
  /// </summary>
  public class EnableCreateEllipseToolCommand : NEnableCreateEllipseToolCommand
  {
    public EnableCreateEllipseToolCommand(DrawingView view)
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
        return Strings.MenuEllipseToolText;
      }
    }

    public override string TooltipText
    {
      get
      {
        return Strings.MenuEllipseToolText;
      }
    }

    public DrawingView View { get; private set; }
  }

  /// <summary>
  /// Same enabling rule; text comes from Strings.MenuLineToolText.
  /// </summary>
  public class EnableCreateLineToolCommand : NEnableCreateLineToolCommand
  {
    public EnableCreateLineToolCommand(DrawingView view)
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
        return Strings.MenuLineToolText;
      }
    }

    public override string TooltipText
    {
      get
      {
        return Strings.MenuLineToolText;
      }
    }

    public DrawingView View { get; private set; }
  }

  /// <summary>
  /// Same enabling rule; text comes from Strings.MenuEllipticalArcToolText.
  /// </summary>
  public class EnableCreateEllipticalArcToolCommand : NEnableCreateEllipticalArcToolCommand
  {
    public EnableCreateEllipticalArcToolCommand(DrawingView view)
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
        return Strings.MenuEllipticalArcToolText;
      }
    }

    public override string TooltipText
    {
      get
      {
        return Strings.MenuEllipticalArcToolText;
      }
    }

    public DrawingView View { get; private set; }
  }

  /// <summary>
  /// Same enabling rule; text comes from Strings.MenuPolylineToolText.
  /// </summary>
  public class EnableCreatePolylineToolCommand : NEnableCreatePolylineToolCommand
  {
    public EnableCreatePolylineToolCommand(DrawingView view)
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
        return Strings.MenuPolylineToolText;
      }
    }

    public override string TooltipText
    {
      get
      {
        return Strings.MenuPolylineToolText;
      }
    }

    public DrawingView View { get; private set; }
  }

  /// <summary>
  /// Same enabling rule; text comes from Strings.MenuPolygonToolText.
  /// </summary>
  public class EnableCreatePolygonToolCommand : NEnableCreatePolygonToolCommand
  {
    public EnableCreatePolygonToolCommand(DrawingView view)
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
        return Strings.MenuPolygonToolText;
      }
    }

    public override string TooltipText
    {
      get
      {
        return Strings.MenuPolygonToolText;
      }
    }

    public DrawingView View { get; private set; }
  }
}
