/*
 * Wraps one IBaseElement as a tree node whose children are view models that ViewModelCreator
 * builds from the element's visible descriptors. Children are loaded on demand and ordered by
 * descriptor property name. The node listens to the element's PropertyChanged so that a ShortName
 * change is raised as PropertyName, and it unhooks that handler in Dispose. Equality matches the
 * wrapped element object, this same view model, or another element view model whose element has
 * the same SdId when both elements have an owner.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Media;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl.Helper;
using torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl.ViewModels;
using torneTec.SystemDesk.Entities.EntityFoundation.EntityDescriptors;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.ViewModels.Base
{
    /// <summary>
    /// Viewmodel for BaseElement
    /// </summary>
    /// <typeparam name="TElement">ElementType</typeparam>
    public class BaseElementViewModel<TElement> : BaseElementViewModel, IDescriptionProvider, IIsFilterable, IBaseElementViewModel<TElement>
        where TElement : class, IBaseElement
    {
        #region [ ctors/dtor ]

        /// <summary>
        /// The element must not be null, because the constructor subscribes to its PropertyChanged
        /// at once and Dispose later unsubscribes through the same field.
        /// </summary>
        public BaseElementViewModel(IRootViewModel rootViewModel, ITreeViewModelElement owner, TElement element)
            : base(rootViewModel, owner)
        {
            this.entity = element;
            this.Entity.PropertyChanged += this.Entity_PropertyChanged;
        }

        /// <summary>
        /// Only ShortName is forwarded, since subclasses such as NamedElementViewModel show
        /// ShortName as PropertyName; other element changes raise nothing here.
        /// </summary>
        private void Entity_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ShortName")
            {
                this.OnPropertyChanged("PropertyName");
            }
        }

        #endregion [ ctors/dtor ]

        #region [ interface implementation and override ]

        private TElement entity;

        /// <summary>
        /// Gets the entity
        /// </summary>
        public TElement Entity
        {
            get
            {
                return this.entity;
            }
        }

        /// <summary>
        /// Gets the property Name
        /// </summary>
        public override string PropertyName
        {
            get
            {
                // The base label is the element's runtime class name, not a user-given name;
                // subclasses override it.
                return this.Entity == null ? string.Empty : this.Entity.GetType().Name;
            }
        }

        /// <summary>
        /// Gets the entity description
        /// </summary>
        public string Description
        {
            get
            {
                // Unlike PropertyName and ElementType, this reads Entity without a null check, so
                // it needs a live element.
                return this.Entity.AUTOSARClassDescription;
            }
        }

        /// <summary>
        /// Gets the entity Type
        /// </summary>
        public string ElementType 
        { 
            get
            {
                return this.Entity == null ? string.Empty : this.Entity.ElementType;
            }
        }

        /// <summary>
        /// gets a value indicating if this has any children
        /// </summary>
        public override bool HasChildren
        {
            get
            {
                // Only visible descriptors count, which is the same source LoadChildren turns into
                // children; a missing element has no children.
                if (this.Entity != null)
                {
                    if (this.Entity.VisibleDescriptors.Any())
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// gets the entity image
        /// </summary>
        public virtual ImageSource Image
        {
            get
            {
                if (this.Entity != null)
                {
                    // Returns the source of the element's WPF image, or null when there is no
                    // element.
                    return this.Entity.ActualWpfImage.Source;
                }

                return null;
            }
        }
        
        /// <summary>
        /// returns the element instance
        /// </summary>
        /// <returns></returns>
        public object GetEntity()
        {
            // Returns the element as object so that code using only the non-generic
            // IBaseElementViewModel, such as Equals and PrefetchChildElements, can reach it
            // without knowing TElement.
            return this.Entity;
        }

        /// <summary>
        /// gets a value indicating if the element is a ORRef target or not
        /// </summary>
        public bool IsORefTarget
        {
            get
            {
                // Only the direct owner is checked: the result is true when it is an OR property
                // or OR list descriptor view model, and ancestors further up are ignored.
                return (this.Owner is ORPropertyDescriptorViewModel) || (this.Owner is ORListDescriptorViewModel);
            }
        }

        /// <summary>
        /// checks for  all children and adds them to the ChildCollection
        /// </summary>
        /// <param name="forceReload">indicates if children should be loaded from the dialog element even if they do exist in the childrenCollection</param>
        public override void LoadChildren(bool forceReload = false)
        {
            // forceReload first removes the existing children, so none is added twice.
            if ((!this.IsLoaded && this.Entity != null) || forceReload)
            {
                // UnLoadChildren(true) disposes each child, clears the list and sets IsLoaded to
                // false. If the node is expanded, it also collapses the node, and nothing in this
                // method expands it again.
                if (this.Children.Count > 0)
                {
                    this.UnLoadChildren(true);
                }

                IBaseElement element = this.Entity;
                if (element != null)
                {
                    // Descriptors are taken in PropertyName order, so descriptors named "Beta" and
                    // "Alpha" become children Alpha then Beta; any descriptor for which
                    // ViewModelCreator returns null is skipped.
                    foreach (IBaseDescriptor child in element.VisibleDescriptors.OrderBy(x => x.PropertyName))
                    {
                        ITreeViewModelElement treeViewModelElement = ViewModelCreator.CreateViewModel(this, child);

                        if (treeViewModelElement != null)
                        {
                            this.Children.Add(treeViewModelElement);
                        }
                    }
                }

                // Set even on a forced reload with no element, which leaves an empty child list
                // marked as loaded.
                this.IsLoaded = true;
            }
        }

        [SuppressMessage("Microsoft.Usage", "CA2303:Do not hardcode Locale-specific strings if the class will be localized", Justification = "Level of detail")]
        public override bool Equals(object obj)
        {
            // With no element, the method returns false for every argument, including this same
            // instance.
            if (this.Entity != null)
            {
                // Matching the raw element lets a collection's Remove handler find this node with
                // Children.Any(x => x.Equals(item)).
                if (this.Entity == obj || this == obj)
                {
                    return true;
                }

                if (obj is IBaseElementViewModel)
                {
                    IBaseElementViewModel baseElementViewModel = obj as IBaseElementViewModel;
                    if (baseElementViewModel.GetEntity() != null)
                    {
                        if (baseElementViewModel.GetEntity() is IBaseElement)
                        {
                            // SdId is compared only when both elements have an owner. For example,
                            // two view models over different element objects with the same SdId,
                            // both owned, are equal; if either element lacks an owner, only
                            // identity counts.
                            if (this.Entity.Owner != null && (baseElementViewModel.GetEntity() as IBaseElement).Owner != null)
                            {
                                if ((baseElementViewModel.GetEntity() as IBaseElement).SdId == this.Entity.SdId)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        [SuppressMessage("Microsoft.Usage", "CA2303:Do not hardcode Locale-specific strings if the class will be localized", Justification = "Level of detail")]
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion [ interface implementation and override ]

        #region [ dismantle ]

        /// <summary>
        /// cleans up the elementViewModel
        /// </summary>
        /// <param name="disposing">Gets a value indicating whether or not is called from Dispose()</param>
        protected override void Dispose(bool disposing)
        {
            // The handler is removed before the field is cleared, because it is reached through
            // that field.
            this.entity.PropertyChanged -= this.Entity_PropertyChanged;
            this.entity = null;
            base.Dispose(disposing);
        }

        #endregion [ dismantle ]
    }
}
