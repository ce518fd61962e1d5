/*
 * Overrides the library's undo command to use localized text and to build its own UI context. The
 * id, range, text, tooltip, optional shortcut and optional image are copied from the command, and
 * then the arrow and drop-down behaviour are set.
 */
namespace Jalvirio.Diagramer.Application.Diagram.Commands
{
  using Jalvirio.Diagramer.Resources;
  using Nevron.Diagram.WinForm.Commands;
  using Nevron.UI.WinForm.Controls;

  public class UndoCommand : NUndoCommand
  {
    public UndoCommand()
    {
    }

    public override object CreateUICommand()
    {
      var commandContext = new NUndoCommandContext();
      commandContext.Properties.ID = this.Id;
      commandContext.RangeID = this.RangeId;

      commandContext.Properties.Text = this.Text;
      commandContext.TooltipText = this.TooltipText;

      // A null Shortcut leaves the context's shortcut unassigned rather than overwriting it with
      // null.
      if(this.Shortcut != null)
      {
        commandContext.Properties.Shortcut = this.Shortcut;
      }

      Nevron.GraphicsCore.NCustomImageList list;
      int index;
      // The image is fetched only when GetImageInfo returns true; otherwise the context is
      // returned without an image.
      if(this.GetImageInfo(out list, out index))
      {
        commandContext.Properties.ImageInfo.Image = list.GetImage(index);
      }

      commandContext.Properties.ShowArrowStyle = ShowArrowStyle.WhenChecked;
      commandContext.Properties.DropDownBehavior = DropDownBehavior.ResetCheckedProperty;

      return commandContext;
    }

    public override string Text
    {
      get
      {
        return Strings.MenuUndoText;
      }
    }

    public override string TooltipText
    {
      get
      {
        return Strings.MenuUndoText;
      }
    }
  }
}
