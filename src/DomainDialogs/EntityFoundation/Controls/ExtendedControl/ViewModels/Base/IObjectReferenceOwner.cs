using System.Collections.Generic;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.ViewModels.Other;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.ViewModels.Base
{
	/// <summary>
	/// Interface for objects that contains object references
	/// </summary>
	public interface IObjectReferenceOwner : ITreeViewModelElement
	{
		/// <summary>
		/// These are the destination names offered for this owner's references.
		/// ReplaceARPathManually still receives dest as a plain string, so this contract does not
		/// tie the two together.
		/// </summary>
		IEnumerable<string> PossibleDests { get; }

		/// <summary>
		/// Replaces the ar path manually.
		/// </summary>
		/// <param name="objectToReplace">The object to replace.</param>
		/// <param name="arPath">The ar path.</param>
		/// <param name="base">The base.</param>
		/// <param name="dest">The destination.</param>
		ElementCheckResult ReplaceARPathManually(ObjectReferenceListElement objectToReplace, string arPath, string @base, string dest);

		/// <summary>
		/// Replaces the AR path by selection.
		/// </summary>
		/// <param name="element">The element.</param>
		ElementCheckResult ReplaceARPathBySelection(ObjectReferenceListElement element);
	}
}
