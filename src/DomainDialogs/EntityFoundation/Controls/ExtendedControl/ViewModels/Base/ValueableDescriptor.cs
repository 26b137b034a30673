/*
 * Base tree view model for a property descriptor that holds a single value. On construction, and
 * again whenever the descriptor raises PropertyChanged for this node's PropertyName, it builds an
 * element view model from Descriptor.GetValue through ViewModelCreator and disposes the previous
 * one. The node has no children of its own: LoadChildren loads the wrapped value's children and
 * adds them here, and UnLoadChildren unloads both. SetNew and Clear are empty hooks for
 * subclasses, reached through lazily created commands, and Dispose unsubscribes from the
 * descriptor and disposes the value and commands.
 */
using System.Windows.Input;
using System.Windows.Media;
using torneTec.SystemDesk.Entities.EntityFoundation.EntityDescriptors;
using torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl.Helper;
using torneTec.SystemDesk.DialogFoundationWPF.WPFHelper;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.ViewModels.Base
{
    /// <summary>
    ///   Gets the base view model class for IValueableDescriptors.
    /// </summary>
    public abstract class ValueableDescriptor<TElement> : BaseDescriptorViewModel<TElement>, IHasValue where TElement : class,
                                                                                                          IPropertyDescriptor
    {
        /// <summary>
        /// These are created on first access of SetCommand or ClearCommand, so Dispose disposes
        /// only those that exist.
        /// </summary>
        RelayCommand<object> setCommand;
        RelayCommand<object> clearCommand;

        /// <summary>
        /// Dispose writes this field directly, so no change notifications are raised during
        /// teardown.
        /// </summary>
        IBaseElementViewModel value;

        /// <summary>
        ///   Gets a command that sets a new element.
        /// </summary>
        public ICommand SetCommand
        {
            get
            {
                // The command is built once and the same instance is returned on every later
                // access.
                return setCommand ??
                       (setCommand = new RelayCommand<object>(SetNew));
            }
        }

        /// <summary>
        ///   Gets a command that clears this element.
        /// </summary>
        public ICommand ClearCommand
        {
            get
            {
                return clearCommand ?? (clearCommand = new RelayCommand<object>(Clear));
            }
        }

        /// <summary>
        ///   Gets the image source.
        /// </summary>
        public ImageSource Image
        {
            get
            {
                // With no wrapped value the node shows no image.
                if (this.HasValue)
                {
                    return this.Value.Image;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        ///   Gets a value indicating whether this instance has children.
        /// </summary>
        public override bool HasChildren
        {
            get
            {
                // Children come only from the wrapped value, so a node without a value reports
                // none.
                if (this.Value != null && this.Value.HasChildren)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        ///   Gets a value indicating whether this instance has a value.
        /// </summary>
        public virtual bool HasValue
        {
            get { return this.Value != null; }
        }

        /// <summary>
        ///   Gets the value.
        /// </summary>
        public IBaseElementViewModel Value
        {
            get
            {
                return this.value;
            }
            // Only code in this assembly can replace the value.
            internal set
            {
                this.value = value;
                this.OnPropertyChanged("Value");
                // HasValue is derived from Value, so bindings must be told it changed as well.
                this.OnPropertyChanged("HasValue");
                this.OnPropertyChanged("HasARPath");
            }
        }

        protected ValueableDescriptor(IRootViewModel rootViewModel, ITreeViewModelElement owner, TElement descriptor) :
            base(rootViewModel, owner, descriptor)
        {
            // The as cast gives null when the created object is not an IBaseElementViewModel,
            // which leaves HasValue false.
            this.Value =
                ViewModelCreator.CreateViewModel(this, this.Descriptor.GetValue(), false) as IBaseElementViewModel;
            // This handler is removed again in Dispose.
            this.Descriptor.PropertyChanged += this.Descriptor_PropertyChanged;
        }
        /// <summary>
        /// Sets the new element by the Descriptor
        /// </summary>
        /// <param name="obj"></param>
        public virtual void SetNew(object obj)
        {

        }

        /// <summary>
        /// Clears the element by the Descriptor
        /// </summary>
        /// <param name="obj"></param>
        public virtual void Clear(object obj)
        {
            
        }

        /// <summary>
        /// Handler for a propertychange of the descriptor
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal virtual void Descriptor_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Changes to other properties of the shared descriptor are ignored; only this node's
            // own property causes a rebuild.
            if (this.PropertyName == e.PropertyName)
            {
                // Unloading first removes the children taken from the old value before that value
                // is disposed.
                this.UnLoadChildren();
                if (this.Value != null)
                {
                    this.Value.Dispose();
                    this.Value = null;
                }
                this.Value =
                    ViewModelCreator.CreateViewModel(this, this.Descriptor.GetValue(), false) as IBaseElementViewModel;

                // With a value while expanded, children are reloaded at once; with a value while
                // collapsed, the node is expanded, so a newly set value becomes visible; with no
                // value it collapses.
                if (this.Value != null && this.IsExpanded)
                {
                    this.LoadChildren();
                }
                else if (!this.IsExpanded && this.Value != null)
                {
                    this.IsExpanded = true;
                }
                else if (this.Value == null)
                {
                    this.IsExpanded = false;
                }
            }

        }
       
        protected override void Dispose(bool disposing)
        {
            // Unsubscribing first means descriptor changes can no longer rebuild a value during
            // teardown.
            this.Descriptor.PropertyChanged -= this.Descriptor_PropertyChanged;

            // The wrapped value is disposed with this view model, as when the descriptor changes.
            if (this.value != null)
            {
                this.value.Dispose();
            }
            this.value = null;

            if (this.setCommand != null)
            {
                this.setCommand.Dispose();
            }
            if (this.clearCommand != null)
            {
                this.clearCommand.Dispose();
            }
            
            base.Dispose(disposing);
        }

        public override void LoadChildren(bool forceReload = false)
        {
            // Children load once; a second call does nothing unless forceReload is true.
            if ((!this.IsLoaded) || forceReload)
            {
                //full reload

                if (this.HasValue)
                {
                    // The value loads its own children, and the same child objects are then added
                    // to this node's collection.
                    this.Value.LoadChildren();
                    foreach (var child in this.Value.Children)
                    {
                        this.Children.Add(child);
                    }
                }

                // The node counts as loaded even when it has no value.
                this.IsLoaded = true;
            }
        }
        public override void UnLoadChildren(bool forceUnload = false)
        {
            // The base unloads this node's collection, then the wrapped value unloads its own
            // children.
            base.UnLoadChildren(forceUnload);
            if (this.Value != null)
            {
                this.Value.UnLoadChildren();
            }
        }
    }
}
