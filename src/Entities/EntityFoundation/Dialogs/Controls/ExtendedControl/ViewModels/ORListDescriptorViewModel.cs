using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.Helper;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.ViewModels.Base;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.ViewModels.Other;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl.Helper;
using torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl.ViewModels.Base;
using torneTec.SystemDesk.Entities.EntityFoundation.EntityDescriptors;

namespace torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl.ViewModels
{
    /// <summary>
    /// This viewmodel provides functionality for a <see cref="IORListDescriptor"/>.
    /// </summary>
    public class ORListDescriptorViewModel : CollectionDescriptorViewModel<IORListDescriptor>, ICanEditARPath, IHasPopup, IObjectReferenceOwner
    {
        /// <summary>
        /// For editing the ARPath of this viewmodel
        /// </summary>
        private ARPathEditInfo arPathEditInfo;

        /// <summary>
        /// For editing the ARPath of this viewmodel
        /// </summary>
        public ARPathEditInfo ARPathEditInfo
        {
            get
            {
                return arPathEditInfo;
            }
        }

        /// <summary>
        /// Is the ARPath edit popup opened?
        /// </summary>
        public bool IsPopupOpened
        {
            get
            {
                // Reads false before the constructor has created the edit info, so bindings never
                // see a null reference here.
                return arPathEditInfo != null && arPathEditInfo.ARPathEditMode;
            }
        }

        /// <summary>
        /// Any childs?
        /// </summary>
        public override bool HasChildren
        {
            get
            {
                // AUTOSARReferences is checked as well as Count, so the node can show as
                // expandable even when Count is zero.
                return Descriptor != null && (Descriptor.Count > 0 || Descriptor.AUTOSARReferences.Any());
            }
        }

        /// <summary>
        /// The possible dests of these ARPath edit info concerning the <see cref="ARRef"/>
        /// </summary>
        public IEnumerable<string> PossibleDests
        {
            get { return Descriptor.PossibleDests; }
        }

        /// <summary>
        /// Creates a new instance of <see cref="ORListDescriptorViewModel"/>.
        /// </summary>
        /// <param name="rootViewModel">the root viewmodel to use.</param>
        /// <param name="owner">the owner of this viewmodel.</param>
        /// <param name="descriptor">the dialog descriptor to use.</param>
        public ORListDescriptorViewModel(IRootViewModel rootViewModel, ITreeViewModelElement owner, IORListDescriptor descriptor)
            : base(rootViewModel, owner, descriptor)
        {
            // PossibleDests reads Descriptor.PossibleDests, so the descriptor must already be set
            // by the base constructor at this point.
            this.arPathEditInfo = new ARPathEditInfo(this,PossibleDests);
            OnPropertyChanged("ARPathEditInfo");
        }

        /// <summary>
        /// Handles changes in the descriptors collection.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        internal override void Descriptor_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    //Create only the added items
                    if (IsLoaded)
                    {
                        // Walks every reference in the descriptor, not only the new items in
                        // e.NewItems, and creates view models just for those without a matching
                        // child.
                        foreach (var state in Descriptor.AUTOSARReferences)
                        {
                            if (!Children.Any(x => x.Equals(state)))
                            {
                                Children.Add(ViewModelCreator.CreateViewModel(this, state, true));
                            }
                            else
                            {
                                // A reference that already has a child causes a full unload and
                                // reload, so after this point Children mirrors the descriptor's
                                // current order.
                                UnLoadChildren();
                                LoadChildren();
                            }

                        }
                        if (Children.Count > 0)
                        {
                            if (!IsExpanded)
                            {
                                IsExpanded = true;
                            }
                            else
                            {
                                // When the node is already expanded, raising the notification
                                // again makes the view refresh the newly added rows.
                                OnPropertyChanged("IsExpanded");
                            }
                        }
                    }
                    else
                    {
                        // Children have not been built yet, so a first full load covers the new
                        // items as well.
                        LoadChildren();
                    }
                    break;

                case NotifyCollectionChangedAction.Remove:
                    //Remove all existing childs
                    if (IsLoaded)
                    {
                        // Each child is disposed before Children is cleared, so removed rows
                        // release their resources instead of being dropped while still alive.
                        foreach (var child in Children)
                        {
                            child.Dispose();
                        }
                        Children.Clear();
                        //Create new childs that are still left
                        LoadChildren(true);
                        if (!Children.Any())
                        {
                            // Collapses the node once the last reference has been removed, so an
                            // empty expanded node is never left behind.
                            IsExpanded = false;
                        }
                    }
                    else
                    {
                        UnLoadChildren();
                    }
                    break;

                case NotifyCollectionChangedAction.Reset:
                    //Loads all childs from start
                    LoadChildren(true);
                    break;

            }
        }

        /// <summary>
        /// Creates the ORProperties, which are the childs of this viewmodel.
        /// </summary>
        /// <param name="forceReload">States whether the ORProperties should be loaded or reloaded.</param>
        public override void LoadChildren(bool forceReload = false)
        {
            // A plain call after the first load is a no-op; only forceReload rebuilds the
            // children.
            if (!IsLoaded || forceReload)
            {
                //Remove existing
                if (Children.Count > 0)
                {
                    UnLoadChildren(true);
                }
                //Create new
                foreach (var state in Descriptor.AUTOSARReferences)
                {
                    Children.Add(ViewModelCreator.CreateViewModel(this, state, true));
                }
                // Set only after every child exists, so later Add and Remove notifications go
                // through the incremental paths above.
                IsLoaded = true;
                if (Children.Count > 0 && !IsExpanded)
                {
                    IsExpanded = true;
                }
            }
        }

        /// <summary>
        /// Replaces an AUTOSAR reference with another one given by an ARPath.
        /// </summary>
        /// <param name="objectToReplace">The ObjectReferenceListElement whose ARPath should be replaced.</param>
        /// <param name="arPath">The new ARPath to set.</param>
        /// <param name="base">The base for the new ARPath.</param>
        /// <param name="dest">The destination for the new ARPath.</param>
        /// <returns>
        /// The result of the ARPath replacement.
        /// </returns>
        public ElementCheckResult ReplaceARPathManually(ObjectReferenceListElement objectToReplace, string arPath, string @base, string dest)
        {
            //Get the state that has the corresponding information.
            var state = GetObjectReferenceState(objectToReplace);
            //check
            var checkRes = Descriptor.CheckAdd(arPath, dest, @base);
            // The new path is checked before the old entry is removed, so a rejected path leaves
            // the list unchanged.
            if (!checkRes)
            {
                return checkRes;
            }

            //delete old
            var removeRes = Descriptor.TryRemove(state);
            if (!removeRes)
            {
                return removeRes;
            }

            // The result of TryAdd is not examined; Empty is returned even if the add fails after
            // the old entry was removed.
            Descriptor.TryAdd(arPath, dest, @base);
            return ElementCheckResult.Empty;
        }

        /// <summary>
        /// Opens a selection dialog for changing the ARPath.
        /// </summary>
        /// <param name="elementToReplace">The element whose ARPath should be replaced.</param>
        /// <returns>
        /// The result of the ARPath replacement.
        /// </returns>
        public ElementCheckResult ReplaceARPathBySelection(ObjectReferenceListElement elementToReplace)
        {
            if (elementToReplace == null)
            {
                // Empty means no error; a missing element or a cancelled dialog is not treated as
                // a failure.
                return ElementCheckResult.Empty;
            }
            // The current target is passed as the dialog's starting selection.
            IBaseElement sel = RootViewModel.InteractionService.SelectionDialogService.OpenSelectionDialogSingleSelect(RootViewModel.DialogViewModel, Descriptor.ORefType, elementToReplace.Target);
            if (sel == null)
            {
                return ElementCheckResult.Empty;
            }
            else
            {
                ElementCheckResult addRes = Descriptor.CheckAdd(sel);
                if (!addRes)
                {
                    // A rejected selection is reported on the list itself, while a failed removal
                    // below is reported on the row.
                    AddValidationError("this", addRes);
                    return addRes;
                }

                ObjectReferenceState state = GetObjectReferenceState(elementToReplace);
                ElementCheckResult removeRes = Descriptor.TryRemove(state);
                if (!removeRes)
                {
                    elementToReplace.AddValidationError("this", removeRes);
                    return removeRes;
                }
                // Remove goes before add, so the descriptor never holds both the old and the new
                // reference at once.
                Descriptor.TryAdd(sel);
                DeleteValidationError("this");
                return ElementCheckResult.Empty;
            }
        }

        /// <summary>
        /// Sets the ARPath.
        /// </summary>
        /// <param name="arPath">The given ARPath.</param>
        /// <param name="actualDest">The given dest.</param>
        /// <param name="actualBase">The given base.</param>
        /// <returns>
        /// The result of the ARPath change.
        /// </returns>
        public ElementCheckResult SetARPath(string arPath, string actualDest, string actualBase)
        {
            var result = Descriptor.TryAdd(arPath, actualDest, actualBase);
            if (result)
            {
                // The string "this" is used as the property name, matching the key used for
                // validation errors on this view model.
                OnPropertyChanged("this");
            }
            return result;
        }

        /// <summary>
        /// Adds an element to the descriptor list.
        /// </summary>
        /// <param name="element">The element to add.</param>
        /// <seealso cref="torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl.ViewModels.Base.IListViewModel.Add(Object)" />
        public override void Add(object element)
        {
            //To use the Dialog Foundation the TryAdd() method of the descriptor should be called
            base.Add(element);
            // Passing null opens the selection dialog with no preselected element; a cancelled
            // dialog returns null.
            IEnumerable<IBaseElement> sel = RootViewModel.InteractionService.SelectionDialogService.OpenSelectionDialogMultiSelect(RootViewModel.DialogViewModel, Descriptor.ORefType, null);
            if (sel == null)
            {
                return;
            }
            bool rejected = false;
            foreach (var el in sel)
            {
                    // Each selected element is added on its own, so one rejection does not stop
                    // the rest. A rejection's error stays, even when a later element is accepted.
                    ElementCheckResult res = Descriptor.TryAdd(el);
                    if (res)
                    {
                        if (!rejected)
                        {
                            DeleteValidationError("this");
                        }
                    }
                    else
                    {
                        rejected = true;
                        AddValidationError("this", res);
                    }
            }
        }
        /// <summary>
        /// Deletes the specified element.
        /// </summary>
        /// <param name="element">The element to be deleted.</param>
        /// <seealso cref="torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl.ViewModels.Base.IListViewModel.DeleteElement(Object)" />
        public override void DeleteElement(object element)
        {
            //To use the Dialog Foundation the TryRemove should be called
            base.DeleteElement(element);
            // Only reference rows can be removed; any other object is ignored after the base call.
            var vm = element as ObjectReferenceListElement;
            if (vm == null)
            {
                return;
            }
            var state = GetObjectReferenceState(vm);
            var res = Descriptor.TryRemove(state);
            if (res)
            {
                DeleteValidationError("this");
                vm.DeleteValidationError("this");
            }
            else
            {
                AddValidationError("this", res);
                vm.AddValidationError("this", res);
            }
        }

        /// <summary>
        /// Removes all descriptor.
        /// </summary>
        /// <param name="nothing">Rudimentary - Will not be used.</param>
        /// <seealso cref="torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl.ViewModels.Base.IListViewModel.Clear(Object)" />
        public override void Clear(object nothing)
        {
            //To use the Dialog Foundation the TryClear should be called
            base.Clear(nothing);
            var res = Descriptor.TryClear();
            if (res)
            {
                DeleteValidationError("this");
            }
            else
            {
                AddValidationError("this", res);
            }
        }

        /// <summary>
        /// Elements in the descriptor list will be moved up of one entry.
        /// </summary>
        /// <param name="obj">The object to move.</param>
        /// <seealso cref="torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl.ViewModels.Base.IListViewModel.MoveUp(Object)" />
        public override void MoveUp(object obj)
        {
            base.MoveUp(obj);
            var vm = obj as ObjectReferenceListElement;
            if (vm == null)
            {
                return;
            }
            var state = GetObjectReferenceState(vm);
            // The index comes from the row's position, which assumes Children follows the
            // descriptor order.
            var index = GetElementIndex(vm) - 1;
            // The first row cannot move up, so no move is attempted.
            if (index < 0)
            {
                return;
            }
            //To use the Dialog Foundation the TryMove should be called
            var result = Descriptor.TryMove(state, index);
            if (result)
            {
                DeleteValidationError("this");
            }
            else
            {
                AddValidationError("this", result);
            }
        }

        /// <summary>
        /// Elements in the descriptor list will be moved down of one entry.
        /// </summary>
        /// <param name="obj">The element to move.</param>
        /// <seealso cref="torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl.ViewModels.Base.IListViewModel.MoveDown(Object)" />
        public override void MoveDown(object obj)
        {
            base.MoveDown(obj);
            var vm = obj as ObjectReferenceListElement;
            if (vm == null)
            {
                return;
            }
            var state = GetObjectReferenceState(vm);
            var index = GetElementIndex(vm) + 1;
            // The last row cannot move down; the bound is taken from Children rather than from the
            // descriptor.
            if (index >= Children.Count)
            {
                return;
            }
            //To use the Dialog Foundation the TryMove should be called
            var result = Descriptor.TryMove(state, index);
            if (result)
            {
                DeleteValidationError("this");
            }
            else
            {
                AddValidationError("this", result);
            }
        }

        /// <summary>
        /// Returns the object reference state given by the element.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns>The object reference state the element corresponds to.</returns>
        private ObjectReferenceState GetObjectReferenceState(ObjectReferenceListElement element)
        {
            // A row is matched to its state by path, destination and base together. The result is
            // null when nothing matches, and the first match wins if there are duplicates.
            return Descriptor.AUTOSARReferences.FirstOrDefault(x => x.ExportInformation.Path == element.ARPath && x.ExportInformation.Dest == element.Dest && x.ExportInformation.Base == element.Base);
        }
    }
}
