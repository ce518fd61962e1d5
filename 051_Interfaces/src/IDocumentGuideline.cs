/*
 * A read-only view of a guideline's color, location, orientation and unsigned width.
 */
using System;
using System.Drawing;

namespace Jalvirio.Diagramer.Interfaces
{
    public interface IDocumentGuideline
    {
        Color Color { get; }
        int Location { get; }
        bool IsHorizontal { get; }
        UInt32 Width { get; }
    }
}
