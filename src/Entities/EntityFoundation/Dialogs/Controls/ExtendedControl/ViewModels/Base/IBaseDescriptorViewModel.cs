using torneTec.SystemDesk.Entities.EntityFoundation.EntityDescriptors;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.ViewModels.Base;

namespace torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl.ViewModels.Base
{
	/// <summary>
	/// A view model for a descriptor.
	/// </summary>
	public interface IBaseDescriptorViewModel : ITreeViewModelElement
	{
		string Description { get; }
	}

	/// <summary>
	/// A view model for a descriptor.
	/// </summary>
	public interface IBaseDescriptorViewModel<TDescriptor> : IBaseDescriptorViewModel
		where TDescriptor : IBaseDescriptor
	{
		TDescriptor Descriptor { get; }
	}

	/// <summary>
	/// A view model for a list descriptor.
	/// </summary>
	public interface ICollectionDescriptorViewModel : IBaseDescriptorViewModel
	{
		/// <summary>
		/// Add, DeleteElement and Clear take object, so each implementation has to check the
		/// argument's type itself before using it.
		/// </summary>
		void Add(object elementToAdd);

		void DeleteElement(object elementToDelete);

		void Clear(object nothing);

		bool DefaultSorting
		{
			get;
		}
	}
}
