/*
 * Lets a tree element take a new AR path with its destination and base, report the check result,
 * and show edit info and popup state.
 */
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.Helper;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.ViewModels.Base
{
    public interface ICanEditARPath : ITreeViewModelElement, IHasPopup
    {
        ElementCheckResult SetARPath(string arPath, string actualDest, string actualBase);
        ARPathEditInfo ARPathEditInfo { get; }
    }
}
