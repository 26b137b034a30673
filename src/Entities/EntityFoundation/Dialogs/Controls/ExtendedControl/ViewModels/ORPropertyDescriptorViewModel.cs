using System.ComponentModel;
using System.Windows.Input;
using torneTec.SystemDesk.DialogFoundationWPF.WPFHelper;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.Helper;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.ViewModels.Base;
using torneTec.SystemDesk.Entities.AUTOSAR403.GenericStructure.GeneralTemplateClasses;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl.ViewModels.Base;
using torneTec.SystemDesk.Entities.EntityFoundation.EntityDescriptors;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Properties;

namespace torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl.ViewModels
{
    /// <summary>
    /// This viewmodel provides functionality for a <see cref="IORPropertyDescriptor"/>.
    /// </summary>
    public class ORPropertyDescriptorViewModel : ValueableDescriptor<IORPropertyDescriptor>, IORElement, ICanEditARPath, IHasPopup
    {
        /// <summary>
        /// The command for showing the sub-dialogs.
        /// </summary>
        private RelayCommand<object> showSubDialogCommand;
        /// <summary>
        /// Gets the show sub dialog command.
        /// </summary>
        /// <value>
        /// The show sub dialog command.
        /// </value>
        public ICommand ShowSubDialogCommand
        {
            get
            {
                // The command is created lazily on first access and cached, so every binding
                // shares one instance that Dispose can release.
                return showSubDialogCommand ?? (showSubDialogCommand = new RelayCommand<object>(ShowSubDialog));
            }
        }

        /// <summary>
        /// Gets the ARPath which should be displayed in the gui.
        /// </summary>
        public string DisplayName
        {
            get
            {
                // Shows the property name once a value exists, and falls back to the raw reference
                // path when nothing is resolved.
                return HasValue ? Value.PropertyName : ARPath; 
            }
        }

        /// <summary>
        /// Gets or sets the ARPath of the type <see cref="System.String" />. This is a paste of <see cref="IARObject.ARPath"/>
        /// </summary>
        public string ARPath
        {
            get 
            {
                // AUTOSARReference is dereferenced without a null check, so the descriptor must
                // always supply a reference state.
                return Descriptor.AUTOSARReference.ExportInformation.Path;
            }
        }

        /// <summary>
        /// Gets the base of the ARPath.
        /// </summary>
        /// <value>
        /// The base.
        /// </value>
        public string Base
        {
            get 
            {
                return Descriptor.AUTOSARReference.ExportInformation.Base;
            }
        }

        /// <summary>
        /// Gets the destination of the ARPath.
        /// </summary>
        /// <value>
        /// The destination.
        /// </value>
        public string Dest
        {
            get 
            {
                return Descriptor.AUTOSARReference.ExportInformation.Dest;
            }
        }

        /// <summary>
        /// Gets the information text.
        /// If the reference is valid this text is empty, otherwise it gives a hint why the reference is invalid.
        /// </summary>
        /// <value>
        /// The information text.
        /// </value>
        public string InfoText
        {
            get
            {
                // Any access-error kind not listed here gives an empty info text.
                switch (Descriptor.AUTOSARReference.AccessError)
                {
                    case ORTargetAccessErrorKind.Accessible :
                        return Resources.AdvancedTab_ToolTip_TargetAvailable;
                   
                    case ORTargetAccessErrorKind.AUTOSARTargetDefinedButNotAvailable:
                        return Resources.AdvancedTab_ToolTip_AUTOSARTargetDefinedButNotAvailable;
                    
                    case ORTargetAccessErrorKind.WrongDestinationType :
                        return Resources.AdvancedTab_ToolTip_WrongDestinationType;
                   
                    case ORTargetAccessErrorKind.Undefined :
                        return Resources.AdvancedTab_ToolTip_UndefinedReference;
                    
                    case ORTargetAccessErrorKind.Ambiguous:
                        return Resources.AdvancedTab_ToolTip_AmbiguousReference;
                    
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the underlying content set has an aut os ARPATH.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has aut os ARPATH; otherwise, <c>false</c>.
        /// </value>
        public bool HasARPath
        {
            get
            {
                // An Undefined access error counts as having no path; every other kind counts as a
                // path, including ones that cannot be resolved.
                return Descriptor != null && (Descriptor.AUTOSARReference.AccessError != ORTargetAccessErrorKind.Undefined);
            }
        }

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
                return false;
            }
        }

        /// <summary>
        /// Creates a new instance of <see cref="ORPropertyDescriptorViewModel"/>.
        /// </summary>
        /// <param name="rootViewModel">the root viewmodel to use.</param>
        /// <param name="owner">the owner of this viewmodel.</param>
        /// <param name="descriptor">the dialog descriptor to use.</param>
        public ORPropertyDescriptorViewModel(IRootViewModel rootViewModel, ITreeViewModelElement owner, IORPropertyDescriptor descriptor)
            : base(rootViewModel, owner, descriptor)
        {
            // The edit info is bound to this view model so that committed edits come back through
            // SetARPath.
            this.arPathEditInfo = new ARPathEditInfo(this, Descriptor.PossibleDests);
            OnPropertyChanged("ARPathEditInfo");
        }

        /// <summary>
        /// Handles a descriptor property changed event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        internal override void Descriptor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.Descriptor_PropertyChanged(sender, e);
            // The display name depends on Value, so every descriptor change refreshes it.
            OnPropertyChanged("DisplayName");
        }

        #region ValueableDescriptorViewModel Members

        /// <summary>
        /// Creates the childs of this viewmodel.
        /// </summary>
        /// <param name="forceReload">Not used.</param>
        public override void LoadChildren(bool forceReload = false)
        {
            // This node never has children, so loading only marks it as loaded.
            IsLoaded = true;
        }

        /// <summary>
        /// Shows the sub dialog.
        /// </summary>
        /// <param name="obj">The object.</param>
        private void ShowSubDialog(object obj)
        {
            if (RootViewModel != null)
            {
                RootViewModel.OpenSubDialog(Value);
            }
            // Raised even without a root view model, since the sub-dialog may have renamed the
            // value.
            OnPropertyChanged("DisplayName");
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
            // Every property derived from the reference is notified only after a successful set.
            var result = Descriptor.TrySet(arPath, actualDest, actualBase);
            if (result)
            {
                OnPropertyChanged("Value");
                OnPropertyChanged("DisplayName");
                OnPropertyChanged("HasARPath");
                OnPropertyChanged("InfoText");
                OnPropertyChanged("ARPath");
                OnPropertyChanged("Base");
                OnPropertyChanged("Dest");
            }
            return result;
        }

        #endregion

        #region ISettableElement Members

        /// <summary>
        /// Sets as new element.
        /// </summary>
        /// <param name="useless">The useless.</param>
        public override void SetNew(object useless)
        {
            //Open selection dialog...
            IReferrable elementToComeFrom = null;
            if (HasValue)
            {
                // The current entity is used as the starting selection when the dialog opens.
                elementToComeFrom = Value.GetEntity() as IReferrable;
            }
            var selectedElement = RootViewModel.InteractionService.SelectionDialogService.OpenSelectionDialogSingleSelect(RootViewModel.DialogViewModel, Descriptor.ORefType, elementToComeFrom);
            if (selectedElement != null)
            {
                // The selection is checked before the existing reference is cleared, so a rejected
                // choice keeps the old one.
                ElementCheckResult result = Descriptor.CheckSet(selectedElement);
                if (result)
                {
                    if (HasARPath) //Clear previous elements
                    {
                         // If clearing fails, the method stops and the new element is never set.
                         ElementCheckResult clearIsOK = Descriptor.TryClear();
                         if (!clearIsOK)
                         {
                             AddValidationError("this", clearIsOK);
                             return;
                         }
                    }
                    //Add the new element
                    Descriptor.TrySet(selectedElement);
                    DeleteValidationError("this");
                    OnPropertyChanged("Value");
                    OnPropertyChanged("HasARPath");
                    OnPropertyChanged("InfoText");
                    OnPropertyChanged("DisplayName");
                    OnPropertyChanged("ARPath");
                    OnPropertyChanged("Base");
                    OnPropertyChanged("Dest");
                }
                else
                {
                    AddValidationError("this", result);
                }
            }
        }
        #endregion

        #region IHasGui Members

        /// <summary>
        /// Handles the Clear menuitem click event.
        /// </summary>
        /// <param name="obj">The object.</param>
        public override void Clear(object obj)
        {
            ElementCheckResult canClear = Descriptor.CheckClear();
            if (canClear)
            {
                // The check runs first, so Clear is only called when the descriptor allows it.
                Descriptor.Clear();
                DeleteValidationError("this");
                OnPropertyChanged("Value");
                OnPropertyChanged("HasARPath");
                OnPropertyChanged("InfoText");
                OnPropertyChanged("DisplayName");
                OnPropertyChanged("ARPath");
                OnPropertyChanged("Base");
                OnPropertyChanged("Dest");
            }
            else
            {
                AddValidationError("this", canClear);
            }

        }
        /// <summary>
        /// Disposes the specified disposing.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> [disposing].</param>
        protected override void Dispose(bool disposing)
        {
            // Dispose may run only once: arPathEditInfo is set to null here, so a second call
            // would throw at this line.
            arPathEditInfo.Dispose();
            arPathEditInfo = null;
            if (showSubDialogCommand != null)
            {
                showSubDialogCommand.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
