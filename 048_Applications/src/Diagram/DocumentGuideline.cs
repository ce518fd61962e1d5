namespace Jalvirio.Diagramer.Application.Diagram
{
    using System.Drawing;

    using Jalvirio.Diagramer.Interfaces;

    /// <summary>
    /// Represents document guideline which is presented using DocumentLine in document content.
    /// </summary>
    public class DocumentGuideline : IDocumentGuideline
    {
        #region Constructor

        public DocumentGuideline(Color color, int location, bool isHorizontal, uint width)
        {
            this.IsHorizontal = isHorizontal;
            this.Color = color;
            // shifting - because start point is for example middle of line
            this.Location = location - (int)(width / 2U);
            this.Width = width;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Define color of a guideline
        /// </summary>
        public Color Color { get; private set; }

        /// <summary>
        /// View coordinate position of a guideline
        /// </summary>
        public int Location { get; private set; }

        /// <summary>
        /// Whether represents horizontal guideline
        /// </summary>
        public bool IsHorizontal { get; private set; }

        /// <summary>
        /// Width of a guideline
        /// </summary>
        public uint Width { get; private set; }

        #endregion
    }
}
