namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls
{
    using System.Windows;
    using torneTec.SystemDesk.Entities.EntityFoundation.Core;

    /// <summary>
    /// Wraps around custom file attribute elements.
    /// </summary>
    public class FileAttributeWrapper : ElementWrapperBase<CustomFileAttribute>
    {
        /// <summary>
        /// Gets or sets the name of the file attribute.
        /// </summary>
        [WrapperProperty(Header = "Name")]
        public string FileAttributeName
        {
            get
            {
                // Element must be set, or this getter throws.
                return this.Element.Name;
            }

            // Assignments are discarded, so the column is display-only.
            set
            {
                // no access to write.
            }
        }

        /// <summary>
        /// Gets or sets value of the file attribute.
        /// </summary>
        [WrapperProperty(Header = "Value")]
        public string FileAttributeValue
        {
            get
            {
                // Null or empty is shown as empty, never null. FileAttributeValue itself must not
                // be null, or this throws.
                if (string.IsNullOrEmpty(Element.FileAttributeValue.OriginalString))
                {
                    return string.Empty;
                }

                return this.Element.FileAttributeValue.OriginalString;
            }

            set
            {      
                // no access to write.
            }
        }
    }
}
