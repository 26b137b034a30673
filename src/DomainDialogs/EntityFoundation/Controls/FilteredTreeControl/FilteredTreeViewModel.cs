using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.FilteredTreeControl.ViewModels;
using torneTec.SystemDesk.Entities.AUTOSAR403.AutosarTopLevelStructure;
using torneTec.SystemDesk.Entities.AUTOSAR403.GenericStructure.GeneralTemplateClasses;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.FilteredTreeControl
{

    /// <summary>
    /// View model for the filter control.
    /// </summary>
    public class FilteredTreeViewModel :  INotifyPropertyChanged
    {
        private List<ITreeElementViewModel> selectedTreeElements;
        private ITreeElementViewModel focusedElement;
        private readonly ObservableCollection<ITreeElementViewModel> elements = new ObservableCollection<ITreeElementViewModel>();
        private List<IBaseElement> leafElements;
        /// <summary>
        /// Dict to find created object so we can add children to parents without redundant loop search
        /// </summary>
        private Dictionary<IBaseElement, ITreeElementViewModel> dict;
        /// <summary>
        /// SelectionMode indicates if the tree control should use a checkboxes for selections or the default selection.
        /// </summary>
        private SelectionMode selectionMode;
        private List<IBaseElement> selectedElements = new List<IBaseElement>();
        private bool showFilter = true;
        private bool isExpanded;

        /// <summary>
        /// Initializes a new instance of the FilteredTreeViewModel class.
        /// </summary>
        public FilteredTreeViewModel()
        {
            selectedTreeElements = new List<ITreeElementViewModel>();
            dict = new Dictionary<IBaseElement, ITreeElementViewModel>();
        }

        /// <summary>
        /// Gets the collection of all elements.
        /// </summary>
        public ObservableCollection<ITreeElementViewModel> Elements
        {
            get { return elements; }
        }

        /// <summary>
        /// Gets or sets the elements which are currently selected.
        /// </summary>
        protected List<IBaseElement> SelectedElements
        {
            get { return selectedElements; }
            set { selectedElements = value; }
        }

        /// <summary>
        /// Gets or sets all currently selected elements (extended selection mode).
        /// </summary>
        public List<ITreeElementViewModel> SelectedTreeElements
        {
            get { return selectedTreeElements; }
            set
            {
                selectedTreeElements = value;
                OnPropertyChanged("SelectedTreeElements");
            }
        }

        /// <summary>
        /// Gets or sets the focused element.
        /// </summary>
        public ITreeElementViewModel FocusedElement
        {
            get
            {
                return focusedElement;
            }
            set
            {
                // Null and a re-assignment of the current node are ignored. Focus can only be
                // moved, never cleared through this setter.
                if (value != focusedElement && value != null)
                {
                    focusedElement = value;
                    if (SelectionMode == SelectionMode.SingleSelection && value != null)
                    {
                        // In single selection mode, the focused node is the whole selection. In checkbox
                        // mode, the selection is kept by LeafElementIsSelectedChanged instead.
                        SelectedTreeElements.Clear();
                        SelectedTreeElements.Add(value);
                    }
                    if (OnFocusedElementChanged != null)
                    {
                        OnFocusedElementChanged(this, EventArgs.Empty);
                    }
                    // Subclasses are refreshed before the FocusedElement change notification is
                    // raised.
                    RefreshPropertyView();
                    OnPropertyChanged("FocusedElement");
                }
            }
        }

        /// <summary>
        /// Gets or sets the selection mode.
        /// The expected values are SelectionMode.CheckboxSelection or SelectionMode.SingleSelection.
        /// </summary>
        public SelectionMode SelectionMode
        {
            get { return selectionMode; }
            set
            {
                selectionMode = value;
                OnPropertyChanged("SelectionMode");
            }
        }

        /// <summary>
        /// Gets or sets a value wheter the filter button will be preselected or not.
        /// </summary>
        public bool ShowFilter
        {
            get { return showFilter; }
            set
            {
                showFilter = value;
                OnPropertyChanged("ShowFilter");
            }
        }

        /// <summary>
        /// Gets or sets whether the tree branches are expanded or collapsed.
        /// Expanded = true, Collapsed = false
        /// </summary>
        public bool IsExpanded
        {
            get { return isExpanded; }
            set
            {
                isExpanded = value;
                OnPropertyChanged("IsExpanded");
            }
        }

        #region eventhandling
        /// <summary>
        /// Event will be triggered if an element in the tree was focused.
        /// </summary>
        public event EventHandler OnFocusedElementChanged;

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string s)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(s));
            }
        }
        #endregion

        #region CreateTreeByOwner
        /// <summary>
        /// Provides the recursive upward search for parent elements of given leaf elements and builds the complete filter tree.
        /// </summary>
        /// <param name="leafs">List of leaf objects.</param>
        public void CreateTreeByOwner(List<IBaseElement> leafs)
        {
            // Every leaf walks up its owner chain. A chain stops at the first ancestor already in
            // the tree, or at an element owned by an IAUTOSAR root; such an element becomes a
            // top-level entry. Nodes are created once per SdId, so calling this again adds to the
            // existing tree instead of rebuilding it.
            leafElements = leafs;
            foreach (var leaf in leafs)
            {                
                CreateLeafElementBranch(leaf, true);
            }

            // Sorting is done only after all branches exist, because later leaves can still add
            // children to nodes built earlier.
            SortCollection(Elements);
            foreach (var node in Elements)
            {
                SortTreeChildren(node);
            }
        }

        private void CreateLeafElementBranch(IBaseElement leafElement, bool isLeaf)
        {
            if (ContainsKey(dict, leafElement.Owner))
            {
                // The node exists but is not yet linked to its owner's node, as happens when it
                // was created as a parentless branch on an earlier pass. It is linked now instead
                // of being duplicated.
                if (ContainsKey(dict, leafElement) && !(GetTreeElement(dict, leafElement.Owner).Children.Contains(GetTreeElement(dict, leafElement))) )
                {
                    GetTreeElement(dict, leafElement).Owner = GetTreeElement(dict, leafElement.Owner);
                    GetTreeElement(dict, leafElement.Owner).Children.Add(GetTreeElement(dict, leafElement));
                }
                else //branch with children already exists-->return
                {
                    // The node is already under its owner, so the rest of the chain above it is
                    // complete as well. A leaf whose node was built earlier as the owner of
                    // another leaf takes its prior selection and checkbox handler now.
                    if(ContainsKey(dict, leafElement) && GetTreeElement(dict, leafElement.Owner).Children.Contains(GetTreeElement(dict, leafElement)))
                    {
                        if (isLeaf)
                        {
                            var node = GetTreeElement(dict, leafElement);
                            if (SelectedElements.Any(se => se != null && se.SdId == leafElement.SdId) && !SelectedTreeElements.Contains(node))
                            {
                                SelectedTreeElements.Add(node);
                            }
                            if (SelectionMode == SelectionMode.CheckboxSelection)
                            {
                                node.PropertyChanged -= LeafElementIsSelectedChanged;
                                node.PropertyChanged += LeafElementIsSelectedChanged;
                            }
                        }
                        return;
                    }
                    AddChildToBranch(GetTreeElement(dict, leafElement.Owner), leafElement, isLeaf);
                }

                //new Treenode creation ends at this point, best case - element branch already exists, so just add child, but break up
                if (leafElement.Owner is IAUTOSAR)
                {
                    // The element has no dedicated view model owned by an IAUTOSAR root, so it
                    // becomes a root. If it already sits in Elements it is added again, because
                    // the preceding return is only taken when it was already linked.
                    Elements.Add(GetTreeElement(dict, leafElement));
                }
            }
            else
            {
                // The owner has no node yet, so one is created. Its own owner is linked afterwards
                // by the recursive call below, or, at the root, it stays detached.
                var branch = AddBranch(leafElement.Owner);
                if (ContainsKey(dict, leafElement))
                {
                    GetTreeElement(dict, leafElement).Owner = branch;
                    branch.Children.Add(GetTreeElement(dict, leafElement));
                }else
                 AddChildToBranch(branch, leafElement, isLeaf);

                //new Treenode creation ends at this point, worst case - element has no owner, just add child to list of elements
                if (leafElement.Owner is IAUTOSAR)
                {
                    Elements.Add(GetTreeElement(dict, leafElement));
                    return;
                }
                //new Treenode creation reduces to single object creation
                if (leafElement.Owner != null)
                {
                    // The owner now becomes the element to attach. isLeaf is false, so owners
                    // never get the checkbox handler.
                    CreateLeafElementBranch(leafElement.Owner, false);
                }
            }
        }

        private void AddChildToBranch(ITreeElementViewModel branch, IBaseElement leafElement, bool isLeaf)
        {
            ITreeElementViewModel treeElement = null;
            if (leafElement is IReferrable)
            {
                treeElement = new ReferrableTreeElementViewModel((IReferrable)leafElement);
            }
            else
            {
                treeElement = new BaseElementTreeElementViewModel(leafElement);
            }

            // only save already existing selection. adding new entries is done in filter control
            foreach (IBaseElement se in SelectedElements)
            {
                if (se != null && se.SdId == leafElement.SdId)
                {
                    SelectedTreeElements.Add(treeElement);
                }
            }

            // Only true leaves take part in checkbox selection. Ancestor nodes created for
            // structure never change SelectedTreeElements through IsSelected.
            if (isLeaf && SelectionMode == SelectionMode.CheckboxSelection)
            {
                treeElement.PropertyChanged += LeafElementIsSelectedChanged;
            }

            //set reference for backwards navigation (important for searching objects in panels)
            treeElement.Owner = GetTreeElement(dict, leafElement.Owner);
            branch.Children.Add(treeElement);
            // The element is registered last. A duplicate key throws here, but the SdId checks in
            // CreateLeafElementBranch keep that from happening for already known elements.
            dict.Add(leafElement, treeElement);
        }

        private ITreeElementViewModel AddBranch(IBaseElement element)
        {
            ITreeElementViewModel treeElement = null;
            if (element is IReferrable)
            {
                treeElement = new ReferrableTreeElementViewModel((IReferrable)element);
            }
            else
            {
                treeElement = new BaseElementTreeElementViewModel(element);
            }

            dict.Add(element, treeElement);
            return treeElement;
        }

        private bool ContainsKey(Dictionary<IBaseElement, ITreeElementViewModel> dict, IBaseElement element)
        {
            // This is a linear scan over all nodes, so building the tree is quadratic in the
            // number of nodes.
            return dict.Any(entry => entry.Key.SdId == element.SdId);
        }

        private ITreeElementViewModel GetTreeElement(Dictionary<IBaseElement, ITreeElementViewModel> dict, IBaseElement element)
        {
            return dict.Where(entry => entry.Key.SdId == element.SdId).Select(entry => entry.Value).FirstOrDefault();
        }


        #region Sort
        public void SortTreeChildren(ITreeElementViewModel treeElementViewModel)
        {
            foreach (var o in treeElementViewModel.Children)
            {
                if (o.HasChildren)
                {
                    SortTreeChildren(o);
                }
            }
            SortCollection(treeElementViewModel.Children);
        }

        public void SortCollection(ObservableCollection<ITreeElementViewModel> source)
        {
            if (source == null)
            {
                return;
            }

            // A bubble sort done in place with Remove and Insert, so bound views receive move
            // notifications instead of a reset. The order is ordinal on DisplayName, so "Zeta"
            // comes before "alpha".
            for (int i = source.Count - 1; i >= 0; i--)
            {
                for (int j = 1; j <= i; j++)
                {
                    ITreeElementViewModel o1 = source[j - 1];
                    ITreeElementViewModel o2 = source[j];
                    if (String.CompareOrdinal(o1.DisplayName, o2.DisplayName) > 0)
                    {
                        // Remove takes out the first equal item. Because the views are distinct
                        // instances, this is o1 at position j-1, and inserting it at j swaps it
                        // with o2.
                        source.Remove(o1);
                        source.Insert(j, o1);
                    }
                }
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// Calls filters and refreshs the filter condition.
        /// </summary>
        protected virtual void RefreshPropertyView()
        {
        }

        #region GetChildrenToInterface
        /// <summary>
        /// Provides a recusive deep search for child elements by using its interface reference.
        /// </summary>
        /// <typeparam name="TInterface">Name of the Entity interface.</typeparam>
        /// <param name="owner">Element on top of which the search should be started.</param>
        /// <returns>List of child elements by interface reference.</returns>
        protected List<IBaseElement> GetChildrenToInterface<TInterface>(IBaseElement owner) where TInterface : IBaseElement
        {
            var elements = new List<IBaseElement>();
            GetElementsToInterface<TInterface>(elements, owner);
            return elements;
        }
        #endregion

        private void GetElementsToInterface<TInterface>(List<IBaseElement> elements, IBaseElement owner)
            where TInterface : IBaseElement
        {
            // The search is post-order, so the descendants of a match are listed before the match
            // itself. The owner is never included.
            foreach (IBaseElement ownedEntity in owner.OwnedEntities)
            {
                GetElementsToInterface<TInterface>(elements, ownedEntity);
                if (ownedEntity is TInterface)
                {
                    elements.Add(ownedEntity);
                }
            }
        }

        private void Filter()
        {
        }

        private void CallChildrenFilterRefresh(ITreeElementViewModel treeElementViewModel)
        {
        }

        private void CheckNodeVisibilityToFilter(ITreeElementViewModel treeElementViewModel)
        {
        }

        /// <summary>
        /// Filter for elements.
        /// </summary>
        /// <param name="item">Element as object.</param>
        /// <returns>
        /// True or false.
        /// </returns>
        protected virtual bool OnFilter(object item)
        {
            return true;
        }

        private void LeafElementIsSelectedChanged(object sender, PropertyChangedEventArgs eventargs)
        {
            // Only IsSelected changes matter. The Contains checks keep the list free of duplicates
            // when the same value is raised again.
            if (eventargs.PropertyName == "IsSelected")
            {
                var viewModel = sender as ITreeElementViewModel;
                if (viewModel != null && viewModel.IsSelected)
                {
                    if (!SelectedTreeElements.Contains(viewModel))
                    {
                        SelectedTreeElements.Add(viewModel);
                    }
                }
                else if (viewModel != null && !viewModel.IsSelected)
                {
                    if (SelectedTreeElements.Contains(viewModel))
                    {
                        SelectedTreeElements.Remove(viewModel);
                    }
                }
            }
        }
    }
}
