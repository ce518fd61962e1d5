/*
 * Presents a document's properties to designers and property grids through ICustomTypeDescriptor.
 * Most members pass straight to TypeDescriptor for this instance. GetProperties wraps each
 * property in GlobalizedPropertyDescriptor, drops those whose DisplayOrder is int.MaxValue, sorts
 * the rest by DisplayOrder, and caches the result in a field.
 */
namespace Jalvirio.Diagramer.Application.Diagram
{
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.Serialization;

    using Resources;

    [Serializable]
    public abstract class GlobalizedDocumentBase : ICustomTypeDescriptor
    {
        /// <summary>
        /// Built on the first GetProperties call and reused on every later call.
        /// </summary>
        private PropertyDescriptorCollection globalizedProps;

        #region Methods

        protected GlobalizedDocumentBase()
        {
        }

        protected GlobalizedDocumentBase(GlobalizedDocumentBase orig)
        {
        }

        protected GlobalizedDocumentBase(SerializationInfo info, StreamingContext context)
        {
        }
        #endregion

        #region ICustomTypeDescriptor Members

        public string GetClassName()
        {
            // Passing true makes TypeDescriptor skip this instance's own ICustomTypeDescriptor, so
            // it reads the reflected metadata instead of calling back into these methods.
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

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // Once the cache is set, later calls return it whatever attributes they pass, so the
            // first call's filter decides the result.
            if (this.globalizedProps == null)
            {
                PropertyDescriptorCollection origProps;

                if (attributes == null)
                {
                    origProps = TypeDescriptor.GetProperties(this, true);
                }
                else
                {
                    origProps = TypeDescriptor.GetProperties(this, attributes, true);
                }

                PropertyDescriptor[] props = new PropertyDescriptor[origProps.Count];

                // Example: DisplayOrders 2, int.MaxValue and 1 give the properties ordered 1 then
                // 2, and the int.MaxValue one is left out.
                var globalizedQuery =
                    from prop in origProps.OfType<PropertyDescriptor>() 
                    let globalProp = new GlobalizedPropertyDescriptor(prop) 
                    where globalProp.DisplayOrder < int.MaxValue
                    orderby globalProp.DisplayOrder
                    select globalProp;

                int index = 0;
                foreach (var pd in globalizedQuery)
                {
                    props[index++] = pd;
                }

                // The array was sized for every original property. Take(index) trims it to the
                // count kept, which is 2 in the example above.
                this.globalizedProps = new PropertyDescriptorCollection(props.Take(index).ToArray());
            }
            return this.globalizedProps;
        }


        public PropertyDescriptorCollection GetProperties()
        {
            // A null filter takes the unfiltered branch above.
            return this.GetProperties(null);
        }

        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            // Every descriptor's owner is this document itself.
            return this;
        }
    }
    #endregion
}
