using System;
using System.Windows.Forms;
using Nevron.Diagram.WinForm.Commands;
using Nevron.GraphicsCore;
using Jalvirio.Diagramer.Resources;
using Jalvirio.Diagramer.Interfaces;
using Jalvirio.Diagramer.Application.View.Targets;
using Jalvirio.Diagramer.Branding;


namespace Jalvirio.Diagramer.Application.Diagram.Commands
{
  /// <summary>
  /// An event executed when a <see cref="TargetGlobalSettingsCommand">Target global settings</see> were viewed. 
  /// </summary>
  public class TargetGlobalSettingsCommand : NImageExportCommand
  {
    private EventHandler<TargetGlobalSettingsEventArgs> onTargetGlobalSettingsChangedEvent;

    /// <summary>
    /// An event to acceppt the view of aTarget's global settings.
    /// </summary>
    public event EventHandler<TargetGlobalSettingsEventArgs> OnTargetGlobalSettingsChangedEvent
    {
      add { onTargetGlobalSettingsChangedEvent += value; }
      remove { onTargetGlobalSettingsChangedEvent -= value; }
    }

    private readonly NCustomImageList imageList;

    /// <summary>
    /// The constructor.
    /// </summary>
    public TargetGlobalSettingsCommand(IController controller)
    {
      imageList = new NCustomImageList(Brandix.TargetGlobalSettings, new NSize(16, 16));

      Controller = controller as Controller;
    }

    /// <summary>
    /// The <see cref="Controller"/>.
    /// </summary>
    private Controller Controller
    {
      get; set;
    }

    private void FireOnTargetSettingsExportedFinishedEvent(ITarget target)
    {
      if (onTargetGlobalSettingsChangedEvent != null)
        onTargetGlobalSettingsChangedEvent(this, new TargetGlobalSettingsEventArgs(target));
    }

    /// <summary>
    /// The execute.
    /// </summary>
    public override void Execute()
    {
      TargetGlobalSettingsDialog dialog = new TargetGlobalSettingsDialog(Controller.Target, Controller.Model, true);
      if (DialogResult.OK == dialog.ShowDialog())
      {
        FireOnTargetSettingsExportedFinishedEvent(dialog.Target);
      }
    }

    /// <summary>
    /// The enabled property.
    /// </summary>
    public override bool Enabled
    {
      get { return ((DrawingView)Commander.View).Controlling != null && ((DrawingView)Commander.View).Controlling.Target != null; }
    }

    /// <summary>
    /// The text property.
    /// </summary>
    public override string Text
    {
      get { return Strings.TargetGlobalSettingsCommandText; }
    }

    /// <summary>
    /// The tool tip text property
    /// </summary>
    public override string TooltipText
    {
      get { return Text; }
    }


    public override Boolean GetImageInfo(out NCustomImageList images, out Int32 imageIndex)
    {
      images = imageList;
      imageIndex = 0;
      return true;
    }
  }


  /// <summary>
  /// An event arg for a request, which has to be thrown as a <see cref="TargetGlobalSettingsCommand">Target global setting request</see> is issued.
  /// </summary>
  public class TargetGlobalSettingsEventArgs : EventArgs
  {
    /// <summary>
    /// The constructor.
    /// </summary>
    /// <param name="target">The target influenced by this request.</param>
    public TargetGlobalSettingsEventArgs(ITarget target)
    {
      Target = target;
    }

    /// <summary>
    /// The target.
    /// </summary>
    public ITarget Target
    {
      get; private set;
    }

  }
}
