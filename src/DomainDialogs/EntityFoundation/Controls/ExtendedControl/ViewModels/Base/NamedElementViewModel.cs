/*
 * Element view model for IReferrable elements that shows the element's ShortName value as the tree
 * label instead of its type name; the base class raises PropertyName on ShortName changes, so the
 * label follows renames.
 */
using torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl.ViewModels;
using torneTec.SystemDesk.Entities.AUTOSAR403.GenericStructure.GeneralTemplateClasses;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.ViewModels.Base
{
    /// <summary>
    /// viewmodel for named elements
    /// </summary>
    public class NamedElementViewModel : BaseElementViewModel<IReferrable>, INamedElementViewModel
    {
        public NamedElementViewModel(IRootViewModel rootViewModel, ITreeViewModelElement owner, IReferrable element)
            : base(rootViewModel, owner, element)
        {
        }


        /// <summary>
        /// gets the element name if its a namedelement
        /// </summary>
        public override string PropertyName
        {
            get
            {
                if (this.Entity != null)
                {
                    // ShortName must not be null here; an empty string is returned only when there
                    // is no element.
                    return this.Entity.ShortName.Value;
                }

                return string.Empty;
            }
        }
    }
}
