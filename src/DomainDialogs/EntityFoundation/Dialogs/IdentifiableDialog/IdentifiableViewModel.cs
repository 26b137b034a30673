/*
 * Property view model for IIdentifiable entities, found through EntityTypeAttributeWPF and shown
 * in IdentifiableView through the NamedEntityPropertyViewModel base. It adds nothing but five
 * fixed module and context numbers, set in its constructor.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using torneTec.SystemDesk.Components;
using torneTec.SystemDesk.Entities.AUTOSAR403.AutosarTopLevelStructure;
using torneTec.SystemDesk.Entities.AUTOSAR403.GenericStructure.GeneralTemplateClasses;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.EntityDescriptors;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.ViewModelBase;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Dialogs.IdentifiableDialog
{
    /// <summary>
    /// ViewModel for an IIdentifiable Element
    /// </summary>
    [EntityTypeAttributeWPF(typeof(IIdentifiable))]
    public class IdentifiableViewModel : NamedEntityPropertyViewModel<IIdentifiable, IdentifiableView>
    {
        /// <summary>
        /// This constructor overrrides the constructor from the parent class
        /// </summary>
        public IdentifiableViewModel()
        {
            // Each instance gets these same five numbers here. Changing one changes what every
            // IdentifiableViewModel reports through the inherited properties.
            this.MainModuleNumber = 101;
            this.SubModuleNumber = 110;
            this.GeneralContextId = 101;
            this.SpecialDataContextId = 102;
            this.AdvancedContextId = 100;
        }
    }
}
