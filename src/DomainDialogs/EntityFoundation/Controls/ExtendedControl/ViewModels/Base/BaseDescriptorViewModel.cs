using System.Diagnostics.CodeAnalysis;
using torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl.ViewModels.Base;
using torneTec.SystemDesk.Entities.EntityFoundation.EntityDescriptors;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.ViewModels.Base
{
    /// <summary>
    /// abstract baseclass for descriptorViewModels
    /// </summary>
    /// <typeparam name="TDescriptor">DescriptorType</typeparam>
    public abstract class BaseDescriptorViewModel<TDescriptor> : TreeViewModelElement, IDescriptionProvider, IBaseDescriptorViewModel<TDescriptor>
        where TDescriptor : class, IBaseDescriptor
    {
        #region [ private / local ]

        private TDescriptor descriptor;

        #endregion [ private / local ]

        #region [ ctors/dtor ]

        protected BaseDescriptorViewModel(IRootViewModel rootViewModel, ITreeViewModelElement owner, TDescriptor descriptor)
            : base(rootViewModel, owner)
        {
            this.descriptor = descriptor;
        }

        #endregion [ ctors/dtor ]

        #region [ interface implementation and override ]

        /// <summary>
        /// gets a value indicating if this has any children
        /// </summary>
        public abstract override bool HasChildren { get; }

        /// <summary>
        /// Gets the original descriptor
        /// </summary>
        public TDescriptor Descriptor
        {
            get
            {
                return this.descriptor;
            }
        }

        /// <summary>
        /// Gets the property Name
        /// </summary>
        public override string PropertyName
        {
            get
            {
                return this.Descriptor == null ? string.Empty : this.Descriptor.GetGuiPropertyName;
            }
        }

        /// <summary>
        /// Gets the entity description
        /// </summary>
        public string Description
        {
            get
            {
                return this.Descriptor.Description;
            }
        }

        public override bool Equals(object obj)
        {
            // A view model counts as equal to its own descriptor object, so a descriptor passed in
            // can find its node with Equals; without a descriptor, null is no match.
            if ((this.Descriptor != null && this.Descriptor == obj) || this == obj)
            {
                return true;
            }

            // Two view models are equal when they wrap the same descriptor instance, compared by
            // reference.
            if ((obj is IBaseDescriptorViewModel<TDescriptor>) && ((IBaseDescriptorViewModel<TDescriptor>)obj).Descriptor != null)
            {
                if (((IBaseDescriptorViewModel<TDescriptor>)obj).Descriptor == this.Descriptor)
                {
                    return true;
                }
            }

            return false;
        }

        [SuppressMessage("Microsoft.Usage", "CA2303:Do not hardcode Locale-specific strings if the class will be localized", Justification = "Level of detail")]
        public override int GetHashCode()
        {
            // The hash is the descriptor's, as Equals matches by descriptor.
            return this.Descriptor != null ? this.Descriptor.GetHashCode() : base.GetHashCode();
        }

        #endregion [ interface implementation and override ]

        #region [ dismantle ]

        protected override void Dispose(bool disposing)
        {
            this.descriptor = null;
            base.Dispose(disposing);
        }

        #endregion [ dismantle ]
    }
}
