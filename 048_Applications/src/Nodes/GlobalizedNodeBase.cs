/*
 * Base model for drawing shapes. It stores place, size, z order, colours, text and Id, raises
 * OnPropertyChanged from each setter unless an update bracket is open, and serializes these fields
 * by name. A new node gets a fresh Uuid and is visible; copies also get a new Uuid and keep Id at
 * 0, while deserialization restores both. As ICustomTypeDescriptor it forwards most queries to
 * TypeDescriptor, and it replaces the property list with GlobalizedPropertyDescriptor wrappers
 * sorted by display order, built once and cached per instance.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization;
using Jalvirio.Diagramer.Interfaces;

namespace Jalvirio.Diagramer.Application.Nodes
{
    /// <summary>
    /// Base of the node models behind the shapes of a drawing: place, size, colours and text, a change event for each,
    /// and a type descriptor that shows the properties with their localized names in the property grid.
    /// </summary>
    [Serializable]
    public abstract class GlobalizedNodeBase : INode, ICustomTypeDescriptor
    {
        /// <summary>
        /// Filled on the first GetProperties call; it is not serialized, so a deserialized node
        /// builds it again.
        /// </summary>
        [NonSerialized]
        private PropertyDescriptorCollection globalizedProps;
        /// <summary>
        /// Nesting depth of BeginUpdate; it is not serialized, so a deserialized node starts at 0
        /// with events enabled.
        /// </summary>
        [NonSerialized]
        private int updateCount;
        private float x;
        private float y;
        private string text;
        private float width;
        private float height;
        private int zOrder;
        private Color background;
        private Color border;
        private int id;

        /// <summary>
        /// The field target keeps subscribers out of the serialized object graph.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler<NodePropertyChangeArgs> OnPropertyChanged;

        protected GlobalizedNodeBase()
        {
            // Each node, including every clone, gets its own identity here.
            Uuid = Guid.NewGuid();
            Visible = true;
        }

        protected GlobalizedNodeBase(ITarget target)
            : this()
        {
            Target = target;
        }

        protected GlobalizedNodeBase(GlobalizedNodeBase orig)
            : this(orig.Target)
        {
            // Id and Uuid are not copied: the clone keeps the new Uuid from the base constructor
            // and an Id of 0 until one is set.
            x = orig.x;
            y = orig.y;
            text = orig.text;
            width = orig.width;
            height = orig.height;
            zOrder = orig.zOrder;
            background = orig.background;
            border = orig.border;
            Visible = orig.Visible;
        }

        protected GlobalizedNodeBase(SerializationInfo info, StreamingContext context)
        {
            // Target is not part of the serialized data and stays null after deserialization; the
            // key names here must match those written by GetObjectData.
            Uuid = (Guid)info.GetValue("Uuid", typeof(Guid));
            id = info.GetInt32("Id");
            x = info.GetSingle("X");
            y = info.GetSingle("Y");
            text = info.GetString("Text");
            width = info.GetSingle("Width");
            height = info.GetSingle("Height");
            zOrder = info.GetInt32("ZOrder");
            // Colours are stored as ARGB ints. FromArgb restores the value but not a named colour,
            // so Color.Black comes back unnamed and not Equal to Color.Black, though its ARGB
            // matches.
            background = Color.FromArgb(info.GetInt32("Background"));
            border = Color.FromArgb(info.GetInt32("Border"));
            Visible = info.GetBoolean("Visible");
        }

        [Browsable(false)]
        public ITarget Target { get; private set; }

        [GlobalizedProperty("NodeBaseXName", "NodeBaseXDescription", "DocumentCommonCategory", 1)]
        public float X
        {
            get { return x; }
            set
            {
                x = value;
                // The event carries X truncated to int, so 12.7 is reported as 12 while the field
                // keeps 12.7; Y does the same, whereas Width and Height pass the float.
                FireOnProperyChangedEvent(new NodePropertyChangeArgs(NodePropertyChangeKeys.X, Uuid, (int)value));
            }
        }

        [GlobalizedProperty("NodeBaseYName", "NodeBaseYDescription", "DocumentCommonCategory", 2)]
        public float Y
        {
            get { return y; }
            set
            {
                y = value;
                FireOnProperyChangedEvent(new NodePropertyChangeArgs(NodePropertyChangeKeys.Y, Uuid, (int)value));
            }
        }

        [GlobalizedProperty("NodeBaseTextName", "NodeBaseTextDescription", "DocumentCommonCategory", 5)]
        public string Text
        {
            get { return text; }
            set
            {
                text = value;
                FireOnProperyChangedEvent(new NodePropertyChangeArgs(NodePropertyChangeKeys.Text, Uuid, value));
            }
        }

        [Browsable(false)]
        public abstract string Tooltip { get; }

        public abstract string Name { get; }

        [Browsable(false)]
        public abstract string Description { get; }

        /// <summary>
        /// Read-only and shown last in the grid, with display order 21.
        /// </summary>
        [GlobalizedProperty("NodeBaseGuidName", "NodeBaseGuidDescription", "DocumentCommonCategory", 21)]
        [ReadOnly(true)]
        public Guid Uuid { get; private set; }

        [GlobalizedProperty("NodeBaseWidthName", "NodeBaseWidthDescription", "DocumentCommonCategory", 3)]
        public float Width
        {
            get { return width; }
            set
            {
                width = value;
                FireOnProperyChangedEvent(new NodePropertyChangeArgs(NodePropertyChangeKeys.Width, Uuid, value));
            }
        }

        [GlobalizedProperty("NodeBaseHeightName", "NodeBaseHeightDescription", "DocumentCommonCategory", 4)]
        public float Height
        {
            get { return height; }
            set
            {
                height = value;
                FireOnProperyChangedEvent(new NodePropertyChangeArgs(NodePropertyChangeKeys.Height, Uuid, value));
            }
        }

        [GlobalizedProperty("NodeBaseZOrderName", "NodeBaseZOrderDescription", "DocumentCommonCategory", 6)]
        public int ZOrder
        {
            get { return zOrder; }
            set
            {
                zOrder = value;
                FireOnProperyChangedEvent(new NodePropertyChangeArgs(NodePropertyChangeKeys.ZOrder, Uuid, value));
            }
        }

        /// <summary>
        /// Unlike the other properties, its setter raises no change event.
        /// </summary>
        [Browsable(false)]
        public bool Visible { get; set; }

        [GlobalizedProperty("NodeBaseFillColorName", "NodeBaseFillColorDescription", "DocumentCommonCategory", 7)]
        public Color Background
        {
            get { return background; }
            set
            {
                background = value;
                FireOnProperyChangedEvent(new NodePropertyChangeArgs(NodePropertyChangeKeys.Background, Uuid, value));
            }
        }

        [GlobalizedProperty("NodeBaseBorderColorName", "NodeBaseBorderColorDescription", "DocumentCommonCategory", 8)]
        public Color Border
        {
            get { return border; }
            set
            {
                border = value;
                FireOnProperyChangedEvent(new NodePropertyChangeArgs(NodePropertyChangeKeys.Border, Uuid, value));
            }
        }

        /// <summary>
        /// Hidden from the grid, yet setting it raises a change event; the Name of derived nodes
        /// includes this value.
        /// </summary>
        [Browsable(false)]
        public int Id
        {
            get { return id; }
            set
            {
                id = value;
                FireOnProperyChangedEvent(new NodePropertyChangeArgs(NodePropertyChangeKeys.Id, Uuid, value));
            }
        }

        /// <summary>Changes made until <see cref="EndUpdate"/> raise no event.</summary>
        public void BeginUpdate()
        {
            // Calls nest: two BeginUpdate calls need two EndUpdate calls before events flow again,
            // and changes made in between are not replayed afterwards.
            updateCount++;
        }

        public void EndUpdate()
        {
            // The guard stops an unmatched EndUpdate from driving the count negative, which would
            // keep updateCount from returning to 0 and so block events.
            if (updateCount > 0)
                updateCount--;
        }

        protected void FireOnProperyChangedEvent(NodePropertyChangeArgs args)
        {
            // Suppressed while any update bracket is open, and skipped when nothing is subscribed.
            if (updateCount == 0 && OnPropertyChanged != null)
                OnPropertyChanged(this, args);
        }

        public abstract object Clone();

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Target is not written; each key here must match the one read back by the
            // serialization constructor.
            info.AddValue("Uuid", Uuid);
            info.AddValue("Id", id);
            info.AddValue("X", x);
            info.AddValue("Y", y);
            info.AddValue("Text", text);
            info.AddValue("Width", width);
            info.AddValue("Height", height);
            info.AddValue("ZOrder", zOrder);
            info.AddValue("Background", background.ToArgb());
            info.AddValue("Border", border.ToArgb());
            info.AddValue("Visible", Visible);
        }

        #region ICustomTypeDescriptor Members

        public string GetClassName()
        {
            // Passing true bypasses custom type descriptors, so these queries reach the reflected
            // metadata instead of calling back into this descriptor.
            return TypeDescriptor.GetClassName(this, true);
        }

        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }

        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        /// <summary>The browsable properties that carry a <see cref="GlobalizedPropertyAttribute"/>, in their display order.</summary>
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // Built once per instance; later calls return the first result and ignore their
            // attributes argument.
            if (globalizedProps == null)
            {
                var origProps = attributes == null
                                    ? TypeDescriptor.GetProperties(this, true)
                                    : TypeDescriptor.GetProperties(this, attributes, true);
                // The IsBrowsable filter removes Target, Visible, Id, Tooltip and Description, and
                // wrappers whose DisplayOrder is int.MaxValue are dropped. Example: Name (0), X
                // (1), Y (2), Width (3), Height (4) and Text (5) come before the colours, and Uuid
                // (21) ends the list.
                var props = origProps.OfType<PropertyDescriptor>()
                                     .Where(p => p.IsBrowsable)
                                     .Select(p => new GlobalizedPropertyDescriptor(p))
                                     .Where(p => p.DisplayOrder < int.MaxValue)
                                     .OrderBy(p => p.DisplayOrder)
                                     .ToArray();
                globalizedProps = new PropertyDescriptorCollection(props);
            }
            return globalizedProps;
        }

        public PropertyDescriptorCollection GetProperties()
        {
            return GetProperties(null);
        }

        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            // The node itself owns every property the descriptors expose, so the grid edits this
            // instance directly.
            return this;
        }

        #endregion
    }
}
