using System;
using System.Collections.Generic;
using torneTec.SystemDesk.DialogFoundationWPF.ViewModelBase;
using torneTec.SystemDesk.Entities.AUTOSAR403.GenericStructure.GeneralTemplateClasses;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.Helper.Services.SelectionDialogService
{
	/// <summary>
	/// Defines a Service Class that shows the SelectionDialog (MultiSelectionWindow). 
	/// </summary>
	public interface ISelectionDialogService
	{
/// <summary>
        /// Opens the selection dialog for single selection.
        /// </summary>
        /// <param name="DialogViewModel"> The View the function is called from.</param>
        /// <param name="type">Type of element that should be selected.</param>
        /// <param name="preselectedElement">Preselected element (autoscroll in dialog..)</param>
        IBaseElement OpenSelectionDialogSingleSelect(IBaseViewModel DialogViewModel, Type type, IReferrable preselectedElement = null);

        /// <summary>
        /// Opens the  selection dialog for multiple selection.
        /// </summary>
        /// <param name="DialogViewModel">The view the function is called from.</param>
        /// <param name="type">Type of element that should be selected.</param>
        /// <param name="preselectedElements">List of elements that are selected on open.</param>
        IEnumerable<IBaseElement> OpenSelectionDialogMultiSelect(IBaseViewModel DialogViewModel, Type type,List<IReferrable> preselectedElements = null);
	}
}
