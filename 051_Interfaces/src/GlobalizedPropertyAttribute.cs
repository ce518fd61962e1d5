/*
 * A property attribute that stores resource keys for a property's display name, description and
 * category, together with a display order. Several properties can share one key set this way.
 */
using System;

namespace Jalvirio.Diagramer.Interfaces
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple=false, Inherited=true)]
    public class GlobalizedPropertyAttribute : Attribute
    {
        /// <summary>
        /// The shorter constructors chain down to the four-argument one, so the two-argument form
        /// leaves CategoryKey null and DisplayOrder 0.
        /// </summary>
        public GlobalizedPropertyAttribute(string nameResourceKey, string descriptionResourceKey) : this(nameResourceKey, descriptionResourceKey, null) { }

        public GlobalizedPropertyAttribute(string nameResourceKey, string descriptionResourceKey, string categoryKey) : this(nameResourceKey, descriptionResourceKey, categoryKey, 0) { }

        public GlobalizedPropertyAttribute(string nameResourceKey, string descriptionResourceKey, string categoryKey, int displayOrder)
        {
            NameKey          = nameResourceKey;
            DescriptionKey   = descriptionResourceKey;
            CategoryKey      = categoryKey;
            DisplayOrder     = displayOrder;
        }

        /// <summary>
        /// The private setters mean the values are fixed once the attribute is constructed.
        /// </summary>
        public String NameKey         { get; private set; }
        public String DescriptionKey  { get; private set; }
        public String CategoryKey     { get; private set; }
        public Int32  DisplayOrder    { get; private set; }
    }
}
