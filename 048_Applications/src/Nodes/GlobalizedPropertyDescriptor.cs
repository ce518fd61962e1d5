/*
 * Wraps an existing property descriptor so that its display name, description and category come
 * from localized resource strings, while reading, writing and resetting values are passed straight
 * to the wrapped descriptor. The constructor scans the wrapped descriptor's attributes once, and
 * the first GlobalizedPropertyAttribute it finds supplies resource keys and a display order. All
 * lookups happen at construction, so later culture changes do not affect an existing instance.
 */
#region Usings

using System;
using System.ComponentModel;
using Jalvirio.Diagramer.Interfaces;
using Jalvirio.Diagramer.Resources; 

#endregion // Usings

namespace Jalvirio.Diagramer.Application.Nodes
{
    public class GlobalizedPropertyDescriptor : PropertyDescriptor
    {
        /// <summary>
        /// The wrapped descriptor; every value-related member delegates to it.
        /// </summary>
        private readonly PropertyDescriptor propertyDescriptor;
        private readonly string name;
        private readonly string description;
        /// <summary>
        /// Stays at the largest int when no attribute is found, so any order an attribute supplies
        /// is no greater.
        /// </summary>
        private readonly int displayOrder = int.MaxValue;
        /// <summary>
        /// Default category that is kept when no attribute gives a non-empty category key.
        /// </summary>
        private readonly string category = Strings.NodeBaseDefaultCategory;

        public GlobalizedPropertyDescriptor(PropertyDescriptor propDescriptor)
            : base(propDescriptor)
        {
            propertyDescriptor = propDescriptor;
            // The loop stops at the first GlobalizedPropertyAttribute, so any further ones are
            // ignored.
            foreach (var attr in propertyDescriptor.Attributes)
            {
                if (attr is GlobalizedPropertyAttribute)
                {
                    var globalizedPropertyAttr = (GlobalizedPropertyAttribute)attr;
                    // An empty or null key leaves the field at its default, which is null for name
                    // and description.
                    if (!string.IsNullOrEmpty(globalizedPropertyAttr.NameKey))
                    {
                        // ResourceManager.GetString returns null for a key with no matching
                        // resource, so DisplayName can be null.
                        name = Strings.ResourceManager.GetString(globalizedPropertyAttr.NameKey);
                    }
                    if (!string.IsNullOrEmpty(globalizedPropertyAttr.DescriptionKey))
                    {
                        description = Strings.ResourceManager.GetString(globalizedPropertyAttr.DescriptionKey);
                    }
                    if (!string.IsNullOrEmpty(globalizedPropertyAttr.CategoryKey))
                    {
                        category = Strings.ResourceManager.GetString(globalizedPropertyAttr.CategoryKey);
                    }
                    // The order is taken from the attribute even when all of its keys are empty.
                    displayOrder = globalizedPropertyAttr.DisplayOrder;
                    break;
                }
            }
        }

        public int DisplayOrder { get { return displayOrder; } }

        public override bool CanResetValue(object component)
        {
            return propertyDescriptor.CanResetValue(component);
        }

        public override Type ComponentType
        {
            get { return propertyDescriptor.ComponentType; }
        }

        /// <summary>
        /// Returns only the resolved resource text, never the wrapped descriptor's own display
        /// name.
        /// </summary>
        public override string DisplayName { get { return name; } }
        public override string Description { get { return description; } }
        public override string Category { get { return category; } }

        public override object GetValue(object component)
        {
            return propertyDescriptor.GetValue(component);
        }

        public override bool IsReadOnly
        {
            get { return propertyDescriptor.IsReadOnly; }
        }

        /// <summary>
        /// Name is the real property name used for binding, unlike the localized DisplayName.
        /// </summary>
        public override string Name
        {
            get { return propertyDescriptor.Name; }
        }

        public override Type PropertyType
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

        public override void SetValue(object component, object value)
        {
            propertyDescriptor.SetValue(component, value);
        }
    }
}
