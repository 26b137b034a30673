using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.Helper.Services.SelectionDialogService;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.Helper.Services.MessageBoxService;


namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.Helper.Services
{
	/// <summary>
	/// Service provider for interaction with the user.
	/// </summary>
	public interface IInteractionServiceProvider
	{
		/// <summary>
		/// Service for showing message boxes.
		/// </summary>
		IMessageBoxService MessageBoxService { get; }

		/// <summary>
		/// Opens selection dialogs for single or multiple selection of elements of a given type.
		/// </summary>
		ISelectionDialogService SelectionDialogService { get; }

	}
}
