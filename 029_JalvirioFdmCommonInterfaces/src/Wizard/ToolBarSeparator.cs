/*
 * Simple separator item, enabled by default with an empty description rather than null.
 */
namespace Jalvirio.Fdm.Common.Interfaces.Wizard
{
  public class ToolbarSeparator: IToolbarSeparator
  {
    public ToolbarSeparator()
    {
      Enabled = true;
      Description = string.Empty;
    }

    #region IToolbarSeparator implementation

    public bool Enabled { get; set; }
    public string Description { get; set; }

    #endregion
  }
}
