namespace Jalvirio.Diagramer.Application.Diagram.Commands
{
    /// <summary>
    /// The align commands, named in the event raised before a command aligns the selection.
    /// </summary>
    public enum AlignCommandKeys
    {
        Lefts,
        Centers,
        Rights,
        Tops,
        Middles,
        Bottoms
    }
}
