using System;

namespace Jalvirio.Diagramer.Interfaces
{
    public interface IDocument : ICloneable , IEquatable<IDocument>
    {
        /// <summary>
        /// OnDocumentPropertyChangeEvent
        /// </summary>
        event EventHandler<DocumentPropertyChangeArgs> OnDocumentPropertyChangeEvent;

        /// <summary>
        /// Gets or sets the target adapter
        /// </summary>
        ITarget Target { set; get; }
        /// <summary>
        /// Gets Model
        /// </summary>
        IModel Model { get; }
        /// <summary>
        /// Gets width of the document
        /// </summary>
        int Width { get; }
        /// <summary>
        /// Gets height of the document
        /// </summary>
        int Height { get; }
        /// <summary>
        /// Gets name of the document
        /// </summary>
        String Name { get; }
        /// <summary>
        /// returns true if the Horizontal Guidelines are visible
        /// </summary>
        bool AreHorizontalGuidelinesVisible { get; }
        /// <summary>
        /// return true if the border are visible
        /// </summary>
        bool IsBorderVisible { get; }
    }
}
