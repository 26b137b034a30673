using System.Collections.Generic;
using torneTec.SystemDesk.DialogFoundationWPF.ViewModelBase;
using torneTec.SystemDesk.Entities.AUTOSAR403.GenericStructure.GeneralTemplateClasses;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.Helper.Services.SelectionDialogService
{
	/// <summary>
	/// Multi selection dialog service interface.
	/// </summary>
	public interface ISelectionDialogCaller
    {

        /// <summary>
        /// Opens the multi selection dialog.
        /// </summary>
        /// <param name="viewModel">The ViewModel the dialog is called from.</param>
        /// <param name="preselected">The elements that are preselected by opening the selection dialog.</param>
        /// <returns>The list of selected elements from selection dialog.</returns>
        IEnumerable<IBaseElement> OpenSelectionDialog(IBaseViewModel viewModel, List<IReferrable> preselected);
       

        }
}
