/*
 * Turns model objects into view model elements for a tree. Descriptors become a view model
 * matching their descriptor kind, base elements become named or plain element view models, and
 * object reference states become reference list elements. Every result gets IsCollection set by
 * its kind and IsCollectionElement from the caller. The overloads without a root view model find
 * it through the owner with GetRootVM, which only succeeds for TreeViewModelElement owners. With
 * no root the main CreateViewModel returns null, while the reference and primitive factories build
 * their view model anyway.
 */
using System;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.ViewModels.Base;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.ViewModels.Other;
using torneTec.SystemDesk.Entities.AUTOSAR403.GenericStructure.GeneralTemplateClasses;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl.ViewModels;
using torneTec.SystemDesk.Entities.EntityFoundation.EntityDescriptors;

namespace torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl.Helper
{
    /// <summary>
    /// Helper class to create viewmodels depending on descriptor or model element type
    /// </summary>
    public class ViewModelCreator
    {
        /// <summary>
        /// Creates the view model.
        /// </summary>
        /// <param name="rootViewModel">The root view model.</param>
        /// <param name="owner">The owner.</param>
        /// <param name="element">The element.</param>
        /// <param name="isCollectionElement">if set to <c>true</c> [is collection element].</param>
        /// <returns></returns>
        public static ITreeViewModelElement CreateViewModel(IRootViewModel rootViewModel, ITreeViewModelElement owner, object element, bool isCollectionElement = false)
        {
            // Without a root view model nothing is built; this is also where an owner that is not
            // a TreeViewModelElement ends up when called through the shorter overload.
            if (rootViewModel == null)
                return null;

            if (element != null)
            {
                // A descriptor is tested before IBaseElement, so an object that is both is treated
                // as a descriptor.
                if (element is IBaseDescriptor)
                {
                    IBaseDescriptor descriptor = element as IBaseDescriptor;

                    // The flags are tested in this order and the first true one decides, e.g. a
                    // createable list is checked ahead of a plain list and primitive ahead of
                    // primitive list; a descriptor with none of them set falls through to the
                    // final null.
                    if (descriptor.IsMixedContent) // Mixed content => skip descriptor => child is directly displayed
                        return null; // do not directly return mixed content, since children should be displayed
                    else if (descriptor.IsCreateableListDescriptor)
                        return new CreateableListDescriptorViewModel(rootViewModel, owner, descriptor as ICreateableListDescriptor) { IsCollection = true, IsCollectionElement = isCollectionElement };
                    else if (descriptor.IsCreateablePropertyDescriptor)
                        return new CreateableDescriptorViewModel(rootViewModel, owner, descriptor as ICreateablePropertyDescriptor) { IsCollection = false, IsCollectionElement = isCollectionElement };
                    else if (descriptor.IsListDescriptor)
                        return new ListDescriptorViewModel(rootViewModel, owner, descriptor as IListDescriptor) { IsCollection = true, IsCollectionElement = isCollectionElement };
                    else if (descriptor.IsORListDescriptor)
                        return new ORListDescriptorViewModel(rootViewModel, owner, descriptor as IORListDescriptor) { IsCollection = true, IsCollectionElement = isCollectionElement };
                    else if (descriptor.IsORPropertyDescriptor)
                        return new ORPropertyDescriptorViewModel(rootViewModel, owner, descriptor as IORPropertyDescriptor) { IsCollection = false, IsCollectionElement = isCollectionElement };
                    else if (descriptor.IsPrimitiveDescriptor)
                        return new PrimitiveDescriptorViewModel(rootViewModel, owner, descriptor as IPrimitiveDescriptor) { IsCollection = false, IsCollectionElement = isCollectionElement };
                    else if (descriptor.IsPrimitiveListDescriptor)
                        return new PrimitiveListDescriptorViewModel(rootViewModel, owner, descriptor as IPrimitiveListDescriptor) { IsCollection = true, IsCollectionElement = isCollectionElement };
                    else if (descriptor.IsPropertyDescriptor)
                        return new PropertyDescriptorViewModel(rootViewModel, owner, descriptor as IPropertyDescriptor) { IsCollection = false, IsCollectionElement = isCollectionElement };
                    else if ( descriptor.IsMixedContentDescriptor || descriptor.IsMixedStringContentDescriptor)
                        return new MixedContentDescriptorViewModel(rootViewModel, owner, descriptor as IMixedContentDescriptor) { IsCollection = true, IsCollectionElement = isCollectionElement };
                }
                else if (element is IBaseElement)
                {
                    // Referrable elements get the named view model; any other base element gets
                    // the generic one typed to IBaseElement.
                    if (element is IReferrable)
                        return new NamedElementViewModel(rootViewModel, owner, element as IReferrable) { IsCollection = false, IsCollectionElement = isCollectionElement };
                    else
                        return new BaseElementViewModel<IBaseElement>(rootViewModel, owner, element as IBaseElement) { IsCollection = false, IsCollectionElement = isCollectionElement };
                }
                else if(element is ObjectReferenceState && owner is IObjectReferenceOwner)
                {
                    // A reference state is only wrapped when the owner can hold references; with
                    // any other owner the method returns null. The last constructor argument is
                    // false here and true in
                    // CreateEmptyMixedContentObjectReferenceElementViewModel.
                    return new ObjectReferenceListElement(rootViewModel, owner as IObjectReferenceOwner, (ObjectReferenceState)element, false) { IsCollection = false, IsCollectionElement = isCollectionElement };
                }
            }

            // Null also covers a null element and objects of any other type.
            return null;
        }

        /// <summary>
        /// Creates the view model.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="element">The element.</param>
        /// <param name="isCollectionElement">if set to <c>true</c> [is collection element].</param>
        /// <returns></returns>
        public static ITreeViewModelElement CreateViewModel(ITreeViewModelElement owner, object element, bool isCollectionElement = false)
        {
            // The root is taken from the owner; a null owner or one that is not a
            // TreeViewModelElement gives a null root, so the call below returns null.
            IRootViewModel rootViewModel = GetRootVM(owner);

            return CreateViewModel(rootViewModel, owner, element, isCollectionElement);
        }

        /// <summary>
        /// Builds a reference list element around ObjectReferenceState.Empty with a root that may
        /// be null, since nothing checks it before construction. Unlike the other factories, it
        /// marks the result as a collection element by default.
        /// </summary>
        public static ITreeViewModelElement CreateEmptyMixedContentObjectReferenceElementViewModel(IObjectReferenceOwner owner, bool isCollectionElement = true)
        {
            IRootViewModel rootViewModel = GetRootVM(owner);

            return new ObjectReferenceListElement(rootViewModel, owner, ObjectReferenceState.Empty, true) { IsCollection = false, IsCollectionElement = isCollectionElement };
        }

        public static ITreeViewModelElement CreatePrimitiveViewModel(ICanSuppressPropertyChangedEvent owner, object element, Type valueType, string propertyName, 
            Action<object> addContent, Func<object, ElementCheckResult> checkAddContent, Func<object, bool> removeContent, Func<object, ElementCheckResult> checkRemoveContent, bool isCollectionElement = false)
        {
            IRootViewModel rootViewModel = GetRootVM(owner);

            // The four delegates are stored on the view model as its add, check-add, remove and
            // check-remove actions for primitive content, passed through unchanged.
            return new PrimitiveListElementViewModel(rootViewModel, owner, valueType, element) { IsCollection = false, IsCollectionElement = isCollectionElement, AddPrimitiveContent = addContent, CheckAddPrimitiveContent = checkAddContent, RemovePrimitiveContent = removeContent, CheckRemovePrimitiveContent = checkRemoveContent };
        }

        public static ITreeViewModelElement CreatePrimitiveViewModel(ICanSuppressPropertyChangedEvent owner, object element, Type valueType, 
            Action<object> addContent, Func<object, ElementCheckResult> checkAddContent, Func<object, bool> removeContent, Func<object, ElementCheckResult> checkRemoveContent, bool isCollectionElement = false)
        {
            // Forwards to the overload above with an empty property name.
            return CreatePrimitiveViewModel(owner, element, valueType, string.Empty, addContent, checkAddContent, removeContent, checkRemoveContent, isCollectionElement);
        }

        /// <summary>
        /// Only TreeViewModelElement exposes RootViewModel here; other implementations of
        /// ITreeViewModelElement and null both yield null.
        /// </summary>
        private static IRootViewModel GetRootVM(ITreeViewModelElement owner)
        {
            // find root viewModelElement
            if (owner != null && owner is TreeViewModelElement)
            {
                TreeViewModelElement element = owner as TreeViewModelElement;
                return element.RootViewModel;
            }

            return null;
        }
    }
}
