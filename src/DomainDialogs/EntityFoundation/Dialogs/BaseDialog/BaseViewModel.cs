using torneTec.SystemDesk.Components;
using torneTec.SystemDesk.DialogFoundationWPF.DialogBase;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.ViewModelBase;
using torneTec.SystemDesk.Entities.AUTOSAR403.AutosarTopLevelStructure;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Dialogs.BaseDialog
{
    /// <summary>
    /// Base for all AUTOSAR 4.0.3 ViewModels. Some properties need to be defined.
    /// </summary>
    [EntityTypeAttributeWPF(typeof(IBaseElement))]
    public class BaseViewModel : EntityPropertyViewModel<IBaseElement, BaseView>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BaseViewModel"/> class.
        /// </summary>
        protected BaseViewModel()
        {
            // These are the fallback help numbers for elements that have no dedicated view model.
            // Both module numbers are non-zero, so the tab-based context lookup applies.
            MainModuleNumber = 101;
            SubModuleNumber = 110;
            ContextId = 100;
        }
    }

}
