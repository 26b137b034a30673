/*
 * Tree node for a list descriptor whose children are element view models that ViewModelCreator
 * builds for each item. The node keeps those children in step with the descriptor through its
 * CollectionChanged events. Before a full load, it asks PrefetchChildElements to copy the original
 * list's elements into the dialog. Its set, delete, clear, move-up and move-down commands are
 * created lazily and call virtual methods that do nothing here; clearing first asks for
 * confirmation through the message box service. When default sorting applies, the filtered child
 * view is sorted by ElementType and then PropertyName.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using torneTec.SystemDesk.DialogFoundationWPF.WPFHelper;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl.Helper;
using torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl.ViewModels.Base;
using torneTec.SystemDesk.Entities.EntityFoundation.EntityDescriptors;
using System.Windows.Input;
using torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl.ViewModels;
using System.Collections;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.ViewModels.Base
{
    /// <summary>
    /// abstract baseclass for collection descriptorViewModels
    /// </summary>
    /// <typeparam name="TElement">DescriptorType</typeparam>
    public abstract class CollectionDescriptorViewModel<TElement> : BaseDescriptorViewModel<TElement>, ICollectionDescriptorViewModel
        where TElement : class, IListDescriptor, IEnumerable
    {
        #region [ ctors/dtor ]

        /// <summary>
        /// The descriptor must not be null, as it is subscribed to at once. Sort can run in the
        /// constructor because the TreeViewModelElement constructor has already created
        /// FilteredChildCollection over Children, so the sort descriptions also apply to children
        /// added later.
        /// </summary>
        protected CollectionDescriptorViewModel(IRootViewModel rootViewModel, ITreeViewModelElement owner, TElement element)
            : base(rootViewModel, owner, element)
        {
            this.Descriptor.CollectionChanged += this.Descriptor_CollectionChanged;
            this.Sort();
        }

        internal virtual void Descriptor_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add, Remove and Reset are handled; Move and Replace leave Children unchanged.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // A loaded node appends view models only for the new items instead of
                    // rebuilding, which keeps existing children and their state.
                    if (this.IsLoaded)
                    {
                        foreach (object item in e.NewItems)
                        {
                            ITreeViewModelElement treeViewModelElement = ViewModelCreator.CreateViewModel(this, item, true);
                            if (treeViewModelElement != null)
                            {
                                this.Children.Add(treeViewModelElement);
                            }
                        }

                        // A collapsed node is expanded; setting IsExpanded while IsLoaded is
                        // already true does not load again. An expanded node only raises
                        // IsExpanded so the view updates.
                        if (this.Children.Count > 0)
                        {
                            if (!this.IsExpanded)
                            {
                                this.IsExpanded = true;
                            }
                            else
                            {
                                this.OnPropertyChanged("IsExpanded");
                            }
                        }
                    }
                    else
                    {
                        // An unloaded node builds all its children at once, and LoadChildren also
                        // expands it when there are children.
                        this.LoadChildren();
                    }

                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (this.IsLoaded)
                    {
                        foreach (object item in e.OldItems)
                        {
                            // The node is found through Equals, which for element view models
                            // matches the element object itself. Items without a node are ignored,
                            // and only the first match is removed.
                            if (this.Children.Any(x => x.Equals(item)))
                            {
                                var itemToDelete = this.Children.FirstOrDefault(x => x.Equals(item));
                                this.Children.Remove(itemToDelete);
                            }
                        }

                        // Setting IsExpanded to false while loaded also runs UnLoadChildren
                        // through the setter, so an emptied list ends up collapsed and marked as
                        // not loaded.
                        if (!this.Children.Any())
                        {
                            this.IsExpanded = false;
                        }
                    }
                    else
                    {
                        this.UnLoadChildren();
                    }

                    break;
                case NotifyCollectionChangedAction.Reset:
                    // A reset rebuilds every child from the descriptor, whether the node was
                    // loaded or not.
                    this.LoadChildren(true);
                    break;
            }
        }

        #endregion [ ctors/dtor ]

        #region [ interface implementation and override ]

        /// <summary>
        /// Each command is created on first read of its property and reused afterwards; Dispose
        /// disposes only the ones that were created.
        /// </summary>
        private RelayCommand<object> setCommand;
        private RelayCommand<object> deleteCommand;
        private RelayCommand clearCommand;
        private RelayCommand<object> moveUpCommand;
        private RelayCommand<object> moveDownCommand;

        public ICommand SetCommand
        {
            get
            {
                if (this.setCommand == null)
                {
                    this.setCommand = new RelayCommand<object>(this.Add);
                }

                return this.setCommand;
            }
        }

        public ICommand DeleteCommand
        {
            get
            {
                if (this.deleteCommand == null)
                {
                    this.deleteCommand = new RelayCommand<object>(this.DeleteElement);
                }

                return this.deleteCommand;
            }
        }

        public ICommand ClearCommand
        {
            get
            {
                if (this.clearCommand == null)
                {
                    // Clear is the only command with a can-execute check: CanClear enables it
                    // while HasChildren is true.
                    this.clearCommand = new RelayCommand(this.CheckClear, this.CanClear);
                }

                return this.clearCommand;
            }
        }

        public ICommand MoveUpCommand
        {
            get
            {
                if (this.moveUpCommand == null)
                {
                    this.moveUpCommand = new RelayCommand<object>(this.MoveUp);
                }

                return this.moveUpCommand;
            }
        }

        public ICommand MoveDownCommand
        {
            get
            {
                if (this.moveDownCommand == null)
                {
                    this.moveDownCommand = new RelayCommand<object>(this.MoveDown);
                }

                return this.moveDownCommand;
            }
        }

        /// <summary>
        /// Gets a value indicating if the descriptor use the default sorting (Collection => EntityTypename, Collection => PropertyName)
        /// </summary>
        public bool DefaultSorting
        {
            get
            {
                // When there is no descriptor, default sorting is assumed.
                return this.Descriptor == null ? true : this.Descriptor.IsDefaultSorting;
            }
        }

        /// <summary>
        /// gets a value indicating if the collection has children or not
        /// </summary>
        public override bool HasChildren
        {
            get
            {
                // This counts the descriptor's items, not the loaded Children, so a collapsed,
                // unloaded node still shows as expandable.
                if (this.Descriptor != null && this.Descriptor.Count > 0)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Dispose Method
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // This must run before base.Dispose, because BaseDescriptorViewModel.Dispose sets the
            // descriptor to null and this line would then fail.
            this.Descriptor.CollectionChanged -= this.Descriptor_CollectionChanged;

            // The base dispose unloads and disposes the children; the commands are disposed after
            // it.
            base.Dispose(disposing);

            if (this.setCommand != null)
            {
                this.setCommand.Dispose();
            }

            if (this.deleteCommand != null)
            {
                this.deleteCommand.Dispose();
            }

            if (this.clearCommand != null)
            {
                this.clearCommand.Dispose();
            }

            if (this.moveUpCommand != null)
            {
                this.moveUpCommand.Dispose();
            }

            if (this.moveDownCommand != null)
            {
                this.moveDownCommand.Dispose();
            }
        }

        /// <summary>
        /// checks for  all children and adds them to the ChildCollection
        /// </summary>
        /// <param name="forceReload">indicates if children should be loaded from the dialog element even if they do exist in the childrenCollection</param>
        public override void LoadChildren(bool forceReload = false)
        {
            if (!this.IsLoaded || forceReload)
            {
                if (this.Children.Count > 0)
                {
                    this.UnLoadChildren(true);
                }

                // Runs before the items are read, and its result is not used; when an original
                // element is found, its matching list's elements are copied into the dialog.
                this.PrefetchChildElements(this.Descriptor);

                // Every item must be an IBaseElement, or the implicit cast in foreach throws
                // InvalidCastException.
                foreach (IBaseElement item in this.Descriptor)
                {
                    ITreeViewModelElement element = ViewModelCreator.CreateViewModel(this, item, true);

                    if (element != null)
                    {
                        this.Children.Add(element);
                    }
                }

                this.IsLoaded = true;

                // Unlike an element node, a collection expands itself after loading when it has
                // children; because IsLoaded is already true, the setter does not load again.
                if (this.Children.Count > 0 && !this.IsExpanded)
                {
                    this.IsExpanded = true;
                }
            }
        }

        /// <summary>
        /// Add, DeleteElement, Clear, MoveDown and MoveUp do nothing here; the commands call them,
        /// so a subclass must override them for the commands to act.
        /// </summary>
        public virtual void Add(object obj)
        {
        }

        public virtual void DeleteElement(object element)
        {
        }

        public virtual void Clear(object nothing)
        {
        }

        private void CheckClear(object obj)
        {
            // The question shows this node's PropertyName, and Clear(null) runs only when the user
            // confirms.
            if (this.RootViewModel.InteractionService.MessageBoxService.ShowClearCompleteListDescriptorQuestionMessage(this.PropertyName))
            {
                this.Clear(null);
            }
        }

        private bool CanClear(object obj)
        {
            if (this.HasChildren)
            {
                return true;
            }

            return false;
        }

        public virtual void MoveDown(object obj)
        {
        }

        public virtual void MoveUp(object obj)
        {
        }

        /// <summary>
        /// Returns -1 when the element is not among the loaded Children.
        /// </summary>
        internal int GetElementIndex(ITreeViewModelElement listElement)
        {
            return this.Children.IndexOf(listElement);
        }

        public void Sort()
        {
            // Without a view, or without default sorting, any existing sort descriptions are left
            // as they are. For example, children (ElementType X, name B) and (Y, A) show as B then
            // A, because type is sorted before name.
            if (this.FilteredChildCollection != null && this.DefaultSorting)
            {
                // Clearing first stops repeated Sort calls from stacking duplicate sort
                // descriptions.
                this.FilteredChildCollection.SortDescriptions.Clear();
                this.FilteredChildCollection.SortDescriptions.Add(new SortDescription("ElementType", ListSortDirection.Ascending));
                this.FilteredChildCollection.SortDescriptions.Add(new SortDescription("PropertyName", ListSortDirection.Ascending));

                // Refresh applies the new order and runs InternalFilter again.
                this.FilteredChildCollection.Refresh();
            }
        }

        #endregion [ interface implementation and override ]
    }
}
