using System;
using System.Windows.Forms;
using Nevron.Diagram.WinForm.Commands;
using Nevron.GraphicsCore;
using Jalvirio.Diagramer.Interfaces;
using Jalvirio.Diagramer.Resources;
using Jalvirio.Diagramer.Application.View;
using Jalvirio.Diagramer.Branding;

namespace Jalvirio.Diagramer.Application.Diagram.Commands
{
  /// <summary>
  /// An event executed when a <see cref="NMapImportCommand">Setting</see> was changed.
  /// </summary>
  public class SettingsCommand : NMapImportCommand
  {
    private EventHandler<SettingsCommandEventArgs> onSettingsChangedEvent;
    /// <summary>
    /// An event to acceppt the changes of a <see cref="NMapImportCommand">Setting</see> changes.
    /// </summary>
    public event EventHandler<SettingsCommandEventArgs> OnSettingsChangedEvent
    {
      add { onSettingsChangedEvent += value; }
      remove { onSettingsChangedEvent -= value; }
    }
    private readonly NCustomImageList imageList;


    /// <summary>
    /// The constructor.
    /// </summary>
    public SettingsCommand(IController controller)
    {
      Controller = controller as Controller;
      imageList = new NCustomImageList(Brandix.Settings, new NSize(16, 16));
      }

    /// <summary>
    /// The <see cref="Controller"/>.
    /// </summary>
    private Controller Controller
    {
      get; set;
    }

    /// <summary>
    /// Fires an event <see cref="SettingsCommandEventArgs">SettingsCommandEventArgs</see> as Setting was changed.
    /// </summary>
    private void FireOnSettingsChangedEvent()
    {
      if (onSettingsChangedEvent != null)
        onSettingsChangedEvent(this, new SettingsCommandEventArgs());

    }


    /// <summary>
    /// The execute.
    /// </summary>
    public override void Execute()
    {
      IModel cloneModel = (IModel)Controller.Model.Clone();
      cloneModel.BeginUpdate();

      SettingsDialog settingsDialog = new SettingsDialog(cloneModel);
      if (settingsDialog.ShowDialog() == DialogResult.OK)
      {
        Controller.Model.Update(settingsDialog.ChangeKeys, cloneModel);
      }
    }

    /// <summary>
    /// The enabled property.
    /// </summary>
    public override bool Enabled
    {
      get { return true; }
    }

    /// <summary>
    /// The text property.
    /// </summary>
    public override string Text
    {
      get { return Strings.MenuSettingsText; }
    }

    /// <summary>
    /// The tool tip text property
    /// </summary>
    public override string TooltipText
    {
      get { return Strings.MenuSettingsText; }
    }

    public override Boolean GetImageInfo(out NCustomImageList images, out Int32 imageIndex)
    {
      images = imageList;
      imageIndex = 0;
      return true;
    }
  }


  /// <summary>
  /// An event arg for a request, which has to be thrown as a <see cref="NMapImportCommand">Setting</see> changed request is raised.
  /// </summary>
  public class SettingsCommandEventArgs : EventArgs
  {
    /// <summary>
    /// The constructor.
    /// </summary>
    public SettingsCommandEventArgs()
    {
    }
  }

}
