using System;
using torneTec.SystemDesk.Entities.AUTOSAR403.GenericStructure.GeneralTemplateClasses;
using torneTec.SystemDesk.Entities.AUTOSAR403.AutosarTopLevelStructure;
using System.Collections.Generic;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.FilteredTreeControl.ViewModels;
using System.Windows;
using torneTec.SystemDesk.Components;
using torneTec.SystemDesk.DialogFoundationWPF.DialogBase;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.ViewModelBase;
using torneTec.SystemDesk.DialogFoundationWPF.ViewModelBase;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.FilteredTreeControl;
using torneTec.SystemDesk.Entities.EntityFoundation.EntityDescriptors;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Dialogs.SelectionDialog
{
    /// <summary>
    /// Base for selection dialogs that show a filtered tree and accept only elements of the
    /// requested interface type.
    /// </summary>
    public abstract class GenericSelectionViewModel : SelectionViewModel
    {
        #region Fields
        private Type interfaceType;
        #endregion

        #region Abstract Methods
        /// <summary>
        /// Create the tree of elements in the Filter Control
        /// </summary>
        /// <param name="owner">Owner element</param>
        protected abstract void CreateTree<TInterface>(IBaseElement owner)
            where TInterface : class, IReferrable, IEntityId;
        #endregion

        #region Methods

        /// <summary>
        /// Complex Selection Dialog
        /// </summary>
        /// <typeparam name="TInterface"></typeparam>
        /// <param name="callerViewModel"></param>
        /// <returns></returns>
        public bool? ShowDialog<TInterface>(IBaseViewModel callerViewModel)
            where TInterface : class, IReferrable, IEntityId
        {
            return ShowDialog<TInterface>(callerViewModel, null);
        }

        /// <summary>
        /// Complex Selection Dialog
        /// </summary>
        /// <typeparam name="TInterface"></typeparam>
        /// <param name="callerViewModel"></param>
        /// <param name="owner"></param>
        /// <returns></returns>
        public bool? ShowDialog<TInterface>(IBaseViewModel callerViewModel, IBaseElement owner)
            where TInterface : class, IReferrable, IEntityId
        {
            return ShowDialog<TInterface>(callerViewModel, owner, 0, 0, 0);
        }

        /// <summary>
        /// Complex Selection Dialog
        /// </summary>
        /// <typeparam name="TInterface"></typeparam>
        /// <param name="callerViewModel"></param>
        /// <param name="owner"></param>
        /// <param name="preSelectedElements"></param>
        /// <returns></returns>
        public bool? ShowDialog<TInterface>(IBaseViewModel callerViewModel, IBaseElement owner, IEnumerable<IBaseElement> preSelectedElements)
            where TInterface : class, IReferrable, IEntityId
        {
            return this.ShowDialog<TInterface>(callerViewModel, owner, preSelectedElements, 0, 0, 0);
        }

        /// <summary>
        /// Show a different SelectionView, depedning on a TInterface
        /// </summary>
        /// <typeparam name="TInterface"></typeparam>
        /// <param name="callerViewModel"></param>
        /// <param name="mainModuleNumber"></param>
        /// <param name="subModuleNumber"></param>
        /// <param name="contextId"></param>
        /// <returns></returns>
        public bool? ShowDialog<TInterface>(IBaseViewModel callerViewModel,
            int mainModuleNumber, int subModuleNumber, int contextId)
            where TInterface : class, IReferrable, IEntityId
        {
            return ShowDialog<TInterface>(callerViewModel, null, mainModuleNumber, subModuleNumber, contextId);
        }

        /// <summary>
        /// Show a different SelectionView, depedning on a TInterface
        /// </summary>
        /// <typeparam name="TInterface"></typeparam>
        /// <param name="callerViewModel"></param>
        /// <param name="owner"></param>
        /// <param name="mainModuleNumber"></param>
        /// <param name="subModuleNumber"></param>
        /// <param name="contextId"></param>
        /// <returns></returns>
        public bool? ShowDialog<TInterface>(IBaseViewModel callerViewModel, IBaseElement owner,
            int mainModuleNumber, int subModuleNumber, int contextId)
            where TInterface : class, IReferrable, IEntityId
        {
            return ShowDialog<TInterface>(callerViewModel, owner, null, mainModuleNumber, subModuleNumber, contextId);
        }

        /// <summary>
        /// Show a different SelectionView, depedning on a TInterface
        /// </summary>
        /// <typeparam name="TInterface"></typeparam>
        /// <param name="callerViewModel"></param>
        /// <param name="owner"></param>
        /// <param name="mainModuleNumber"></param>
        /// <param name="subModuleNumber"></param>
        /// <param name="contextId"></param>
        /// <param name="preSelectedElements"></param>
        /// <returns></returns>
        public bool? ShowDialog<TInterface>(IBaseViewModel callerViewModel, IBaseElement owner, IEnumerable<IBaseElement> preSelectedElements,
            int mainModuleNumber, int subModuleNumber, int contextId)
            where TInterface : class, IReferrable, IEntityId
        {
            // The requested type is stored because CanHitOkButton checks every selected tree
            // element against it.
            interfaceType = typeof(TInterface);

            CallerViewModel = callerViewModel;
            DialogManager = callerViewModel.DialogManager;

            Dialog = new ComplexSelectionView();
            Dialog.DataContext = this;

            // preselection
            if (preSelectedElements != null)
            {
                foreach (var element in preSelectedElements)
                {
                    // Preselected elements are added as the originals returned by
                    // GetOriginalForPrefetch, so they are the same objects as the elements in the
                    // tree.
                    SelectedElements.Add(DialogManager.GetOriginalForPrefetch(element));
                }
            }

            // If the caller has a window it becomes the owner; otherwise the dialog is attached to
            // the main form so it still opens in the right place.
            if (callerViewModel.Dialog != null)
            {
                // dialogs are opened as modals
                Dialog.Owner = callerViewModel.Dialog;
            }
            else
            {
                // try to center dialog in the middle of SD UI, even though the owner is not set
                DialogManager.AttatchToMainForm(Dialog);
            }

            // The leading interface prefix letter is dropped, so an interface named ISomething
            // gives the title "Select Something".
            DialogTitle = "Select " + typeof(TInterface).Name.Substring(1);

            // The tree control gets this view model before CreateTree runs, so the tree content is
            // filled into a control that is already wired up.
            (Dialog as ComplexSelectionView).filteredTreeControl.ViewModel = this;

            // if the owner is null, the tree should show the AUTOSAR root node
            if (owner == null)
            {
                // With no owner, the tree starts at the project's AUTOSAR root. The caller must be
                // an IEntityPropertyViewModel, or this cast throws.
                IAUTOSAR root = ((IEntityPropertyViewModel)callerViewModel).GetElement().GetProject().RootAUTOSAR.Value;
                IBaseElement rootBaseElement = DialogManager.GetOriginalForPrefetch(root);
                // When no prefetch original exists, the element itself is used, for both the root
                // and a given owner.
                if (rootBaseElement == null)
                {
                    CreateTree<TInterface>(root);
                }
                else
                {
                    CreateTree<TInterface>(rootBaseElement);
                }
            }
            else
            {
                IBaseElement ownerBaseElement = DialogManager.GetOriginalForPrefetch(owner);
                if (ownerBaseElement == null)
                {
                    CreateTree<TInterface>(owner);
                }
                else
                {
                    CreateTree<TInterface>(ownerBaseElement);
                }
            }
            // ShowDialog blocks until the window closes. The cleanup hooks run after that, and
            // Dialog is reset so a later call builds a new view.
            var result = Dialog.ShowDialog();
            BeforeClosingSelectedElementDialog();
            BeforeClosingSelectionDialog();
            Dialog = null;
            return result;
        }

        /// <summary>
        /// Disables Ok button if the wrong type of element is selected
        /// </summary>
        protected override bool CanHitOkButton() {
            // An empty tree leaves nothing to pick, so OK stays disabled.
            if (Elements.Count == 0)
                return false;

            bool result = true;

            // One selected element of the wrong type disables OK. Items of other tree item types
            // are not checked, and an empty selection over a non-empty tree still allows OK.
            foreach (ITreeElementViewModel item in SelectedTreeElements)
            {
                if (item is ReferrableTreeElementViewModel)
                {
                    if(!interfaceType.IsInstanceOfType((item as ReferrableTreeElementViewModel).Element))
                    {
                        result = false;
                    }
                }
                else if (item is BaseElementTreeElementViewModel)
                {
                    if (!interfaceType.IsInstanceOfType((item as BaseElementTreeElementViewModel).Element))
                    {
                        result = false;
                    }
                }
            }
            return result;
        }
        #endregion


    }
}
