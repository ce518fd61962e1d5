using System;
using System.Drawing;
using System.Runtime.Serialization;

namespace Jalvirio.Diagramer.Interfaces
{
    public interface INode : ICloneable , ISerializable 
    {
        ITarget Target { get; }

        /// <summary>
        /// OnPropertyChanged
        /// </summary>
        event EventHandler<NodePropertyChangeArgs> OnPropertyChanged;

        float X { get; set; }
        float Y { get; set; }
        String Text { get; set; }
        String Tooltip { get;}
        String Name { get; }
        String Description { get; }
        Guid Uuid { get ; }
        float Width { get; set; }
        float Height { get; set; }
        int ZOrder { get; set; }
        bool Visible { get; set; }
        Color Background { get; set; }
        Color Border { get; set; }
        int Id { get; set; }

        /// <summary>
        /// Begin an update of several node properties
        /// </summary>
        void BeginUpdate();

        /// <summary>
        /// End an update of several node properties
        /// </summary>
        void EndUpdate();
    }
}
