using System;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.FilteredTreeControl;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.ViewModelBase;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Dialogs.SelectionDialog;
using System.Collections.Generic;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.DialogFoundationWPF.ViewModelBase;
using torneTec.SystemDesk.Entities.AUTOSAR403.AutosarTopLevelStructure;
using torneTec.SystemDesk.Entities.EntityFoundation.EntityDescriptors;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Dialogs.SelectionDialog
{
    /// <summary>
    /// This class provides basic functionality for custom dialogs.
    /// <para />Clients are to use custom dialogs within their tools for specific functionality.
    /// <para />Sequence for using a custom dialog returning ReferrableEntity:
    /// <para />- Create an instance of the custom dialog
    /// <para />- Call 'CreateTree' for the owner of the tree (if not the whole project is the owner)
    /// <para />- Create an instance of the custom control
    /// <para />- Link the instance of the custom control to the custom dialog
    /// <para />- Bind the name of the custom dialog to the property in the custom control.
    /// </summary>
    public abstract class CustomSelectionViewModel : SelectionViewModel
    {
        /// <summary>
        /// Used by clients to overwrite the abstract CreateTree method.
        /// </summary>
        /// <param name="owner">The owner.</param>
        protected abstract void CreateTree(IBaseElement owner);

        /// <summary>
        /// Displays the custom selection dialog.
        /// </summary>
        /// <param name="callerViewModel">The caller view model.</param>
        /// <returns>Returns the DialogResult.</returns>
        public Boolean? ShowDialog(IBaseViewModel callerViewModel)
        {
            // Owner null means the tree is built from the project's root element of the caller.
            return ShowDialog(callerViewModel, null);
        }

        /// <summary>
        /// Displays the custom selection dialog with a settable owner.
        /// </summary>
        /// <param name="callerViewModel">The caller view model.</param>
        /// <param name="owner">The owner.</param>
        /// <returns>Returns the DialogResult.</returns>
        public Boolean? ShowDialog(IBaseViewModel callerViewModel, IBaseElement owner)
        {
            // Zero help numbers override the constructor defaults and so disable the Help button.
            return ShowDialog(callerViewModel, owner, 0, 0, 0);
        }

        /// <summary>
        /// Displays the custom selection dialog with a settable owner and predefined selected elements.
        /// </summary>
        /// <param name="callerViewModel">The caller view model.</param>
        /// <param name="owner">The owner.</param>
        /// <param name="preSelectedElements">The pre selected elements.</param>
        /// <returns>Returns the DialogResult.</returns>
        public Boolean? ShowDialog(IBaseViewModel callerViewModel, IBaseElement owner, IEnumerable<IBaseElement> preSelectedElements)
        {
            return ShowDialog(callerViewModel, owner, preSelectedElements, 0, 0, 0);
        }

        /// <summary>
        /// Displays the custom selection dialog with a settable helpcontext.
        /// </summary>
        /// <param name="callerViewModel">The caller view model.</param>
        /// <param name="mainModuleNumber">The main module number.</param>
        /// <param name="subModuleNumber">The sub module number.</param>
        /// <param name="contextId">The context id.</param>
        /// <returns>Returns the DialogResult.</returns>
        public Boolean? ShowDialog(IBaseViewModel callerViewModel, int mainModuleNumber, int subModuleNumber, int contextId)
        {
            return ShowDialog(callerViewModel, null, mainModuleNumber, subModuleNumber, contextId);
        }

        /// <summary>
        /// Displays the custom selection dialog with a settable owner and helpcontext.
        /// </summary>
        /// <param name="callerViewModel">The caller view model.</param>
        /// <param name="owner">The owner.</param>
        /// <param name="mainModuleNumber">The main module number.</param>
        /// <param name="subModuleNumber">The sub module number.</param>
        /// <param name="contextId">The context id.</param>
        /// <returns>Returns the DialogResult.</returns>
        public Boolean? ShowDialog(IBaseViewModel callerViewModel, IBaseElement owner, int mainModuleNumber, int subModuleNumber, int contextId)
        {
            return ShowDialog(callerViewModel, owner, null, mainModuleNumber, subModuleNumber, contextId);
        }

        /// <summary>
        /// Displays the custom selection dialog with a settable owner, predefined selected elements and helpcontext.
        /// </summary>
        /// <param name="callerViewModel">The caller view model.</param>
        /// <param name="owner">The owner.</param>
        /// <param name="preSelectedElements">The pre selected elements.</param>
        /// <param name="mainModuleNumber">The main module number.</param>
        /// <param name="subModuleNumber">The sub module number.</param>
        /// <param name="contextId">The context id.</param>
        /// <returns>Returns the DialogResult.</returns>
        public Boolean? ShowDialog(IBaseViewModel callerViewModel, IBaseElement owner, IEnumerable<IBaseElement> preSelectedElements, int mainModuleNumber, int subModuleNumber, int contextId)
        {
            this.CallerViewModel = callerViewModel;
            // The caller must supply a dialog manager; the selection, tree and returned copies all
            // go through it.
            this.DialogManager = callerViewModel.DialogManager;
            this.Dialog = new ComplexSelectionView();
            Dialog.DataContext = this;
            if (preSelectedElements != null)
            {
                foreach (IBaseElement currentElement in preSelectedElements)
                {
                    // Preselected elements are stored as their prefetch originals so they match
                    // the elements the tree is built from.
                    this.SelectedElements.Add(DialogManager.GetOriginalForPrefetch(currentElement));
                }
            }
            // A caller without a dialog is attached to the main window instead, so the selection
            // dialog always has a parent.
            if (callerViewModel.Dialog != null)
            {
                Dialog.Owner = callerViewModel.Dialog;
            }
            else
            {
                DialogManager.AttatchToMainForm(Dialog);
            }

            DialogTitle = "Select Element";

            (Dialog as ComplexSelectionView).filteredTreeControl.ViewModel = this;

            if (owner == null)
            {
                // Requires the caller to be an IEntityPropertyViewModel with a loaded element; the
                // project root then becomes the tree owner.
                IAUTOSAR rootElement = (callerViewModel as IEntityPropertyViewModel).GetElement().GetProject().RootAUTOSAR.Value;
                IBaseElement rootPreFetchElement = DialogManager.GetOriginalForPrefetch(rootElement);
                // Falls back to the element itself when the dialog manager has no prefetch
                // original for it.
                if (rootPreFetchElement == null)
                {
                    this.CreateTree(rootElement);
                }
                else
                {
                    this.CreateTree(rootPreFetchElement);
                }
            }
            else
            {
                IBaseElement ownerPreFetchElement = DialogManager.GetOriginalForPrefetch(owner);
                if (ownerPreFetchElement == null)
                {
                    this.CreateTree(owner);
                }
                else
                {
                    this.CreateTree(ownerPreFetchElement);
                }
            }

            // Blocks until the dialog closes; cleanup runs after it, before the result is
            // returned.
            Boolean? result = Dialog.ShowDialog();
            BeforeClosingSelectedElementDialog();
            BeforeClosingSelectionDialog();
            // Clearing the dialog makes later OK or Cancel calls on this view model do nothing.
            Dialog = null;
            return result;

        }
    }
}
