using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using torneTec.SystemDesk.DialogFoundationWPF.WPFHelper;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl.ViewModels.Base;
using torneTec.SystemDesk.Entities.EntityFoundation.EntityDescriptors;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.ViewModels.Base
{
    /// <summary>
    /// abstract viewmodel for creating treeelements
    /// </summary>
    public abstract class TreeViewModelElement : ViewModel, ITreeViewModelElement
    {
        #region [ private / local ]

        /// <summary>
        /// Children are added and cleared in place, and the filtered view in the constructor wraps
        /// this instance, so it is never replaced while the element is alive.
        /// </summary>
        private ObservableCollection<ITreeViewModelElement> children = new ObservableCollection<ITreeViewModelElement>();
        private RelayCommand<object> validateCommand;
        private ITreeViewModelElement owner;

        private bool filterEnabled;
        private string currentFilterValue;

        private ICollectionView filteredChildren;

        private bool isLoaded;
        private bool isExpanded;
        private bool isCollectionElement;

        #endregion [ private / local ]

        #region [ ctors/dtor ]

        /// <summary>
        /// A null owner marks the root of the tree; PrefetchChildElements then reads the element
        /// from the dialog view model instead of from an owner.
        /// </summary>
        protected TreeViewModelElement(IRootViewModel rootViewModel, ITreeViewModelElement owner)
        {
            this.RootViewModel = rootViewModel;
            this.owner = owner;
            // GetDefaultView returns the view WPF shares for this collection, so the filter and
            // any sort descriptions set here apply wherever Children is bound.
            this.filteredChildren = CollectionViewSource.GetDefaultView(this.Children);
            this.filteredChildren.Filter = this.InternalFilter;
        }

        /// <summary>
        /// Copies the elements of the matching list descriptor on the original element into the
        /// dialog, so children can be built from them. Returns false when no element or original is
        /// found; the matching is by GUI property name.
        /// </summary>
        internal bool PrefetchChildElements(IListDescriptor descriptor)
        {
            IBaseElement element = null;
            // Without an owner this is the root, whose element comes from the dialog.
            if (this.Owner == null)
            {
                element = this.RootViewModel.DialogViewModel.GetElement();
            }
            else
            {
                // Owners that are not element view models, such as descriptor nodes, leave element
                // null and the method returns false.
                IBaseElementViewModel elementViewModel = this.Owner as IBaseElementViewModel;
                if (elementViewModel != null)
                {
                    element = elementViewModel.GetEntity() as IBaseElement;
                }
            }

            if (element != null)
            {
                IBaseElement originalElement = this.RootViewModel.DialogViewModel.DialogManager.GetOriginalForPrefetch(element);

                if (originalElement != null)
                {
                    IListDescriptor listDescriptorCopy = originalElement.Descriptors.FirstOrDefault(x => x.GetGuiPropertyName == descriptor.GetGuiPropertyName) as IListDescriptor;
                    List<IBaseElement> elements = listDescriptorCopy.Cast<IBaseElement>().ToList();

                    this.RootViewModel.DialogViewModel.DialogManager.CopyElementsToDialog(elements);
                    return true;
                }
            }

            return false;
        }

        #endregion [ ctors/dtor ]

        #region [ interface implementation and override]

        /// <summary>
        /// Gets the property name
        /// </summary>
        public abstract string PropertyName { get; }

        /// <summary>
        /// gets a value indicating if this has any children
        /// </summary>
        public abstract bool HasChildren { get; }

        /// <summary>
        /// checks for all children and adds them to the ChildCollection
        /// </summary>
        /// <param name="forceReload">indicates if children should be loaded even if they do exist in the childrenCollection</param>
        public abstract void LoadChildren(bool forceReload = false);

        /// <summary>
        /// command for validating of the current element
        /// </summary>
        public ICommand ValidateCommand
        {
            get
            {
                if (this.validateCommand == null)
                {
                    this.validateCommand = new RelayCommand<object>(this.Validate);
                }

                return this.validateCommand;
            }
        }

        /// <summary>
        /// the owner of the treeelement
        /// </summary>
        public ITreeViewModelElement Owner
        {
            get
            {
                return this.owner;
            }
        }

        /// <summary>
        /// returns the filteredCollectionView
        /// </summary>
        public ICollectionView FilteredChildCollection
        {
            get
            {
                return this.filteredChildren;
            }
        }

        /// <summary>
        /// the string value that the filter is based on
        /// </summary>
        public string CurrentFilterValue
        {
            get
            {
                return this.currentFilterValue;
            }

            set
            {
                // While filtering is disabled the setter ignores the value, so a filter can only
                // be set after FilterEnabled is true.
                if (this.FilterEnabled)
                {
                    // A non-empty filter expands the node first, which loads the children the
                    // filter is applied to.
                    if (!string.IsNullOrEmpty(value))
                    {
                        this.IsExpanded = true;
                    }

                    this.currentFilterValue = value;

                    // The view has to be refreshed by hand because the filter predicate reads this
                    // field and the view is not told when it changes.
                    this.filteredChildren.Refresh();
                    this.OnPropertyChanged("CurrentFilterValue");
                    this.OnPropertyChanged("Children");
                    this.OnPropertyChanged("HasChildren");
                }
            }
        }

        /// <summary>
        /// Gets the collection of child TreeViewModelElements
        /// </summary>
        public ObservableCollection<ITreeViewModelElement> Children
        {
            get
            {
                return this.children;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating if this treeViewModelElement should show its children or not
        /// </summary>
        public bool IsExpanded
        {
            get
            {
                return this.isExpanded;
            }

            set
            {
                this.isExpanded = value;

                // Expanding loads children lazily and collapsing throws them away, so Children is
                // only filled while the node is open.
                if (this.isExpanded && !this.IsLoaded)
                {
                    this.LoadChildren();
                }
                else if (!this.isExpanded && this.IsLoaded)
                {
                    this.UnLoadChildren();
                }

                this.OnPropertyChanged("IsExpanded");
            }
        }

        /// <summary>
        /// Gets a value indicating if this is a collection element
        /// </summary>
        public bool IsCollection { get; internal set; }

        /// <summary>
        /// Gets or sets a value indicating if this is a child element of a collection descriptor
        /// </summary>
        public bool IsCollectionElement
        {
            get
            {
                return this.isCollectionElement;
            }

            internal set
            {
                this.isCollectionElement = value;
                this.OnPropertyChanged("IsCollectionElement");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating if the elements children is loaded
        /// </summary>
        public bool IsLoaded
        {
            get
            {
                return this.isLoaded;
            }

            set
            {
                this.isLoaded = value;
                this.OnPropertyChanged("IsLoaded");
            }
        }

        /// <summary>
        /// Gets a value indicating if any validation errors exist, here or in a loaded child
        /// </summary>
        public bool HasValidationErrors
        {
            get
            {
                return this.ErrorCount > 0;
            }
        }

        /// <summary>
        /// Gets the number of validation errors
        /// </summary>
        public int ErrorCount
        {
            get
            {
                // The count is recursive but only over loaded children, so errors below collapsed
                // nodes are not included.
                return this.Children.Sum(item => item.ErrorCount) + this.ValidationErrors.Count;
            }
        }

        /// <summary>
        /// Gets a value indicating if any validation warnings exist, here or in a loaded child
        /// </summary>
        public bool HasValidationWarnings
        {
            get
            {
                return this.WarningCount > 0;
            }
        }

        /// <summary>
        /// Gets the number of validation warnings
        /// </summary>
        public int WarningCount
        {
            get
            {
                return this.Children.Sum(item => item.WarningCount) + this.ValidationWarnings.Count;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating if filter is enabled
        /// </summary>
        public bool FilterEnabled
        {
            get
            {
                return this.filterEnabled;
            }

            set
            {
                // The filter is cleared before the flag is turned off, because the
                // CurrentFilterValue setter does nothing once FilterEnabled is false.
                if (!value)
                {
                    this.CurrentFilterValue = string.Empty;
                }

                this.filterEnabled = value;
                this.OnPropertyChanged("FilterEnabled");
            }
        }

        #endregion [ interface implementation and override]

        #region [ helpers ] 

        /// <summary>
        /// An empty filter shows every child. Otherwise, only children implementing IIsFilterable
        /// whose PropertyName contains the filter, ignoring case, are kept; for example "port"
        /// matches "SenderPort".
        /// </summary>
        private bool InternalFilter(object element)
        {
            if (string.IsNullOrEmpty(this.CurrentFilterValue))
            {
                return true;
            }

            IIsFilterable isFilterableItem = element as IIsFilterable;

            return isFilterableItem != null && isFilterableItem.PropertyName.ToLower().Contains(this.CurrentFilterValue.ToLower());
        }

        /// <summary>
        /// Removes children from the Children collection
        /// </summary>
        /// <param name="forceUnload">A value indicting if unload should forced</param>
        public virtual void UnLoadChildren(bool forceUnload = false)
        {
            // forceUnload lets LoadChildren clear children left over after a reload even when
            // IsLoaded is false.
            if (this.IsLoaded || forceUnload)
            {
                foreach (ITreeViewModelElement treeViewModelElement in this.Children)
                {
                    // Children are checked first because they may already have been disposed
                    // elsewhere.
                    if (!treeViewModelElement.Disposed)
                    {
                        treeViewModelElement.Dispose();
                    }
                }

                this.Children.Clear();

                this.IsLoaded = false;

                // Collapses the node after clearing. The IsExpanded setter sees IsLoaded already
                // false, so it does not call back into UnLoadChildren.
                if (!this.Children.Any() && this.IsExpanded)
                {
                    this.IsExpanded = false;
                }
            }
        }

        /// <summary>
        /// Virtual method, call if this element should be validated
        /// </summary>
        /// <param name="element">Element to be validated</param>
        public virtual void Validate(object element)
        {
        }

        #endregion [ helpers ]

        #region [ dismantle ]

        /// <summary>
        /// cleans up the treeviewmodelelement
        /// </summary>
        /// <param name="disposing">Gets a value indicating whether or not is called from Dispose()</param>
        protected override void Dispose(bool disposing)
        {
            // Children are unloaded while the collections still exist, since the fields are nulled
            // right after.
            this.UnLoadChildren();
            this.filteredChildren = null;
            this.children = null;
            this.owner = null;

            if (this.validateCommand != null)
            {
                this.validateCommand.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion [ dismantle ]
    }
}
