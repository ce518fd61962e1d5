/*
 * Six alignment commands wrap the library's bottoms, centers, lefts, rights, middles and tops
 * alignment commands. When executed, each first raises OnBeforeAlignCommandEvent with an
 * AlignCommandKeys value naming its own alignment, and then runs the base alignment, so
 * subscribers act before it happens. Each is enabled only while the DrawingView it was built with
 * has a controlling object with a non-null target and the base command is also enabled.
 * AlignCommandEventArgs carries that key to handlers.
 */
namespace Jalvirio.Diagramer.Application.Diagram.Commands
{
  using System;
  using Nevron.Diagram.WinForm.Commands;
  using Jalvirio.Diagramer.Resources;

  /// <summary>
  /// Keeps the DrawingView passed to the constructor and reports AlignCommandKeys.Bottoms before
  /// aligning. The view must not be null, because Enabled dereferences it on every query.
  /// </summary>
  public class AlignBottomCommand : NAlignBottomsCommand
  {
    /// <summary>
    /// Raised before the base alignment runs. Nothing is raised when there are no subscribers.
    /// </summary>
    public event EventHandler<AlignCommandEventArgs> OnBeforeAlignCommandEvent;

    public AlignBottomCommand(DrawingView view)
    {
      this.View = view;
    }

    public override void Execute()
    {
      // Raised before base.Execute, so a handler that throws stops the call, and the base
      // alignment never runs.
      this.FireOnBeforeAlignBottomsEvent(AlignCommandKeys.Bottoms);
      base.Execute();
    }

    public override bool Enabled
    {
      get
      {
        // The order of the checks matters: Controlling is tested for null before Target is read,
        // and base.Enabled is consulted only when both exist.
        return this.View.Controlling != null && this.View.Controlling.Target != null && base.Enabled;
      }
    }

    public override string Text
    {
      get
      {
        return Strings.MenuAlignBottom;
      }
    }

    public override string TooltipText
    {
      get
      {
        return Strings.MenuAlignBottom;
      }
    }

    public DrawingView View { get; private set; }

    /// <summary>
    /// Builds a new AlignCommandEventArgs for each raise and passes this command as the sender.
    /// </summary>
    private void FireOnBeforeAlignBottomsEvent(AlignCommandKeys key)
    {
      if(this.OnBeforeAlignCommandEvent != null)
      {
        this.OnBeforeAlignCommandEvent(this, new AlignCommandEventArgs(key));
      }
    }
  }

  /// <summary>
  /// Same pattern as AlignBottomCommand, reporting AlignCommandKeys.Centers to handlers.
  /// </summary>
  public class AlignCenterCommand : NAlignCentersCommand
  {
    public event EventHandler<AlignCommandEventArgs> OnBeforeAlignCommandEvent;

    public AlignCenterCommand(DrawingView view)
    {
      this.View = view;
    }

    public override void Execute()
    {
      // Despite the method name, the key passed here is Centers, and that is what handlers
      // receive.
      this.FireOnBeforeAlignBottomsEvent(AlignCommandKeys.Centers);
      base.Execute();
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
        return Strings.MenuAlignCenter;
      }
    }

    public override string TooltipText
    {
      get
      {
        return Strings.MenuAlignCenter;
      }
    }

    public DrawingView View { get; private set; }

    private void FireOnBeforeAlignBottomsEvent(AlignCommandKeys key)
    {
      if(this.OnBeforeAlignCommandEvent != null)
      {
        this.OnBeforeAlignCommandEvent(this, new AlignCommandEventArgs(key));
      }
    }
  }

  /// <summary>
  /// Same pattern, reporting AlignCommandKeys.Lefts. Its Enabled rule is identical to the other
  /// align commands.
  /// </summary>
  public class AlignLeftCommand : NAlignLeftsCommand
  {
    public event EventHandler<AlignCommandEventArgs> OnBeforeAlignCommandEvent;

    public AlignLeftCommand(DrawingView view)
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

    public override void Execute()
    {
      this.FireOnBeforeAlignBottomsEvent(AlignCommandKeys.Lefts);
      base.Execute();
    }

    public override string Text
    {
      get
      {
        return Strings.MenuAlignLeft;
      }
    }

    public override string TooltipText
    {
      get
      {
        return Strings.MenuAlignLeft;
      }
    }

    public DrawingView View { get; private set; }

    private void FireOnBeforeAlignBottomsEvent(AlignCommandKeys key)
    {
      if(this.OnBeforeAlignCommandEvent != null)
      {
        this.OnBeforeAlignCommandEvent(this, new AlignCommandEventArgs(key));
      }
    }
  }

  /// <summary>
  /// Same pattern, reporting AlignCommandKeys.Rights before the base alignment.
  /// </summary>
  public class AlignRightCommand : NAlignRightsCommand
  {
    public event EventHandler<AlignCommandEventArgs> OnBeforeAlignCommandEvent;

    public AlignRightCommand(DrawingView view)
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

    public override void Execute()
    {
      this.FireOnBeforeAlignBottomsEvent(AlignCommandKeys.Rights);
      base.Execute();
    }

    public override string Text
    {
      get
      {
        return Strings.MenuAlignRight;
      }
    }

    public override string TooltipText
    {
      get
      {
        return Strings.MenuAlignRight;
      }
    }

    public DrawingView View { get; private set; }

    private void FireOnBeforeAlignBottomsEvent(AlignCommandKeys key)
    {
      if(this.OnBeforeAlignCommandEvent != null)
      {
        this.OnBeforeAlignCommandEvent(this, new AlignCommandEventArgs(key));
      }
    }
  }

  /// <summary>
  /// Same pattern, reporting AlignCommandKeys.Middles before the base alignment.
  /// </summary>
  public class AlignMiddleCommand : NAlignMiddlesCommand
  {
    public event EventHandler<AlignCommandEventArgs> OnBeforeAlignCommandEvent;

    public AlignMiddleCommand(DrawingView view)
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

    public override void Execute()
    {
      this.FireOnBeforeAlignBottomsEvent(AlignCommandKeys.Middles);
      base.Execute();
    }

    public override string Text
    {
      get
      {
        return Strings.MenuAlignMiddle;
      }
    }

    public override string TooltipText
    {
      get
      {
        return Strings.MenuAlignMiddle;
      }
    }

    public DrawingView View { get; private set; }

    private void FireOnBeforeAlignBottomsEvent(AlignCommandKeys key)
    {
      if(this.OnBeforeAlignCommandEvent != null)
      {
        this.OnBeforeAlignCommandEvent(this, new AlignCommandEventArgs(key));
      }
    }
  }

  /// <summary>
  /// Same pattern, reporting AlignCommandKeys.Tops before the base alignment.
  /// </summary>
  public class AlignTopCommand : NAlignTopsCommand
  {
    public event EventHandler<AlignCommandEventArgs> OnBeforeAlignCommandEvent;

    public AlignTopCommand(DrawingView view)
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

    public override void Execute()
    {
      this.FireOnBeforeAlignBottomsEvent(AlignCommandKeys.Tops);
      base.Execute();
    }

    public override string Text
    {
      get
      {
        return Strings.MenuAlignTop;
      }
    }

    public override string TooltipText
    {
      get
      {
        return Strings.MenuAlignTop;
      }
    }

    public DrawingView View { get; private set; }

    private void FireOnBeforeAlignBottomsEvent(AlignCommandKeys key)
    {
      if(this.OnBeforeAlignCommandEvent != null)
      {
        this.OnBeforeAlignCommandEvent(this, new AlignCommandEventArgs(key));
      }
    }
  }

  /// <summary>
  /// Event data for the align commands. Key is set once in the constructor and is read-only to
  /// handlers.
  /// </summary>
  public class AlignCommandEventArgs : EventArgs
  {
    public AlignCommandEventArgs(AlignCommandKeys key)
    {
      this.Key = key;
    }

    public AlignCommandKeys Key { get; private set; }
  }
}
