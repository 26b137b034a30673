// Stand-in for the host's AUTOSAR element interfaces: referrables, identifiables, packages and the root.
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.EntityDescriptors;

namespace torneTec.SystemDesk.Entities.AUTOSAR403.GenericStructure.GeneralTemplateClasses
{
    /// <summary>An element with a short name.</summary>
    public interface IReferrable : IBaseElement
    {
        /// <summary>Gets the short name.</summary>
        IPropertyDescriptor<string> ShortName { get; }

        /// <summary>Gets the default icon of the element type.</summary>
        ElementIcon DefaultWpfImage { get; }
    }

    /// <summary>A referrable with a description and custom attributes.</summary>
    public interface IIdentifiable : IReferrable
    {
        /// <summary>Gets the description.</summary>
        IPropertyDescriptor<string> Description { get; }

        /// <summary>Gets the custom file attributes.</summary>
        CustomAttributeCollection<CustomFileAttribute> CustomFileAttributes { get; }

        /// <summary>Gets the custom string attributes.</summary>
        CustomAttributeCollection<CustomStringAttribute> CustomStringAttributes { get; }
    }

    /// <summary>A package of elements.</summary>
    public interface IARPackage : IIdentifiable, IEntityId
    {
    }
}

namespace torneTec.SystemDesk.Entities.AUTOSAR403.AutosarTopLevelStructure
{
    /// <summary>The root element of a model.</summary>
    public interface IAUTOSAR : IBaseElement
    {
    }
}
