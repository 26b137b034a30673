/*
 * Keeps a grid of wrapped elements that can create elements of several kinds. The constructor
 * takes a map from type name to factory delegate, lists its keys in the dictionary's enumeration
 * order and preselects the first. NewElement takes the type from a string command parameter, or
 * else from SelectedNewType. AddNew runs that factory, wraps the result through CreateWrapper and
 * raises count and indexer change notices. NewElement then opens a dialog for the new element when
 * a BaseViewModel is set, and refreshes.
 */
using System.Collections.Generic;
using System.Linq;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls;
using torneTec.SystemDesk.DialogFoundationWPF.ViewModelBase;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.ViewModelBase
{
	public class MultiGridCollectionViewModel<TBaseElement, TElementWrapper> : BaseGridCollectionViewModel<TBaseElement, TElementWrapper>,
																			   IMultiGridCollectionViewModel
					where TBaseElement : class
					where TElementWrapper : IElementWrapperBase<TBaseElement>, new()
	{
		private List<string> newTypesList = new List<string>();
		private string selectedNewType = null;
		private readonly Dictionary<string, AddNewElement> addNewElementDictionary = null;

		public delegate TBaseElement AddNewElement(string elementType);

		public MultiGridCollectionViewModel(IEnumerable<TBaseElement> enumerable, Dictionary<string, AddNewElement> addNewElementDictionary, RemoveElement removeElement)
			: base(enumerable, removeElement)
		{
			this.addNewElementDictionary = addNewElementDictionary;
			foreach (KeyValuePair<string, AddNewElement> vp in addNewElementDictionary)
			{
				this.newTypesList.Add(vp.Key);
			}
			// First() throws InvalidOperationException if the dictionary is empty.
			this.selectedNewType = newTypesList.First();
		}

		#region IMultiGridCollectionView Members

		public List<string> NewTypesList
		{
			get
			{
				return this.newTypesList;
			}
		}

		public string SelectedNewType
		{
			get { return this.selectedNewType; }
			set { this.selectedNewType = value; }
		}

		public virtual TElementWrapper AddNew(string elementType)
		{
			// The dictionary indexer throws KeyNotFoundException for a type name that has no
			// factory.
			IElementWrapperBase<TBaseElement> newItem = CreateWrapper(addNewElementDictionary[elementType]( elementType));
			OnPropertyChanged(CountString);
			OnPropertyChanged(IndexerName);
			return (TElementWrapper)newItem;
		}

		/// <summary>
		/// Create new element.
		/// </summary>
		protected override void NewElement(object obj)
		{
			TElementWrapper newChild = default(TElementWrapper);

			if (obj != null && obj is string)
			{
				newChild = AddNew((string)obj);
			}
			else if (this.selectedNewType != null)
			{
				newChild = AddNew(selectedNewType);
			}

			// Stays default when the parameter is not a string and no type is selected, so no
			// dialog opens.
			if (newChild != null && BaseViewModel != null)
			{
				BaseViewModel.DialogManager.ShowDialog( newChild.Element, BaseViewModel );
			}

			Refresh();
		}

		#endregion



	}
}
