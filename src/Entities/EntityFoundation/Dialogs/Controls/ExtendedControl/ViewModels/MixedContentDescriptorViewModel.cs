/*
 * Shows a mixed-content descriptor as a tree node whose children are view models for its entries:
 * base elements, object references, or string and value entries. A filterable list of creation
 * delegates feeds a popup. The user picks a choice, and SetCommand runs Add, which checks and
 * creates it. The descriptor's CollectionChanged events then add or remove the matching child view
 * models. Reference entries are tied by GUI property name to a reference list descriptor of the
 * owner element, which supplies destinations and performs replacement by selection or by a typed
 * path.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using torneTec.SystemDesk.DialogFoundationWPF.WPFHelper;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.Helper;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.ViewModels.Other;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.ViewModels.Base;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl.Helper;
using torneTec.SystemDesk.Entities.EntityFoundation.EntityDescriptors;

namespace torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl.ViewModels
{
    public class MixedContentDescriptorViewModel : BaseDescriptorViewModel<IMixedContentDescriptor>, IMultipleElementTypes, IHasPopup, ICanSuppressPropertyChangedEvent, IObjectReferenceOwner
    {
        #region fields and startup
        /// <summary>
        /// Each command is created the first time its property is read, and Dispose disposes only
        /// the ones that were created.
        /// </summary>
        private RelayCommand<object> setCommand;
        private RelayCommand<object> deleteCommand;
        private RelayCommand<object> clearCommand;
        /// <summary>
        /// Taken from the descriptor at construction; ElementTypesView reads it only once, when it
        /// first builds the cached view.
        /// </summary>
        private IEnumerable<ICreationDelegate> elementTypes;
        private string elementTypeFilterValue;
        private ICollectionView elementTypesView;
        private ICreationDelegate selectedElementToAdd;
        /// <summary>
        /// Backs both ElementChooseEditMode and IsPopupOpened, so the popup is open exactly while
        /// the chooser is in edit mode.
        /// </summary>
        private bool elementChooseEditMode;

        #region overrides

        public override bool HasChildren
        {
            get
            {
                // A null descriptor counts as having no children; CanClear relies on this, so
                // clearing is disabled for an empty list.
                return Descriptor != null && Descriptor.Any();
            }
        }
        #endregion

        public MixedContentDescriptorViewModel(torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.ViewModels.Base.IRootViewModel rootViewModel, ITreeViewModelElement owner, IMixedContentDescriptor descriptor)
            : base(rootViewModel, owner, descriptor)
        {
            elementTypes = Descriptor.CreateableTypes;
            // The handler keeps Children in step with the descriptor; Dispose removes it again.
            Descriptor.CollectionChanged += Descriptor_CollectionChanged;
        }

        public ICommand SetCommand
        {
            get { return setCommand ?? (setCommand = new RelayCommand<object>(Add)); }
        }

        public ICommand DeleteCommand
        {
            get { return deleteCommand ?? (deleteCommand = new RelayCommand<object>(Delete)); }
        }

        public ICommand ClearCommand
        {
            // CanClear gates the command on HasChildren, so clearing is offered only while the
            // descriptor holds at least one entry.
            get { return clearCommand ?? (clearCommand = new RelayCommand<object>(Clear, CanClear)); }
        }
        #endregion

        #region IMultipleElementTypes Members

        public IBaseElement OwnerElement
        {
            get
            {
                // Without an owner the node sits directly under the dialog, so the dialog's
                // element is used; an owner that is not a base element view model yields null.
                if (Owner == null)
                {
                    return RootViewModel.DialogViewModel.GetElement();
                }
                var baseElementViewModel = Owner as IBaseElementViewModel;
                if (baseElementViewModel != null)
                {
                    return baseElementViewModel.GetEntity() as IBaseElement;
                }
                return null;
            }
        }

        public IEnumerable<string> PossibleDests
        {
            get
            {
                return null;
            }
        }
        #endregion

        public ICollectionView ElementTypesView
        {
            get
            {
                // Built once and cached; a new filter value only refreshes it and never rebuilds
                // the list of choices.
                if (elementTypesView == null)
                {
                    var creationDelegates = new List<CreationDelegateWrapper>();

                    // Each creatable type is wrapped with its name, interface type and both
                    // delegates, so the filter can match it by TypeName.
                    foreach (ICreationDelegate element in elementTypes)
                    {
                        creationDelegates.Add(
                            new CreationDelegateWrapper(element.TypeName, element.InterfaceType, element.CreateNew,
                                                        element.CheckCreateNew));
                    }

                    if (Descriptor.IsMixedStringContentDescriptor)
                    {
                        // The string choice's check returns an empty result, and its creation adds
                        // an empty string child through CreateNewStringContent.
                        creationDelegates.Add(
                            new CreationDelegateWrapper("String", typeof(string), CreateNewStringContent,
                                                        () => { return ElementCheckResult.Empty; }));
                    }

                    // Each mixed-content reference list descriptor of the owner becomes its own
                    // entry, keyed by its GUI property name; Add and GetDescriptorByName later look
                    // the descriptor up again by that same name.
                    foreach (var orDescriptor in OwnerElement.Descriptors.Where(x => x.IsMixedContent && x.IsORListDescriptor))
                    {
                        // Reference choices pass no interface type, and their creation adds an
                        // empty reference child instead of a descriptor entry.
                        creationDelegates.Add(
                            new CreationDelegateWrapper(
                                orDescriptor.GetGuiPropertyName,null,
                                CreateNewORContent,
                                () => { return ElementCheckResult.Empty; }));
                    }

                    // Filter makes every Refresh call DoFilterElementTypes once per wrapper.
                    elementTypesView = CollectionViewSource.GetDefaultView(creationDelegates);
                    elementTypesView.Filter = DoFilterElementTypes;
                }
                return elementTypesView;
            }
        }

        public string ElementTypesFilterValue
        {
            get
            {
                return elementTypeFilterValue;
            }
            set
            {
                elementTypeFilterValue = value;
                // Refresh reapplies DoFilterElementTypes. For example, the value "str" keeps the
                // "String" choice because both sides are lowercased.
                ElementTypesView.Refresh();
                OnPropertyChanged("ElementTypesFilterValue");
                OnPropertyChanged("ElementTypesView");
            }
        }

        public ICreationDelegate SelectedElementToAdd
        {
            get { return selectedElementToAdd; }
            set
            {
                // Add reads this choice; while it is null, Add does nothing.
                selectedElementToAdd = value;
                OnPropertyChanged("SelectedElementToAdd");
            }
        }

        /// <summary>
        /// While true, the CollectionChanged handler returns at once, so descriptor changes made
        /// meanwhile leave Children untouched.
        /// </summary>
        private bool suppressPropertyChanged = false;
        /// <summary>
        /// implements suppress PropertyChanged event
        /// </summary>
        public bool SuppressPropertyChanged {
            get { return suppressPropertyChanged; }
            set { suppressPropertyChanged = value; }
        }

        public bool ElementChooseEditMode
        {
            get { return elementChooseEditMode; }
            // Also raises IsPopupOpened, because that property only mirrors this one.
            set { elementChooseEditMode = value; OnPropertyChanged("ElementChooseEditMode"); OnPropertyChanged("IsPopupOpened"); }
        }

        /// <summary>
        /// Returns if the popup is currently open or not.
        /// </summary>
        public bool IsPopupOpened
        {
            get { return ElementChooseEditMode; }
        }

        #region CollectionChanged

        private void Descriptor_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (SuppressPropertyChanged)
                return;

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Loaded children are patched by comparing every descriptor entry against
                    // them, so one event may add several children and an entry already shown is
                    // not added twice. For example, entries A, B, C against children A, B adds
                    // only C.
                    if (IsLoaded)
                    {
                        foreach (var state in Descriptor.MixedContentElements)
                        {
                            if (!Children.Any(x => x.Equals(state.BaseElement) || x.Equals(state.ObjectReference) || x.Equals(state.StringElement)))
                                Children.Add(CreateProperMixedContentViewModel(state));
                        }
                        if (Children.Count > 0)
                        {
                            // When the node is already expanded, the change notice is raised
                            // anyway so the view refreshes it.
                            if (!IsExpanded)
                                IsExpanded = true;
                            else
                                OnPropertyChanged("IsExpanded");
                        }
                    }
                    else
                    {
                        LoadChildren();
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (IsLoaded)
                    {
                        // Children with no matching entry are collected first and removed
                        // afterwards, because removing from Children while enumerating it would
                        // break the loop.
                        List<ITreeViewModelElement> childrenToDelete = new List<ITreeViewModelElement>();
                        foreach (var child in Children)
                        {
                            if (!Descriptor.MixedContentElements.Any(x => child.Equals(x.BaseElement) || child.Equals(x.ObjectReference) || child.Equals(x.StringElement)))
                                childrenToDelete.Add(child);
                        }
                        foreach (ITreeViewModelElement item in childrenToDelete)
                        {
                            Children.Remove(item);
                            // Each removed child is disposed as well as dropped from the tree.
                            item.Dispose();
                        }
                        // A node left with no children collapses.
                        if (!Children.Any())
                            IsExpanded = false;
                    }
                    else
                    {
                        UnLoadChildren();
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                    // A Reset carries no item details, so the children are unloaded with the flag
                    // set instead of being patched.
                    UnLoadChildren(true);
                    break;
            }
        }
        #endregion

        #region dispose
        /// <summary>
        /// called to detach generated common events and do cleanup
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            elementTypes = null;
            selectedElementToAdd = null;
            // The handler is unhooked before base disposal so descriptor changes no longer reach a
            // node that is being torn down.
            Descriptor.CollectionChanged -= Descriptor_CollectionChanged;

            if (setCommand != null)
                setCommand.Dispose();

            if (deleteCommand != null)
                deleteCommand.Dispose();

            if (clearCommand != null)
                clearCommand.Dispose();

            base.Dispose(disposing);
        }
        #endregion

        private void Add(object obj)
        {
            if (SelectedElementToAdd == null) return;

            // The check runs before creation; a failing result becomes this node's validation
            // error and the popup stays open.
            var checkResult = SelectedElementToAdd.CheckCreateNew();
            if (checkResult)
            {
                // Adding to Children happens inside the delegates, such as CreateNewORContent and
                // CreateNewStringContent, and not here.
                object element = SelectedElementToAdd.CreateNew();

                //Set path if it is a arpath edit info
                var orElement = element as ObjectReferenceListElement;
                if (orElement != null)
                {
                    // A reference choice's TypeName is the descriptor's GUI property name. It both
                    // locates the list for destinations and is stored for later replacement
                    // lookups.
                    orElement.ARPathEditInfo.PossibleDests = GetDescriptorByName(SelectedElementToAdd.TypeName).PossibleDests;
                    orElement.DescriptorPropertyName = SelectedElementToAdd.TypeName;
                }

                // On success, this node's error is cleared and the popup closes.
                DeleteValidationError("this");
                ElementChooseEditMode = false;
            }
            else
            {
                AddValidationError("this", checkResult);
            }
        }

        private void Delete(object obj)
        {
            IMixedContentElement removeElement = null;
            // Each child kind is matched to its descriptor entry in its own way. Base elements
            // match by entity, references by equality excluding entries with an Important access
            // error, and primitive values by their string form.
            if (obj is BaseElementViewModel)
            {
                removeElement = Descriptor.MixedContentElements.FirstOrDefault(x => x.BaseElement == ((IBaseElementViewModel)obj).GetEntity());
            }
            else if (obj is ObjectReferenceListElement)
            {
                var orElement = obj as ObjectReferenceListElement;
                removeElement = Descriptor.MixedContentElements.FirstOrDefault(x => x.ObjectReference.AccessError != ORTargetAccessErrorKind.Important && obj.Equals(x.ObjectReference));
                // With no matching entry the reference child is only a tree placeholder, so it is
                // dropped directly instead of through the descriptor.
                if (removeElement == null)
                {
                    Children.Remove(orElement);
                    orElement.Dispose();
                    if (!Children.Any())
                        IsExpanded = false;
                }
            }
            else if (obj is PrimitiveListElementViewModel)
            {
                var primitiveElement = obj as PrimitiveListElementViewModel;
                if (primitiveElement.Value != null)
                    removeElement = Descriptor.MixedContentElements.FirstOrDefault(x => (string.IsNullOrEmpty(x.StringElement) ? x.ValueElement != null ? x.ValueElement.ToString() : null : x.StringElement) == primitiveElement.Value.ToString());
                if (removeElement == null)
                {
                    Children.Remove(primitiveElement);
                    primitiveElement.Dispose();
                    if (!Children.Any())
                        IsExpanded = false;
                }
            }
            // DeleteContent changes the descriptor, and the handler's Remove case then drops the
            // matching child.
            if (removeElement != null)
                removeElement.DeleteContent();
        }

        private void Clear(object obj)
        {
            // The list is cleared only after the user confirms in the message box.
            if (RootViewModel.InteractionService.MessageBoxService.ShowClearCompleteListDescriptorQuestionMessage(PropertyName))
            {
                Descriptor.Clear();
                DeleteValidationError("this");
            }
        }

        private bool CanClear(object obj)
        {
            if (HasChildren)
                return true;
            return false;
        }

        private object CreateNewORContent()
        {
            // The reference child starts with no descriptor entry. It stays in the tree until
            // ReplaceARPathBySelection or ReplaceARPathManually fills it, and those methods remove
            // such an empty placeholder.
            var orElement = ViewModelCreator.CreateEmptyMixedContentObjectReferenceElementViewModel(this);
            Children.Add(orElement);

            // Same expand handling as the Add notification: an unloaded node loads all children,
            // while a loaded one expands or re-raises IsExpanded.
            if (IsLoaded)
            {
                if (Children.Count > 0)
                {
                    if (!IsExpanded)
                        IsExpanded = true;
                    else
                        OnPropertyChanged("IsExpanded");
                }
            }
            else
            {
                LoadChildren();
            }

            return orElement;
        }

        public ElementCheckResult ReplaceARPathBySelection(ObjectReferenceListElement element)
        {
            if (element == null)
            {
                // A null element changes nothing and returns an empty result.
                return ElementCheckResult.Empty;
            }

            //Get new reference from selection list
            var orList = GetDescriptorByName(element.DescriptorPropertyName);
            // Opens a single-select dialog limited to the list's ORefType and starting at the
            // element's current target. A cancelled dialog returns null, which leaves everything
            // unchanged.
            IBaseElement referencedElement = RootViewModel.InteractionService.SelectionDialogService.OpenSelectionDialogSingleSelect(RootViewModel.DialogViewModel, orList.ORefType, element.Target);
            if (referencedElement == null)
            {
                return ElementCheckResult.Empty;
            }

            //Check if Reference valid
            ElementCheckResult result = orList.CheckAdd(referencedElement);
            // The new target is checked before anything is removed, so a rejected choice keeps the
            // old reference and shows the error on the element.
            if (!result)
            {
                element.AddValidationError("this", result);
                return result;
            }

            //Remove old reference
            if (element.IsEmpty)
            {
                // An empty placeholder has no descriptor entry, so it is only removed from the
                // tree.
                Children.Remove(element);
                element.Dispose();
            }
            else
            {
                // A filled element's entry is found by path, dest and base, and removed from the
                // list before the new target is added.
                ObjectReferenceState objectReference = GetObjectReferenceState(orList, element);
                ElementCheckResult resultRemove = orList.TryRemove(objectReference);
                if (!resultRemove)
                {
                    element.AddValidationError("this", resultRemove);
                    return resultRemove;
                }
            }

            //Add new reference
            orList.TryAdd(referencedElement);
            // Once the new reference is added, this node's error is cleared.
            DeleteValidationError("this");

            return ElementCheckResult.Empty;
        }

        public ElementCheckResult ReplaceARPathManually(ObjectReferenceListElement objectToReplace, string arPath, string @base, string dest)
        {
            var orList = GetDescriptorByName(objectToReplace.DescriptorPropertyName);
            ObjectReferenceState unresTarget = GetObjectReferenceState(orList, objectToReplace);

            // The typed path, dest and base are checked against the list directly, and failures go
            // back to the caller instead of being set on the element.
            ElementCheckResult resultAdd = orList.CheckAdd(arPath, dest, @base);
            if (!resultAdd)
            {
                return resultAdd;
            }

            if (objectToReplace.IsEmpty)
            {
                objectToReplace.Dispose();
                Children.Remove(objectToReplace);
            }
            else
            {
                ElementCheckResult resultRemove = orList.TryRemove(unresTarget);
                if (!resultRemove)
                {
                    return resultRemove;
                }
            }
            // The old entry is removed, or the placeholder dropped, before the typed reference is
            // added.
            orList.TryAdd(arPath, dest, @base);

            return ElementCheckResult.Empty;
        }

        internal object CreateNewStringContent()
        {
            // The primitive child starts with a null value and receives AddStringContent and
            // RemoveStringContent as callbacks, so the descriptor is changed only through them.
            var primitiveElement = ViewModelCreator.CreatePrimitiveViewModel(this, null, typeof(string), AddStringContent, null, RemoveStringContent, null);

            Children.Add(primitiveElement);

            if (IsLoaded)
            {
                if (Children.Count > 0)
                {
                    if (!IsExpanded)
                        IsExpanded = true;
                    else
                        OnPropertyChanged("IsExpanded");
                }
            }
            else
            {
                LoadChildren();
            }

            return primitiveElement;
        }

        internal void AddStringContent(object newValue)
        {
            // Descriptors without string content ignore the value; the as cast passes any
            // non-string newValue on as null.
            if (Descriptor.IsMixedStringContentDescriptor)
            {
                var mixedStringDescriptor = Descriptor as IMixedStringContentDescriptor;
                if (mixedStringDescriptor != null)
                    mixedStringDescriptor.AddStringContent(newValue as string);
            }
        }

        internal bool RemoveStringContent(object value)
        {
            // Returns true once the descriptor's remove has been called, and false when the
            // descriptor has no string content.
            if (Descriptor.IsMixedStringContentDescriptor)
            {
                var mixedStringDescriptor = Descriptor as IMixedStringContentDescriptor;
                if (mixedStringDescriptor != null)
                {
                    mixedStringDescriptor.RemoveStringContent(value as string);
                    return true;
                }
            }
            return false;
        }
        
        public override void LoadChildren(bool forceReload = false)
        {
            // A forced reload runs over the existing children; the equality check keeps view
            // models that are already present from being added twice.
            if (!IsLoaded || forceReload)
            {
                foreach (var state in Descriptor.MixedContentElements)
                {
                    var viewModel = CreateProperMixedContentViewModel(state);

                    if (viewModel != null && !Children.Any(x => x.Equals(viewModel)))
                        Children.Add(viewModel);
                }
                // IsLoaded is set even when no child was created, so later Add and Remove
                // notifications patch Children instead of loading.
                IsLoaded = true;

                // A load only ever expands the node; it never collapses it.
                if (Children.Count > 0 && !IsExpanded)
                    IsExpanded = true;
            }
        }

        private ITreeViewModelElement CreateProperMixedContentViewModel(IMixedContentElement state)
        {
            // Entry kinds are tried in order: base element, then a reference unless its access
            // error is Important, then a string or value entry. Anything else yields null, which
            // LoadChildren skips.
            if (state.BaseElement != null)
            {
                return ViewModelCreator.CreateViewModel(this, state.BaseElement);
            }
            else
            {
                if (state.ObjectReference.AccessError != ORTargetAccessErrorKind.Important)
                {
                    var orElement = ViewModelCreator.CreateViewModel(this, state.ObjectReference) as ObjectReferenceListElement;
                    // Entries of a mixed reference property have no reference list descriptor of
                    // that name, so they keep the destinations they were created with.
                    var orList = GetDescriptorByName(state.ArAttribute);
                    if (orList != null)
                    {
                        orElement.ARPathEditInfo.PossibleDests = orList.PossibleDests;
                    }

                    // ArAttribute is stored so later replacements find the same list through
                    // GetDescriptorByName.
                    orElement.DescriptorPropertyName = state.ArAttribute;
                    return orElement;
                }
                else if (Descriptor.IsMixedStringContentDescriptor && (!string.IsNullOrEmpty(state.StringElement) || state.ValueElement != null))
                {
                    // An entry without a string is shown by its value element and that value's
                    // type.
                    var type = string.IsNullOrEmpty(state.StringElement) ? state.ValueElement.GetType() : typeof(string);
                    object value = string.IsNullOrEmpty(state.StringElement) ? state.ValueElement : state.StringElement;

                    return ViewModelCreator.CreatePrimitiveViewModel(this, value, type, state.ArAttribute, AddStringContent, null, RemoveStringContent, null);
                }
            }
            return null;
        }

        private IORListDescriptor GetDescriptorByName(string descriptorPropertyName)
        {
            // Returns null when no mixed reference list descriptor has that GUI name, or when the
            // match is not an IORListDescriptor.
            return OwnerElement.Descriptors.FirstOrDefault(x => x.IsMixedContent && x.IsORListDescriptor && x.GetGuiPropertyName == descriptorPropertyName) as IORListDescriptor;
        }

        private ObjectReferenceState GetObjectReferenceState(IORListDescriptor descriptor, ObjectReferenceListElement element)
        {
            // An entry matches only when path, dest and base all equal the element's; the result
            // is null when none does.
            return descriptor.AUTOSARReferences.FirstOrDefault(x =>
                    x.ExportInformation.Path == element.ARPath &&
                    x.ExportInformation.Dest == element.Dest &&
                    x.ExportInformation.Base == element.Base);
        }

        public bool DoFilterElementTypes(object obj)
        {
            // A null or empty filter shows every choice. Otherwise matching is a case-insensitive
            // substring test on TypeName; for example, "ING" keeps "String".
            if (string.IsNullOrEmpty(ElementTypesFilterValue))
                return true;

            var creationDelegate = obj as ICreationDelegate;
            return creationDelegate != null && creationDelegate.TypeName.ToLower().Contains(ElementTypesFilterValue.ToLower());
        }
    }
}
