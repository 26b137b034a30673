using System;
using System.Reflection;
using System.Resources;
using System.Text;
using System.ComponentModel;
using System.Globalization;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Localizable
{
    /// <summary>
    /// Implmentation of a localizable description attribute. It uses descriptions from the given resources type.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = true)]
    public sealed class LocalizableDescriptionAttribute : DescriptionAttribute
    {
        /// <summary>
        /// Class exposing static ResourceManager and Culture properties, as generated resource
        /// classes do.
        /// </summary>
        private readonly Type resourcesType;
        /// <summary>
        /// Set once the lookup has run, so the reflection and resource lookup happen only on the
        /// first read.
        /// </summary>
        private bool isLocalized;

        /// <summary>
        /// Gets the description stored in this attribute.
        /// </summary>
        /// <returns>The description stored in this attribute.</returns>
        public override String Description
        {
            get
            {
                if (!isLocalized)
                {
                    // Both properties are read through reflection, including non-public ones,
                    // because generated resource classes are often internal.
                    ResourceManager resourceManager = resourcesType.InvokeMember("ResourceManager", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty, null, null, new Object[] { }) as ResourceManager;
                    CultureInfo resourceCulture = resourcesType.InvokeMember("Culture", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty, null, null, new Object[] { }) as CultureInfo;
                    // Set before the lookup, so even a missing resource manager is not tried
                    // again.
                    isLocalized = true;

                    if (resourceManager != null)
                    {
                        // The constructor text is the resource key, and DescriptionValue is
                        // replaced by the looked-up text. A missing key gives null, which is then
                        // returned on every later read.
                        DescriptionValue = resourceManager.GetString(DescriptionValue, resourceCulture);
                    }
                }
                return DescriptionValue;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LocalizableDescriptionAttribute"/> class.
        /// </summary>
        /// <param name="description">The description.</param>
        /// <param name="resourcesType">Type of the resources.</param>
        public LocalizableDescriptionAttribute(String description, Type resourcesType)
            : base(description)
        {
            this.resourcesType = resourcesType;
        }
    }
}
