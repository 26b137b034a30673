using System.ComponentModel;
using torneTec.SystemDesk.DialogFoundationWPF.ViewModelBase;
using torneTec.SystemDesk.Entities.AUTOSAR403.GenericStructure.GeneralTemplateClasses;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.ViewModelBase
{
	/// <summary>
	/// The interface of an ViewModel for identifiable elements.
	/// </summary>
	public interface INamedEntityPropertyViewModel : IBaseViewModel, System.ICloneable,System.ComponentModel.IDataErrorInfo
	{
		/// <summary>
		/// This has the same name as IEntityPropertyViewModel.GetElement but a different return
		/// type. A class implementing both must implement one explicitly.
		/// </summary>
		IIdentifiable GetElement();
		void SetElement(IIdentifiable element);		
	}
}
