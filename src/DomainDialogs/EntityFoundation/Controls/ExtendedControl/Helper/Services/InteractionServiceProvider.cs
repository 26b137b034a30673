using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.Helper.Services.MessageBoxService;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.Helper.Services.SelectionDialogService;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.Helper.Services
{
    /// <summary>
    /// Plain holder for the two interaction services; neither property is set here, so both stay
    /// null until a caller assigns them.
    /// </summary>
    public class InteractionServiceProvider : IInteractionServiceProvider
    {
        /// <summary>
        /// Gets or sets the message box service.
        /// </summary>
        /// <value>The message box service.</value>
        public IMessageBoxService MessageBoxService { get; set; }

        /// <summary>
        /// Gets or sets the selection dialog service.
        /// </summary>
        /// <value>The selection dialog service.</value>
        public ISelectionDialogService SelectionDialogService { get; set; }
    }
}
