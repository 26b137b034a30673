namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls
{
    using System.Windows;
    using torneTec.SystemDesk.Entities.EntityFoundation.Core;

    /// <summary>
    /// Wraps around custom string attribute.
    /// </summary>
    public class StringAttributeWrapper : ElementWrapperBase<CustomStringAttribute>
    {
        /// <summary>
        /// Gets or sets the name of the string attribute.
        /// </summary>
        [WrapperProperty(Header = "Name")]
        public string StringAttributeName
        {
            get
            {
                // Element must be set, or this getter throws.
                return this.Element.Name;
            }

            set
            {
                // no access to write.
            }
        }

        /// <summary>
        /// Gets or sets value of the string attribute.
        /// </summary>
        [WrapperProperty(Header = "Value")]
        public string StringAttributeValue
        {
            get
            {
                // Unlike the file wrapper, a null value reaches the grid as null.
                return Element.StringAttributeValue;
            }

            // Assignments are ignored, so grid edits never reach the attribute.
            set
            {
                // no access to write.
            }
        }
    }
}
