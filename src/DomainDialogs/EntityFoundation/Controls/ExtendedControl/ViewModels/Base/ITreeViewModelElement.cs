using System.Collections.ObjectModel;
using System.ComponentModel;
using torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl.ViewModels.Base;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.ViewModels.Base
{
	/// <summary>
	/// Base for all models (ViewModels) in a tree hierarchy.
	/// </summary>
	public interface ITreeViewModelElement : IViewModel
	{
		/// <summary>
		/// Gets the the name of the property, or empty string if it is a collectionDescriptor.
		/// </summary>
		/// <value>The name of the property.</value>
		string PropertyName { get; }

		/// <summary>
		/// Gets the owner that is a OwnerList or MultiplicityList. Controls use those information to grey the element in the tree.
		/// </summary>
		/// <value>The owner.</value>
		ITreeViewModelElement Owner { get; }

		/// <summary>
		/// Gets the Children.
		/// </summary>
		/// <value>The children.</value>
		ObservableCollection<ITreeViewModelElement> Children { get; }

		/// <summary>
		/// Gets the filtered child view.
		/// </summary>
		/// <value>The filtered child view.</value>
		ICollectionView FilteredChildCollection { get; }

		/// <summary>
		/// Gets or sets the current filter value for the FilteredCollectionView
		/// </summary>
		/// <value>The current filter value.</value>
		string CurrentFilterValue { get; set; }

		/// <summary>
		/// Gets a value indicating whether this instance has children.
		/// All possible sub elements are children, not the actual child elements!
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance has children; otherwise, <c>false</c>.
		/// </value>
		bool HasChildren { get; }

		/// <summary>
		/// Gets a value indicating whether this instance is a collection. Used for level symbol "\" when not expanded.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance is collection; otherwise, <c>false</c>.
		/// </value>
		bool IsCollection { get; }

		/// <summary>
		/// Gets a value indicating whether this instance is collection element. Used for level symbol "-" when not expanded.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance is collection element; otherwise, <c>false</c>.
		/// </value>
		bool IsCollectionElement { get; }

		/// <summary>
		/// Gets or sets a value indicating whether this instance is expanded.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance is expanded; otherwise, <c>false</c>.
		/// </value>
		bool IsExpanded { get; set; }

		/// <summary>
		/// Gets a value indicating whether this instance is loaded.
		/// </summary>
		/// <value><c>true</c> if this instance is loaded; otherwise, <c>false</c>.</value>
		bool IsLoaded { get; }

		/// <summary>
		/// Load children of a model
		/// </summary>
		/// <param name="forceReload">If <c>true</c> load children no matter if model has been loaded before.</param>
		void LoadChildren(bool forceReload = false);


        /// <summary>
        /// UnLoad children of a model
        /// </summary>
        /// <param name="forceUnload">If <c>true</c> unload children no matter if model has been unloaded before.</param>
        void UnLoadChildren(bool forceUnload = false);

		/// <summary>
		/// Validates the specified element.
		/// </summary>
		/// <param name="element">The element.</param>
		void Validate(object element);

		/// <summary>
		/// Gets a value indicating whether this instance has validation errors.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance has validation errors; otherwise, <c>false</c>.
		/// </value>
		bool HasValidationErrors { get; }


		/// <summary>
		/// This count sits beside HasValidationErrors, so a view can show a number without walking
		/// Children. An implementation keeps HasValidationErrors true exactly when ErrorCount is
		/// above zero.
		/// </summary>
		int ErrorCount { get; }

		/// <summary>
		/// Warnings are tracked apart from errors, so an element can show warnings while
		/// HasValidationErrors is false.
		/// </summary>
		bool HasValidationWarnings { get; }

		/// <summary>
		/// This count sits beside HasValidationWarnings in the same way. An implementation keeps
		/// HasValidationWarnings true exactly when WarningCount is above zero.
		/// </summary>
		int WarningCount { get; }

	}
}
