using torneTec.SystemDesk.Entities.AUTOSAR403.GenericStructure.GeneralTemplateClasses;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using System.Linq;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.FilteredTreeControl.ViewModels;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Dialogs.SelectionDialog
{
    /// <summary>
    /// ViewModel for the Complex Selection Dialog
    /// </summary>
    public class ComplexSelectionViewModel : GenericSelectionViewModel
    {
        #region Methods

        /// <summary>
        /// Fill the tree with Elements, that implement TInterface. 
        /// </summary>
        /// <typeparam name="TInterface">Gets  the Elements from the Model, that implement this interface</typeparam>
        /// <param name="owner">Owner is the Root of the tree</param>
        protected override void CreateTree<TInterface>(IBaseElement owner)
        {
            // The tree is built from every element of TInterface in the model; the owner argument
            // is not used for the query.
            CreateTreeByOwner(DialogManager.QueryElements<TInterface>().ToList());

            // Without a preselection, focus goes to the first element, or to null when the tree is
            // empty.
            if (SelectedElements == null || SelectedElements.Count == 0)
            {
                this.FocusedElement = Elements.FirstOrDefault();
            }
        }

        
        #endregion
    }
}
