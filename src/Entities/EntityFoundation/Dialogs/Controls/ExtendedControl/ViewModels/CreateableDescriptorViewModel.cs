using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.ViewModels.Base;
using torneTec.SystemDesk.Entities.EntityFoundation.EntityDescriptors;

namespace torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl.ViewModels
{
    /// <summary>
    /// General Viewmodel for a CreateableDescriptor
    /// </summary>
    public class CreateableDescriptorViewModel : ValueableDescriptor<ICreateablePropertyDescriptor>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CreateableDescriptorViewModel"/> class. Trough the local binding methos 
        /// the value of the descriptor can be set and deleted. The references onto the elements should be hold in the value of the descriptor
        /// </summary>
        /// <param name="rootViewModel">The Root of this Tree</param>
        /// <param name="owner">Hte owner ov this Tree</param>
        /// <param name="descriptor">The descriptor of this ViewModel</param>
        public CreateableDescriptorViewModel(IRootViewModel rootViewModel,
                                         ITreeViewModelElement owner,
                                         ICreateablePropertyDescriptor descriptor)
            : base(rootViewModel, owner, descriptor)
        {

        }

       

        #region commands for set and clear

        /// <summary>
        /// Sets the new element by the Descriptor
        /// </summary>
        /// <param name="obj"></param>
        public override void SetNew(object obj)
        {
           

            // The check result is used both as a condition and as the error passed to
            // AddValidationError, so it carries the failure reason.
            var result = this.Descriptor.CheckSetNew();
            if (result)
            {
                this.Descriptor.SetNew();

                // The error key "this" is shared by every action on this node, so a later success
                // removes an earlier failure message.
                this.DeleteValidationError("this");
            }
            else
            {
                this.AddValidationError("this", result);
            }
        }

        /// <summary>
        /// Clears the Element by the CheckClear- and Clear method of the descriptor
        /// </summary>
        /// <param name="obj">(just here for the command signature, can be anything)</param>
        public override void Clear(object obj)
        {
            // Clear runs only after CheckClear allows it; on refusal the value stays and only the
            // validation error is shown.
            var result = this.Descriptor.CheckClear();
            if (result)
            {
                this.Descriptor.Clear();

                this.DeleteValidationError("this");
            }
            else
            {
                this.AddValidationError("this", result);
            }
        }
        #endregion

    }
}
