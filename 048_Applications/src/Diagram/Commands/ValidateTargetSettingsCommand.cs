using System;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using Nevron.Diagram.WinForm.Commands;
using Nevron.GraphicsCore;
using Jalvirio.Diagramer.Interfaces;
using Jalvirio.Diagramer.Branding;
using Jalvirio.Diagramer.Resources;
using Jalvirio.Diagramer.Application.Diagram.Targets;
using Jalvirio.Diagramer.Application.View.Targets;


namespace Jalvirio.Diagramer.Application.Diagram.Commands
{
  /// <summary>
  /// An event executed when a <see cref="NSilverlightExportCommand">target</see> has to be validated.
  /// This command returns the problems of the <see cref="NSilverlightExportCommand">target</see> settings.
  /// </summary>
  public class ValidateTargetSettingsCommand : NSilverlightExportCommand, IUpdateDocumentCommand
  {
    private EventHandler<TargetSettingsValidateEventArgs> onTargetSettingsValidateFinishedEvent;
    /// <summary>
    /// An event to acceppt the validating of target settings.
    /// </summary>
    public event EventHandler<TargetSettingsValidateEventArgs> OnTargetSettingsValidateFinishedEvent
    {
      add { onTargetSettingsValidateFinishedEvent += value; }
      remove { onTargetSettingsValidateFinishedEvent -= value; }
    }
    private readonly NCustomImageList imageList;
    /// <summary>
    /// The target settings's constructor.
    /// </summary>
    /// <param name="controller">The controller.</param>
    /// <param name="document">The document corresponding to a project. This implements the project</param>
    public ValidateTargetSettingsCommand(IController controller, DrawingDocument document)
    {
      Helper = new TargetSettingsCommandHelper(document);
      imageList = new NCustomImageList(Brandix.TargetNodeValidate, new NSize(16, 16));
      Controller = controller as Controller;

      
    }
    /// <summary>
    /// The target settings helper.
    /// </summary>
    private TargetSettingsCommandHelper Helper
    {
      get; set;
    }



    /// <summary>
    /// The controller.
    /// </summary>
    private Controller Controller
    {
      get; set;
    }

    /// <summary>
    /// The model.
    /// </summary>
    private IModel Model
    {
      get { return Controller.Model; }
    }

    private void FireOnTargetSettingsValidateFinishedEvent(DrawingDocument document, bool areSettingsAvailable, bool areSettingsDirty)
    {
      if (onTargetSettingsValidateFinishedEvent != null)
        onTargetSettingsValidateFinishedEvent(this, new TargetSettingsValidateEventArgs(document, areSettingsAvailable, areSettingsDirty));
    }


    /// <summary>
    /// The update method. Updates the document.
    /// </summary>
    /// <param name="document">The document.</param>
    public void UpdateDocument(object document)
    {
      Helper.UpdateDocument(document);
    }


    /// <summary>
    /// The execute.
    /// </summary>
    public override void Execute()
    {
      string defaultDir = string.IsNullOrEmpty(Model.ImportFilePath) && !string.IsNullOrEmpty(Model.ExportFilePath)
                      ? Model.ExportFilePath
                      : Model.ImportFilePath;

      string path = Helper.GetFilePathExplorer(defaultDir, Strings.TargetSettingsValidateBrowserDialogTitle, Strings.TargetSettingsPathDialogFilter);
      if (string.IsNullOrEmpty(path))
        return;

      Model.ImportFilePath = Path.GetDirectoryName(path);

      TargetBaseSettingsAccess targetAccess = new TargetBaseSettingsAccess(Controller.Target);
      bool isDirty;
      Dictionary<string, string> escapedSequences;
      List<ITargetValidationResult> problems = targetAccess.Validate(path, out isDirty, out escapedSequences);

      if (problems.Count > 0)
      {
        TargetSettingsValidationDialog targetValidationDialog = new TargetSettingsValidationDialog(Controller.Target, problems, path, escapedSequences);
        targetValidationDialog.ShowDialog();
      }
      else
      {
        MessageBox.Show(string.Format(Strings.NoTargetSettingsAvailable, path), Strings.Warning, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
      }

      FireOnTargetSettingsValidateFinishedEvent(Helper.Document, problems.Count > 0, isDirty);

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
      get { return string.Format(Strings.TargetSettingsValidateMenuName, string.Format("*.{0}", "INI".ToLower())); }
    }

    /// <summary>
    /// The tool tip text property
    /// </summary>
    public override string TooltipText
    {
      get { return Strings.MenuItemProjectNew; }
    }


    public override Boolean GetImageInfo(out NCustomImageList images, out Int32 imageIndex)
    {
      images = imageList;
      imageIndex = 0;
      return true;
    }

  }


  /// <summary>
  /// An event arg for a request, which has to be thrown as a <see cref="ValidateTargetSettingsCommand">target grobal settings request command</see> is issued.
  /// </summary>
  public class TargetSettingsValidateEventArgs : EventArgs
  {
    /// <summary>
    /// The constructor.
    /// </summary>
    /// <param name="document">The document influenced by this request.</param>
    /// <param name="areSettingsAvailable"> This parameter is indexed as true value if <paramref name="document"/> contain at least one target setting problem. </param>
    /// <param name="areSettingsDirty"> This parameter is indexed as true value if <paramref name="document"/> is dirty (some of the settings changed.).</param>
    public TargetSettingsValidateEventArgs(DrawingDocument document, bool areSettingsAvailable, bool areSettingsDirty)
    {
      Document = document;
      AreSettingsAvailable = areSettingsAvailable;
      AreSettingsDirty = areSettingsDirty;
    }

    /// <summary>
    /// The drawing document.
    /// </summary>
    public DrawingDocument Document
    {
      get; private set;
    }
    
    /// <summary>
    /// This property indicates if the document  is dirty or not.
    /// </summary>
    public bool AreSettingsDirty
    {
      get; private set;
    }

    /// <summary>
    /// This property indicates if the document contains at leat one setting problem or not.
    /// </summary>
    public bool AreSettingsAvailable
    {
      get; private set;
    }


  }
}
