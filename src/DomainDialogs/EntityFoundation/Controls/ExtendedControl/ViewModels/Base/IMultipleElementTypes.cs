using System.ComponentModel;
using torneTec.SystemDesk.Entities.EntityFoundation.EntityDescriptors;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.ViewModels.Base
{
	/// <summary>
	/// Interface that describes an element that can have different types, depending on the definition of the MetaModel.
	/// </summary>
	public interface IMultipleElementTypes : IHasPopup
	{
		/// <summary>
		/// Being an ICollectionView, filtering and current-item tracking happen on the view, not on
		/// the source list.
		/// </summary>
		ICollectionView ElementTypesView { get; }

		/// <summary>
		/// Gets a value indicating whether [element choose edit mode].
		/// </summary>
		/// <value>
		/// 	<c>true</c> if [element choose edit mode]; otherwise, <c>false</c>.
		/// </value>
		bool ElementChooseEditMode { get; }

		/// <summary>
		/// Its signature matches Predicate&lt;object&gt;, so it can serve as the Filter of
		/// ElementTypesView. If it reads ElementTypesFilterValue, the view must be refreshed after
		/// that value changes.
		/// </summary>
		bool DoFilterElementTypes(object obj);

		/// <summary>
		/// Gets or sets the element types filter value.
		/// </summary>
		/// <value>The element types filter value.</value>
		string ElementTypesFilterValue { get; set; }

		/// <summary>
		/// Gets or sets the selected type to create new elements.
		/// </summary>
		/// <value>The selected type to create new elements.</value>
		ICreationDelegate SelectedElementToAdd { get; set; }
	}


}
