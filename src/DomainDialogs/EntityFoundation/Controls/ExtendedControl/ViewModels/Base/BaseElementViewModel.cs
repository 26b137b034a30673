/*
 * Non-generic base for element view models; it only passes the root view model and owner on to
 * TreeViewModelElement.
 */
namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.ViewModels.Base
{
    /// <summary>
    /// abstract baseclass for elementViewModels
    /// </summary>
    public abstract class BaseElementViewModel : TreeViewModelElement
    {
        protected BaseElementViewModel(IRootViewModel rootViewModel, ITreeViewModelElement owner)
            : base(rootViewModel, owner)
        {
        }
    }
}
