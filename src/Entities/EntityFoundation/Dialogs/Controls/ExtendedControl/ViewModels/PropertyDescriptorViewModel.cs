/*
 * View model for a property descriptor that lets the user pick one of the descriptor's creatable
 * types from a filtered list, create a new value of that type, or clear the value. CheckCreateNew
 * and CheckClear are called first. A passing result runs the action and removes the validation
 * error kept under the key "this", and a failing result stores that result as the error.
 * ElementChooseEditMode drives the popup: IsPopupOpened mirrors it, and leaving edit mode after a
 * successful create closes the popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.ComponentModel;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.ViewModels.Base;
using torneTec.SystemDesk.Entities.EntityFoundation.EntityDescriptors;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;

namespace torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl.ViewModels
{
    public class PropertyDescriptorViewModel : ValueableDescriptor<IPropertyDescriptor>, IMultipleElementTypes, IHasPopup
    {
        #region PropertyDescriptorViewModel Members

        public PropertyDescriptorViewModel(IRootViewModel rootViewModel, ITreeViewModelElement owner, IPropertyDescriptor descriptor) : base(rootViewModel, owner, descriptor)
        {
            this.elementTypes = this.Descriptor.CreateableTypes;
        }

        #endregion

        #region IMultipleTypes Members

        IEnumerable<ICreationDelegate> elementTypes;
        string elementTypeFilterValue;
        ICollectionView elementTypesView;
        ICreationDelegate selectedElementToAdd;
        bool elementChooseEditMode;

        public ICollectionView ElementTypesView
        {
            get
            {
                if (this.elementTypesView == null)
                {
                    // The view over the creatable types is built on first access, and its Filter
                    // is set only once. Later filter changes only refresh it.
                    this.elementTypesView = System.Windows.Data.CollectionViewSource.GetDefaultView(this.elementTypes);
                    this.elementTypesView.Filter = this.DoFilterElementTypes;
                }
                return this.elementTypesView;
            }
        }

        public string ElementTypesFilterValue
        {
            get { return this.elementTypeFilterValue; }
            set
            {
                this.elementTypeFilterValue = value;
                // Refresh reruns DoFilterElementTypes over all types with the new text.
                // ElementTypesView is also raised as changed, although the view object stays the
                // same.
                this.ElementTypesView.Refresh();
                this.OnPropertyChanged("ElementTypesFilterValue");
                this.OnPropertyChanged("ElementTypesView");
            }
        }

        public ICreationDelegate SelectedElementToAdd
        {
            get { return this.selectedElementToAdd; }
            set
            {
                this.selectedElementToAdd = value;
                this.OnPropertyChanged("SelectedElementToAdd");
            }
        }

        public bool ElementChooseEditMode
        {
            get
            {
                return this.elementChooseEditMode;
            }
            set
            {
                this.elementChooseEditMode = value;
                this.OnPropertyChanged("ElementChooseEditMode");
                // IsPopupOpened reads this value, so its change is raised here as well.
                this.OnPropertyChanged("IsPopupOpened");
            }
        }

        public override void SetNew(object element)
        {
            if (this.SelectedElementToAdd != null)
            {
                // The same result object is both tested as a condition and stored as the error.
                // Nothing happens when no type is selected.
                var result = this.SelectedElementToAdd.CheckCreateNew();
                if (result)
                {
                    this.SelectedElementToAdd.CreateNew();
                    this.DeleteValidationError("this");
                    this.ElementChooseEditMode = false;
                }
                else
                {
                    this.AddValidationError("this", result);
                }
            }
        }

        public override void Clear(object nothing)
        {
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

        protected override void Dispose(bool disposing)
        {
            this.elementTypesView = null;
            this.elementTypes = null;
            base.Dispose(disposing);
        }

        public bool DoFilterElementTypes(object obj)
        {
            // A null or empty filter shows every type. Otherwise the match is case-sensitive and
            // may sit anywhere in TypeName: the filter "Port" keeps "SenderPort" but not
            // "senderport".
            if (String.IsNullOrEmpty(this.ElementTypesFilterValue))
            {
                return true;
            }
            ICreationDelegate elementType = obj as ICreationDelegate;
            return elementType != null && elementType.TypeName.Contains(this.ElementTypesFilterValue);
        }

        #endregion

        #region IHasPopup Members

        public bool IsPopupOpened
        {
            get { return this.ElementChooseEditMode; }
        }

        #endregion
    }
}
