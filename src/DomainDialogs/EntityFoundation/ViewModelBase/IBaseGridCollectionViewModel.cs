using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Input;
using torneTec.SystemDesk.DialogFoundationWPF.ViewModelBase;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.ViewModelBase
{
	/// <summary>
	/// This non-generic contract lets bindings reach the grid commands without knowing element or
	/// wrapper types. MultiGridCollectionViewModel opens a new element's dialog only when
	/// BaseViewModel is set.
	/// </summary>
	public interface IBaseGridCollectionViewModel
	{
		/// <summary>
		/// Gets the new element command.
		/// </summary>
		/// <value>The new element command.</value>
		ICommand NewElementCommand { get; }

		/// <summary>
		/// Gets the delete element command.
		/// </summary>
		/// <value>The delete element command.</value>
		ICommand DeleteElementCommand { get; }

		/// <summary>
		/// Gets the properties element command.
		/// </summary>
		/// <value>The properties element command.</value>
		ICommand PropertiesElementCommand { get; }

		/// <summary>
		/// Gets or sets the selected element.
		/// </summary>
		/// <value>The selected element.</value>
		object SelectedElement { get; set; }

		/// <summary>
		/// Gets or sets the base view model.
		/// </summary>
		/// <value>The base view model.</value>
		IBaseViewModel BaseViewModel { get; set; }
	}

	/// <summary>
	/// The grid collection over the wrappers of type T: the grid lists the wrappers and follows
	/// the collection's changes.
	/// </summary>
	/// <typeparam name="T">The wrapper type the grid shows.</typeparam>
	public interface IBaseGridCollectionViewModel<T> : IBaseGridCollectionViewModel, IEnumerable<T>, INotifyCollectionChanged, INotifyPropertyChanged
	{
	}
}
