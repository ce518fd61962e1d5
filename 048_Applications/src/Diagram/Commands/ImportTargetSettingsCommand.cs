using System;
using System.IO;
using Jalvirio.Diagramer.Interfaces;
using Nevron.Diagram.WinForm.Commands;
using Nevron.GraphicsCore;
using Jalvirio.Diagramer.Branding;
using Jalvirio.Diagramer.Application.Diagram.Targets;
using Jalvirio.Diagramer.Resources;


namespace Jalvirio.Diagramer.Application.Diagram.Commands
{
  /// <summary>
  /// An event executed when the <see cref="NFlashExportCommand">Target's</see> source files are imported. 
  /// </summary>
  public class ImportTargetSettingsCommand : NFlashExportCommand, IUpdateDocumentCommand
  {
    private const float MaxDx = 0.01f;
    private const float MaxDY = 0.01f;

    private EventHandler<TargetSettingsImportEventArgs> onTargetSettingsImportFinishedEvent;

    /// <summary>
    /// An event to acceppt the import of target settings changes.
    /// </summary>
    public event EventHandler<TargetSettingsImportEventArgs> OnTargetSettingsImportFinishedEvent
    {
      add { onTargetSettingsImportFinishedEvent += value; }
      remove { onTargetSettingsImportFinishedEvent -= value; }
    }
    private readonly NCustomImageList imageList;
    /// <summary>
    /// The constructor.
    /// </summary>
    /// <param name="controller">The controller.</param>
    /// <param name="document">The document corresponding to a project. This implements the project</param>
    public ImportTargetSettingsCommand(IController controller, DrawingDocument document)
    {
      Helper = new TargetSettingsCommandHelper(document);
      imageList = new NCustomImageList(Brandix.TargetNodeImport, new NSize(16, 16));
      Controller = controller as Controller;
    }

    /// <summary>
    /// The update method.
    /// </summary>
    /// <param name="document">Updates the document.</param>
    public void UpdateDocument(object document)
    {
      Helper.UpdateDocument(document);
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
    
    private void FireOnTargetSettingsExportedFinishedEvent(DrawingDocument document)
    {
      if (onTargetSettingsImportFinishedEvent != null)
        onTargetSettingsImportFinishedEvent(this, new TargetSettingsImportEventArgs(document));

    }

    /// <summary>
    /// The execute.
    /// </summary>
    public override void Execute()
    {
      string defaultDir = string.IsNullOrEmpty(Model.ImportFilePath) && !string.IsNullOrEmpty(Model.ExportFilePath)
                          ? Model.ExportFilePath
                          : Model.ImportFilePath;

      string path = Helper.GetFilePathExplorer(defaultDir, Strings.TargetSettingsImportBrowserDialogTitle, Strings.TargetSettingsPathDialogFilter);
      if (string.IsNullOrEmpty(path))
        return;

      Model.ImportFilePath = Path.GetDirectoryName(path);

      TargetBaseSettingsAccess targetAccess = new TargetBaseSettingsAccess(Controller.Target);
      if (targetAccess.Import(path))
      {
        // Добавяме нодовете във файла, в документа
        Helper.Document.AddTargetNodes(targetAccess.Nodes, MaxDx, MaxDY);
      }

      string imagePath;
      if (targetAccess.ExistsImageFile(path, out imagePath))
      {
        Helper.Document.SetBackgroundImage(imagePath, Controller.View);
        Helper.Document.Initialize();
      }

      FireOnTargetSettingsExportedFinishedEvent(Helper.Document);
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
      get { return string.Format(Strings.TargetSettingsImportMenuName, string.Format("*.{0}", "INI".ToLower())); }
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
  /// An event arg for a request, which has to be thrown as a <see cref="ImportTargetSettingsCommand">import target setting request</see> is issued.
  /// </summary>
  public class TargetSettingsImportEventArgs : EventArgs
  {
    /// <summary>
    /// The constructor.
    /// </summary>
    /// <param name="document">The document influenced by this request.</param>
    public TargetSettingsImportEventArgs(DrawingDocument document)
    {
      Document = document;
    }

    /// <summary>
    /// The drawing document.
    /// </summary>
    public DrawingDocument Document
    {
      get; private set;
    }

  }
}
