/*
 * A toolbar check-button command that switches the diagram controller to the image-node tool and
 * shows as checked while that tool is enabled. Both Execute and Checked first make sure the
 * commander, view, controller and tool set all exist. Its icon comes from a single 16x16 image
 * list.
 */
using System;
using Nevron.Diagram;
using Nevron.Diagram.WinForm.Commands;
using Nevron.GraphicsCore;
using Jalvirio.Diagramer.Branding;
using Jalvirio.Diagramer.Application.Diagram.Tools;
using Jalvirio.Diagramer.Application.View;

namespace Jalvirio.Diagramer.Application.Diagram.Commands
{
  public class ImageNodeCommand : NDiagramCheckButtonCommand
  {
    /// <summary>
    /// Created once in the constructor; GetImageInfo returns this list with index 0 every time.
    /// </summary>
    private readonly NCustomImageList imageList;
    private MainForm mainForm;

    public static readonly string CommandName = typeof(ImageNodeCommand).Name;

    public const int CommandId = 174;

    public ImageNodeCommand(MainForm mainForm)
      : base(5, CommandId, "Ida", "Ida")
    {
      imageList = new NCustomImageList(Brandix.device2, new NSize(16, 16));

      this.mainForm = mainForm;
    }

    public override Boolean Checked
    { 
      get 
      {
        // If any link in the chain is missing, the button reads as unchecked instead of throwing.
        if (Commander == null || Commander.View == null || Commander.View.Controller == null || Commander.View.Controller.Tools == null) return false;
        return Commander.View.Controller.Tools.IsToolEnabled(ImageNodeTool.ToolName);
      }
    }

    public override void Execute()
    {
      if (Commander == null || Commander.View == null || Commander.View.Controller == null || Commander.View.Controller.Tools == null) return;
      // The tool is enabled through the tool set before it is fetched by name and activated.
      Commander.View.Controller.Tools.SingleEnableTool(ImageNodeTool.ToolName);
      Commander.View.Controller.Tools.GetToolByName(ImageNodeTool.ToolName).Activate();
    }

    public override string Text
    {
      get { return "Image Tool Command"; }
    }

    public override Boolean Enabled
    {
      // Always enabled, even with no view or controller; Execute then simply returns.
      get { return true; }
    }

    public override Boolean GetImageInfo(out NCustomImageList images, out Int32 imageIndex)
    {
      images = imageList;
      imageIndex = 0;
      return true;
    }

  }
}
