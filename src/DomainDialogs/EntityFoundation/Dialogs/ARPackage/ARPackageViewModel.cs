/*
 * Dialog view model for IARPackage entities that only sets help numbers and reuses the
 * named-entity base for everything else.
 */
using torneTec.SystemDesk.Components;
using torneTec.SystemDesk.Entities.AUTOSAR403.GenericStructure.GeneralTemplateClasses;

using torneTec.SystemDesk.DomainDialogs.EntityFoundation.ViewModelBase;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Dialogs.ARPackage
{
    /// <summary>
    /// The connector to the framework for an ARPackage.
    /// </summary>
    /// <remarks>
    /// Functionality: This class provides ViewModel functionaly.
    /// </remarks>
    [EntityTypeAttributeWPF(typeof(IARPackage))]
    public class ARPackageViewModel : NamedEntityPropertyViewModel<IARPackage, ARPackageView>
    {
        public ARPackageViewModel() 
        {
            // Both module numbers must be nonzero for CanHitHelpButton to map a tab to a help
            // context.
            MainModuleNumber = 101;
            SubModuleNumber = 110;
            
            // Used only for tabs named General, SpecialData or Advanced whose Tag holds no
            // integer.
            GeneralContextId = 1000;
            SpecialDataContextId = 102;
            AdvancedContextId = 100;
        }

        public override void BeforeOpeningDialog()
        {
            base.BeforeOpeningDialog();
            
        }

        public override void BeforeClosingDialog()
        {
            // Keep this call, because the base unhooks the custom attribute grids from the
            // element.
            base.BeforeClosingDialog();
            
        }

    }
}
