namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls
{
    using System;

    /// <summary>
    /// Allowed on properties only. It marks wrapper properties that become grid columns.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class WrapperPropertyAttribute : Attribute
    {
        /// <summary>
        /// Gets or sets the header for the attribute. This is used in the property grid for columns header.
        /// If this parameter is missing in the attribute the columns header is the property name itself.
        /// </summary>
        public string Header { get; set; }
    }
}
