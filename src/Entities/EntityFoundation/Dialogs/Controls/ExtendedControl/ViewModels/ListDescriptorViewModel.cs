using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.ViewModels.Base;
using torneTec.SystemDesk.Entities.EntityFoundation.EntityDescriptors;
using System.Windows.Data;

namespace torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl.ViewModels
{
	/// <summary>
	///   Gets the view model for a ListDescriptorViewModel  static part  
	/// </summary>
	public class ListDescriptorViewModel :
		CollectionDescriptorViewModel<IListDescriptor>,
      IMultipleElementTypes, IHasPopup 
	{
		IEnumerable<ICreationDelegate> elementTypes;
		string elementTypeFilterValue;
		ICollectionView elementTypesView = null;
		ICreationDelegate selectedElementToAdd;
		bool elementChooseEditMode;

		/// <summary>
		///   Gets the list view.
		/// </summary>
		public ICollectionView ElementTypesView
		{
			get
			{
				if (this.elementTypesView == null)
				{
					// The view is built on first read over the descriptor's creatable types, and
					// the filter is attached then so it applies from the start.
					this.elementTypesView = CollectionViewSource.GetDefaultView(this.elementTypes);
					this.elementTypesView.Filter = this.DoFilterElementTypes;
				}
				return this.elementTypesView;
			}
		}

		/// <summary>
		///   Performs the element types filter.
		/// </summary>
		/// <param name = "obj">The object.</param>
		/// <returns>A Boolean value indicating whether the filter was applied or not.</returns>
		public bool DoFilterElementTypes(object obj)
		{
			// An empty or null filter shows every type; otherwise the match is a case-insensitive
			// substring of the type name.
			if (string.IsNullOrEmpty(this.ElementTypesFilterValue))
			{
				return true;
			}

			var elementType = obj as ICreationDelegate;
			return (elementType != null) &&
			       (elementType.TypeName.ToLower().Contains(this.ElementTypesFilterValue.ToLower()));
		}


		/// <summary>
		///   Gets or sets the filter value for Element types view.
		/// </summary>
		/// <value>The value.</value>
		public string ElementTypesFilterValue
		{
			get { return this.elementTypeFilterValue; }
			set
			{
				this.elementTypeFilterValue = value;
				// The view is refreshed right after the value changes so the filter predicate
				// reads the new text.
				this.ElementTypesView.Refresh();
				this.OnPropertyChanged("ElementTypesFilterValue");
				this.OnPropertyChanged("ElementTypesView");
			}
		}

		/// <summary>
		///   Gets or sets the selected element to add.
		/// </summary>
		/// <value>The selected element to add.</value>
		public ICreationDelegate SelectedElementToAdd
		{
			get { return this.selectedElementToAdd; }
			set
			{
				this.selectedElementToAdd = value;
				this.OnPropertyChanged("SelectedElementToAdd");
			}
		}

		/// <summary>
		///   Gets a value indicating whether we are in element enable mode.
		/// </summary>
		public bool ElementChooseEditMode
		{
			get { return this.elementChooseEditMode; }
			set
			{
				this.elementChooseEditMode = value;
				this.OnPropertyChanged("ElementChooseEditMode");
				this.OnPropertyChanged("IsPopupOpened");
			}
		}

		/// <summary>
		///   Gets a value indicating whether this instance is popup opened.
		/// </summary>
		/// <value>If the add element popup is opened true otherwise false.</value>
		public bool IsPopupOpened
		{
			// The add popup is open exactly while the choose mode is on, so closing the mode
			// closes the popup.
			get { return this.ElementChooseEditMode; }
		}

		/// <summary>
		///   Initializes a new instance of the <see cref="ListDescriptorViewModel" /> class.
		/// </summary>
		/// <param name="rootViewModel">The root view model.</param>
		/// <param name="owner">The owner.</param>
		/// <param name="descriptor">The descriptor.</param>
		public ListDescriptorViewModel(IRootViewModel rootViewModel, ITreeViewModelElement owner, IListDescriptor descriptor)
			: base(rootViewModel, owner, descriptor)
		{
			// Creatable types are read once at construction; the types view reflects this set, not
			// later descriptor changes.
			this.elementTypes = this.Descriptor.CreateableTypes;
		}

        #region OverridenMath
	    /// <summary>
        /// Performs additional custom processes when diposing a managed resource.
        /// </summary>
        protected override void Dispose(bool disposing)
	    {
	        // Dropping the type list and its view releases the references held for the popup.
	        this.elementTypes = null;
	        this.elementTypesView = null;
	        base.Dispose(disposing);
	    }

	    /// <summary>
        ///   Adds the new element.
        /// </summary>
        /// <param name = "element">The element.</param>
        public override void Add(object element)
        {
	        base.Add(element);

	        // Adding uses the type picked in the popup; with nothing picked the call does nothing
	        // and sets no error.
	        var elementType = this.SelectedElementToAdd;
	        if (elementType == null)
	        {
	            return;
	        }

	        var result = elementType.CheckCreateNew();
	        if (result)
	        {
	            elementType.CreateNew();

	            this.DeleteValidationError("this");
	            // Choose mode is left only on success, so after a refusal the popup stays open
	            // with the error shown.
	            this.ElementChooseEditMode = false;
	        }
	        else
	        {
	            this.AddValidationError("this", result);
	        }
        }

        /// <summary>
        ///   Deletes the element.
        /// </summary>
        /// <param name = "element">The element.</param>
        public override void DeleteElement(object element)
        {
	        base.DeleteElement(element);
	        var viewModel = element as IBaseElementViewModel;
	        // Without a selected element there is nothing to delete.
	        if (viewModel == null)
	        {
	            return;
	        }

	        // The entity behind the element view model is passed to both the check and the
	        // removal.
	        var result = this.Descriptor.CheckRemove(viewModel.GetEntity());

	        if (result)
	        {
	            this.Descriptor.Remove(viewModel.GetEntity());

	            this.DeleteValidationError("this");
	        }
	        else
	        {
	            this.AddValidationError("this", result);
	        }
        }

        /// <summary>
        /// Clears the Element by the CheckClear- and Clear method of the descriptor
        /// </summary>
        /// <param name="nothing">(just here for the command signature, can be anything)</param>
        public override void Clear(object nothing)
	    {
	        base.Clear(nothing);
	        var result = this.Descriptor.CheckClear();
	        if (result)
	        {
	            this.Descriptor.Clear();

	            this.DeleteValidationError("this");
	        }
	        else
	        {
	            this.AddValidationError("this", result);
	        }
        }
        /// <summary>
        /// Moves the selectewd element up
        /// </summary>
        /// <param name="obj">Element to move up</param>
        public override void MoveUp(object obj)
        {
	        base.MoveUp(obj);
	        var element = obj as IBaseElementViewModel;

	        if (element == null)
	        {
	            return;
	        }


	        // Moving the first element up gives -1 and is ignored without an error.
	        var index = this.GetElementIndex(element) - 1;
	        if (index < 0)
	        {
	            return;
	        }



	        var result = this.Descriptor.TryMove(element.GetEntity(), index);

	        if (result)
	        {
	            this.DeleteValidationError("this");
	        }
	        else
	        {
	            this.AddValidationError("this", result);
	        }
        }

        /// <summary>
        /// Moves the selectewd element down
        /// </summary>
        /// <param name="obj">Element to move down</param>
        public override void MoveDown(object obj)
        {
	        base.MoveDown(obj);
	        var element = obj as IBaseElementViewModel;

	        if (element == null)
	        {
	            return;
	        }

	        // Moving the last element down reaches the child count and is ignored without an
	        // error.
	        var index = this.GetElementIndex(element) + 1;
	        if (index >= this.Children.Count)
	        {
	            return;
	        }

	        var result = this.Descriptor.TryMove(element.GetEntity(), index);

	        if (result)
	        {
	            this.DeleteValidationError("this");
	        }
	        else
	        {
	            this.AddValidationError("this", result);
	        }
        }
        #endregion
	}
}
