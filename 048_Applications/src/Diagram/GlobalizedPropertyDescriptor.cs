/*
 * Wraps an existing property descriptor so that a property grid shows a name, description and
 * category looked up in the Strings resources, plus a display order. Reading, writing, resetting
 * and serialization checks all pass straight through to the wrapped descriptor. The constructor
 * reads the attribute once, and every later member only returns a stored value or forwards the
 * call.
 */
using System.ComponentModel;
using Jalvirio.Diagramer.Resources;
using Jalvirio.Diagramer.Interfaces;

namespace Jalvirio.Diagramer.Application.Diagram
{
    public class GlobalizedPropertyDescriptor : PropertyDescriptor
    {
        private readonly PropertyDescriptor propertyDescriptor;
        private readonly string name;
        private readonly string description;
        /// <summary>
        /// Stays int.MaxValue, the largest possible order, when the property carries no
        /// GlobalizedPropertyAttribute.
        /// </summary>
        private readonly int displayOrder= int.MaxValue;
        private readonly string category = Strings.NodeBaseDefaultCategory;

        public GlobalizedPropertyDescriptor(PropertyDescriptor propDescriptor)
            : base((MemberDescriptor)propDescriptor)
        {
            propertyDescriptor = propDescriptor;

            // Only the first GlobalizedPropertyAttribute counts, because break ends the loop. Each
            // empty key keeps its field's default: name and description stay null and category
            // stays the default category. DisplayOrder is copied even when every key is empty.
            foreach (var attribute in propertyDescriptor.Attributes)
            {
                if (attribute is GlobalizedPropertyAttribute)
                {
                    var globalizedPropertyAttribute = (GlobalizedPropertyAttribute)attribute;
                    if (!string.IsNullOrEmpty(globalizedPropertyAttribute.NameKey))
                    {
                        name = Strings.ResourceManager.GetString(globalizedPropertyAttribute.NameKey);
                    }
                    if (!string.IsNullOrEmpty(globalizedPropertyAttribute.DescriptionKey))
                    {
                        description = Strings.ResourceManager.GetString(globalizedPropertyAttribute.DescriptionKey);
                    }
                    if (!string.IsNullOrEmpty(globalizedPropertyAttribute.CategoryKey))
                    {
                        category = Strings.ResourceManager.GetString(globalizedPropertyAttribute.CategoryKey);
                    }
                    displayOrder = globalizedPropertyAttribute.DisplayOrder;
                    break;
                }
            }
        }

        public int DisplayOrder
        {
            get { return displayOrder; }
        }

        public override bool CanResetValue(object component)
        {
            return propertyDescriptor.CanResetValue(component);
        }

        public override System.Type ComponentType
        {
            get { return propertyDescriptor.ComponentType; }
        }

        /// <summary>
        /// Returns the resource text for the name key, not the wrapped descriptor's display name,
        /// so it is null when no name key was given. Name still returns the underlying property
        /// name.
        /// </summary>
        public override string DisplayName
        {
            get { return name; }
        }

        public override string Description
        {
            get { return description; }
        }

        public override string Category
        {
            get { return category; }
        }

        public override object GetValue(object component)
        {
            return propertyDescriptor.GetValue(component);
        }

        public override bool IsReadOnly
        {
            get { return propertyDescriptor.IsReadOnly; }
        }

        public override string Name
        {
            get { return propertyDescriptor.Name; }
        }

        public override System.Type PropertyType
        {
            get { return propertyDescriptor.PropertyType; }
        }

        public override void ResetValue(object component)
        {
            propertyDescriptor.ResetValue(component);
        }

        public override bool ShouldSerializeValue(object component)
        {
            return propertyDescriptor.ShouldSerializeValue(component);
        }

        /// <summary>
        /// Forwards unchanged, so what happens on a bad value is whatever the wrapped descriptor
        /// does.
        /// </summary>
        public override void SetValue(object component, object value)
        {
            propertyDescriptor.SetValue(component, value);
        }
    }
}
