// Stand-in for the host's component attributes: binds a dialog view model class to an element type.
using System;

namespace torneTec.SystemDesk.Components
{
    /// <summary>Names the element type whose dialog the marked view model class is.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class EntityTypeAttributeWPFAttribute : Attribute
    {
        /// <summary>Creates the attribute for an element type.</summary>
        public EntityTypeAttributeWPFAttribute(Type entityType)
        {
            EntityType = entityType;
        }

        /// <summary>Gets the element type.</summary>
        public Type EntityType { get; }
    }
}
