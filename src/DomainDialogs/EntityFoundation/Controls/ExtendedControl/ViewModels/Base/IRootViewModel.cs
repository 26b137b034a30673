using System;
using torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl.ViewModels.Base;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.ViewModelBase;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.Helper.Services;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.ViewModels.Base
{
	/// <summary>
	/// Root elements of ExtendedControl have to implement IRootViewModel
	/// </summary>
	public interface IRootViewModel
	{
		/// <summary>
		/// Gets or sets the dialog view model, the dialog passes itself on a new ExtendedControl.DialogViewModel is needed
		/// </summary>
		/// <value>The dialog view model.</value>
		IEntityPropertyViewModel DialogViewModel { get; }

		/// <summary>
		/// Function that updates the expanded state of nodes.
		/// </summary>
		/// <value>The update function.</value>
		Action<IViewModel> UpdateNodeExpandState { get; }
		
		/// <summary>
		/// Service for interactions with the user.
		/// </summary>
		IInteractionServiceProvider InteractionService { get; }

		/// <summary>
		/// Opens a new dialog.
		/// </summary>
		/// <param name="obj">Could be any object. For a torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.CustomAttributeControl of a torneTec.SystemDesk.Entities.AUTOSAR403.AdcpCBase.CustomAttributeDef.</param>
		void OpenSubDialog(object obj);
	}
}
