/*
 * Adds to the grid collection the names of creatable types and the chosen one.
 */
using System.Collections.Generic;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.ViewModelBase
{
	public interface IMultiGridCollectionViewModel : IBaseGridCollectionViewModel
	{
		List<string> NewTypesList { get; }
		string SelectedNewType { get; set; }
	}
}
