using System;
using System.Collections.Generic;
using System.Linq;
using torneTec.SystemDesk.DialogFoundationWPF.ViewModelBase;
using torneTec.SystemDesk.DialogFoundationWPF.DialogBase;
using torneTec.SystemDesk.DialogFoundationWPF.WPFHelper;
using System.Windows.Controls;
using System.Windows.Input;
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.FilteredTreeControl;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.ViewModelBase;
using torneTec.SystemDesk.Entities.AUTOSAR403.GenericStructure.GeneralTemplateClasses;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using System.Windows;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.FilteredTreeControl.ViewModels;
using torneTec.SystemDesk.Entities.EntityFoundation.EntityDescriptors;
using torneTec.SystemDesk.Entities.AUTOSAR403.AutosarTopLevelStructure;
using SelectionMode = torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.FilteredTreeControl.SelectionMode;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Dialogs.SelectionDialog
{
    /// <summary>
    /// This abstract class provides basic functionality for multiselection dialogs.
    /// </summary>
    public abstract class SelectionViewModel : FilteredTreeViewModel
    {
        #region Fields for View Model

        /// <summary>
        /// Set only by ShowDialog and reset to null after the dialog returns, so OK and Cancel do
        /// nothing while no dialog is shown.
        /// </summary>
        private BaseView dialog;
        private RelayCommand okCommand;
        private RelayCommand cancelCommand;
        private RelayCommand helpCommand;
        private RelayCommand elementDoubleClickCommand;
        /// <summary>
        /// View model of the focused element shown read-only in the property tab; replaced on every
        /// focus change and cleared when the dialog closes.
        /// </summary>
        private IBaseViewModel selectedElementViewModel;
        private Control propertyTabControl;
        private IDialogManagerWPF dialogManager;
        private String dialogTitle;
        private Boolean showPropertyView = true;

        private Double minWidth = 350;
        private Double minHeight = 350;
        /// <summary>
        /// Default size matches the width ShowPropertyView sets when the preview is on (875);
        /// turning the preview off narrows it to 450.
        /// </summary>
        private Size size = new Size(875, 555);
        private Point position = new Point(330, 100);
        private int mainModuleNumber;
        private int subModuleNumber;
        private int contextId;
        private IHelpContext helpContext;
        private IBaseViewModel callerViewModel;

        #endregion
        /// <summary>
        /// Creates a new instance of SelectionViewModel.
        /// </summary>
        public SelectionViewModel()
        {
            // Starts with the empty control so RefreshPropertyView and
            // BeforeClosingSelectionDialog never meet a null PropertyTabControl before the first
            // focus change.
            PropertyTabControl = new EmptyPropertyViewControl();
            // Nonzero defaults keep the Help button enabled; CanHitHelpButton disables it as soon
            // as any of the three numbers is zero.
            this.MainModuleNumber = 101;
            this.SubModuleNumber = 110;
            this.ContextId = 120;
        }

        /// <summary>
        /// Indicates the dialog the ViewModel manages.
        /// </summary>
        public BaseView Dialog
        {
            get { return this.dialog; }
            protected set
            {
                this.dialog = value;
                OnPropertyChanged("Dialog");
            }
        }

        /// <summary>
        /// Indicates the title of the dialog.
        /// </summary>
        public String DialogTitle
        {
            get { return dialogTitle; }
            set
            {
                dialogTitle = value;
                OnPropertyChanged("DialogTitle");
            }
        }

        #region properties for Dialog placing

        /// <summary>
        /// This property indicates the width of the dialog.
        /// </summary>
        public Double DialogWidth
        {
            get
            {
                // Width lives inside the Size struct, so a change here also raises DialogSize for
                // bindings that use the whole size.
                return DialogSize.Width;
            }
            set
            {
                // Writes the field directly because Size is a struct; assigning through the
                // DialogSize getter would change only a copy.
                this.size.Width = value;
                OnPropertyChanged("DialogWidth");
                OnPropertyChanged("DialogSize");
            }
        }

        /// <summary>
        /// This property indicates the height of the dialog.
        /// </summary>
        public Double DialogHeight
        {
            get
            {
                return DialogSize.Height;
            }
            set
            {
                this.size.Height = value;
                OnPropertyChanged("DialogHeight");
                OnPropertyChanged("DialogSize");
            }
        }

        /// <summary>
        /// This property indicates the size (height and width) of the dialog.
        /// </summary>
        public Size DialogSize
        {
            get
            {
                return size;
            }
            set
            {
                // Raises all three names so bindings on width, height or the whole size stay in
                // step.
                this.size = value;
                OnPropertyChanged("DialogSize");
                OnPropertyChanged("DialogHeight");
                OnPropertyChanged("DialogWidth");
            }
        }

        /// <summary>
        /// This property indicates the minimum width of the dialog.
        /// </summary>
        public Double DialogMinWidth
        {
            get { return this.minWidth; }
            set
            {
                this.minWidth = value;
                this.OnPropertyChanged("DialogMinWidth");
            }
        }

        /// <summary>
        /// This property indicates the minimum height of the dialog.
        /// </summary>
        public Double DialogMinHeight
        {
            get { return this.minHeight; }
            set
            {
                this.minHeight = value;
                this.OnPropertyChanged("DialogMinHeight");
            }
        }

        /// <summary>
        /// This property indicates the position (left and top) of the dialog.
        /// </summary>
        public Point DialogPosition
        {
            get
            {
                return this.position;
            }
            set
            {
                // Point is a struct, so the left and top setters write the field itself and raise
                // DialogPosition in turn.
                this.position = value;
                this.OnPropertyChanged("DialogPosition");
                this.OnPropertyChanged("DialogLeft");
                this.OnPropertyChanged("DialogTop");
            }
        }

        /// <summary>
        /// This property indicates the left position of the dialog.
        /// </summary>
        public Double DialogLeft
        {
            get
            {
                return this.position.X;
            }
            set
            {
                this.position.X = value;
                this.OnPropertyChanged("DialogLeft");
                this.OnPropertyChanged("DialogPosition");
            }
        }

        /// <summary>
        /// This property indicates the top position of the dialog.
        /// </summary>
        public Double DialogTop
        {
            get { return this.position.Y; }
            set
            {
                this.position.Y = value;
                this.OnPropertyChanged("DialogTop");
                this.OnPropertyChanged("DialogPosition");
            }
        }
        #endregion

        /// <summary>
        /// This property indicates the dialogmanager instance of the SystemDesk Core.
        /// </summary>
        protected IDialogManagerWPF DialogManager
        {
            get { return this.dialogManager; }
            set
            {
                this.dialogManager = value;
                OnPropertyChanged("DialogManager");
            }
        }

        /// <summary>
        /// This property indicates the control of the property tab.
        /// </summary>
        public Control PropertyTabControl
        {
            get { return propertyTabControl; }
            set
            {
                propertyTabControl = value;
                OnPropertyChanged("PropertyTabControl");
            }
        }

        /// <summary>
        /// This property indicates whether the property view is displayed.
        /// </summary>
        public Boolean ShowPropertyView
        {
            get { return showPropertyView; }
            set
            {
                // Changing the flag also resizes the dialog: 875 wide with the preview, 450
                // without it.
                this.showPropertyView = value;
                if (value)
                {
                    this.DialogWidth = 875;
                }
                else
                {
                    this.DialogWidth = 450;
                }
                // DialogWidth has already raised this change; raised again here alongside
                // ShowPropertyView.
                OnPropertyChanged("DialogWidth");
                OnPropertyChanged("ShowPropertyView");
            }
        }

        /// <summary>
        /// Gets/sets the help main module number.
        /// </summary>
        public int MainModuleNumber
        {
            get { return mainModuleNumber; }
            set
            {
                mainModuleNumber = value;
                OnPropertyChanged("MainModuleNumber");
            }
        }

        /// <summary>
        /// Gets/sets the help sub module number.
        /// </summary>
        public int SubModuleNumber
        {
            get { return subModuleNumber; }
            set
            {
                subModuleNumber = value;
                OnPropertyChanged("SubModuleNumber");
            }
        }

        /// <summary>
        /// Gets/sets the help context id.
        /// </summary>
        public int ContextId
        {
            get { return contextId; }
            set
            {
                contextId = value;
                OnPropertyChanged("ContextId");
            }
        }

        /// <summary>
        /// This property indicates the ViewModel of the dialog where the selection dialog is opened.
        /// </summary>
        protected IBaseViewModel CallerViewModel
        {
            get { return callerViewModel; }
            // Kept for derived classes; ShowDialog sets it before the dialog is built.
            set { callerViewModel = value; }
        }

        #region Public Commands

        /// <summary>
        /// This command is called on clicking the OK button in the selection view.
        /// </summary>
        public ICommand OKButtonClicked
        {
            get
            {
                if (okCommand == null)
                {
                    // Created once on first access so every binding shares one command; disposed
                    // again in BeforeClosingSelectionDialog.
                    okCommand = new RelayCommand(param => this.OnOkButtonClicked(), can => CanHitOkButton());
                }
                return okCommand;
            }
        }

        /// <summary>
        /// This command is called on clicking the Cancel button in the selection view.
        /// </summary>
        public ICommand CancelButtonClicked
        {
            get
            {
                if (cancelCommand == null)
                {
                    cancelCommand = new RelayCommand(param => this.OnCancelButtonClicked(), can => true);
                }
                return cancelCommand;
            }
        }

        /// <summary>
        /// This command is called on clicking the Help button in the selection view.
        /// </summary>
        public ICommand HelpButtonClicked
        {
            get
            {
                if (helpCommand == null)
                {
                    helpCommand = new RelayCommand(param => this.OnHelpButtonClicked(), CanHitHelpButton);
                }
                return helpCommand;
            }
        }

        /// <summary>
        /// Help is disabled when any help number is zero, and the ShowDialog overloads without help
        /// numbers pass zero for all three.
        /// </summary>
        private Boolean CanHitHelpButton(Object obj)
        {
            return this.MainModuleNumber != 0 && this.SubModuleNumber != 0 && this.ContextId != 0;
        }

        /// <summary>
        /// This command is called on double clicking the current element in the tree view inside the selection view.
        /// </summary>
        public ICommand ElementDoubleClicked
        {
            get
            {
                if (elementDoubleClickCommand == null)
                {
                    // Double-click uses the OK button's enable rule so it cannot confirm while OK
                    // is disabled.
                    elementDoubleClickCommand = new RelayCommand(param => this.OnElementDoubleClicked(), can => CanHitOkButton());
                }
                return elementDoubleClickCommand;
            }
        }

        #endregion

        /// <summary>
        /// Close all open views and dialogs before closing the dialog.
        /// </summary>
        protected virtual void BeforeClosingSelectionDialog()
        {
            // Each command is created lazily, so any of them may still be null if its binding was
            // never read.
            if (okCommand != null)
            {
                okCommand.Dispose();
            }
            if (cancelCommand != null)
            {
                cancelCommand.Dispose();
            }
            if (helpCommand != null)
            {
                helpCommand.Dispose();
            }
            if (elementDoubleClickCommand != null)
            {
                elementDoubleClickCommand.Dispose();
            }
            // The preview's dialog lifecycle is ended first. Dropping the preview view model and
            // unbinding the property control then lets the closed dialog release the focused
            // element.
            this.BeforeClosingSelectedElementDialog();
            selectedElementViewModel = null;
            PropertyTabControl.DataContext = null;
            PropertyTabControl = null;
        }

        /// <summary>
        /// Performs necessary actions before the dialog will be opened on double click.
        /// </summary>
        protected virtual void BeforeOpeningSelectedElementDialog()
        {
            // Only starts the preview's dialog lifecycle once; an already open preview is left
            // untouched.
            if ((this.selectedElementViewModel != null) && (!this.selectedElementViewModel.IsDialogOpen))
            {
                this.selectedElementViewModel.BeforeOpeningDialog();
            }
        }

        /// <summary>
        /// Performs necessary actions before the dialog will be closed on double click.
        /// </summary>
        protected virtual void BeforeClosingSelectedElementDialog()
        {
            // Ends the lifecycle only for a preview that is open and not yet closed, then detaches
            // it from the dialog and dialog manager.
            if ((this.selectedElementViewModel != null) && (this.selectedElementViewModel.IsDialogOpen)
                && (!this.selectedElementViewModel.IsDialogClosed))
            {
                this.selectedElementViewModel.BeforeClosingDialog();
                this.selectedElementViewModel.Dialog = null;
                this.selectedElementViewModel.DialogManager = null;
            }
        }
        
        /// <summary>
        /// Updates the property view.
        /// </summary>
        protected override void RefreshPropertyView()
        {
            // When the preview is hidden nothing is rebuilt and the last preview view model stays
            // in place.
            if (ShowPropertyView)
            {
                // The old preview is closed before a new view model replaces it, so each one gets
                // exactly one BeforeClosingDialog.
                this.BeforeClosingSelectedElementDialog();
                if (this.FocusedElement is ReferrableTreeElementViewModel)
                {
                    if (this.DialogManager != null)
                    {
                        // Without a dialog manager the view model is not replaced, so the previous
                        // preview is shown again for the new element.
                        this.selectedElementViewModel = dialogManager.GetViewModelForBaseElement((this.FocusedElement as ReferrableTreeElementViewModel).Element);
                    }
                    if (this.selectedElementViewModel != null)
                    {
                        (this.selectedElementViewModel as INamedEntityPropertyViewModel).SetElement((this.FocusedElement as ReferrableTreeElementViewModel).Element as IIdentifiable);
                        // The control is built and read-only is set before
                        // BeforeOpeningSelectedElementDialog, so the preview opens already locked
                        // against edits.
                        this.PropertyTabControl = selectedElementViewModel.GetContentControl();
                        this.PropertyTabControl.DataContext = this.selectedElementViewModel;
                        this.selectedElementViewModel.IsReadOnly = true;
                        this.BeforeOpeningSelectedElementDialog();
                        this.selectedElementViewModel.DialogManager = this.DialogManager;
                        this.selectedElementViewModel.Dialog = this.Dialog;
                    }
                }
                else if (this.FocusedElement is BaseElementTreeElementViewModel)
                {
                    if (this.DialogManager != null)
                    {
                        this.selectedElementViewModel = dialogManager.GetViewModelForBaseElement((this.FocusedElement as BaseElementTreeElementViewModel).Element);
                    }
                    if (this.selectedElementViewModel != null)
                    {
                        (this.selectedElementViewModel as IEntityPropertyViewModel).SetElement((this.FocusedElement as BaseElementTreeElementViewModel).Element);
                        this.PropertyTabControl = selectedElementViewModel.GetContentControl();
                        this.selectedElementViewModel.DialogManager = this.DialogManager;
                        this.selectedElementViewModel.IsReadOnly = true;
                        this.BeforeOpeningSelectedElementDialog();
                        this.selectedElementViewModel.Dialog = this.Dialog;
                        this.PropertyTabControl.DataContext = this.selectedElementViewModel;
                    }
                }
                else
                {
                    // Focus on a node that is neither kind, or no focus at all, shows the empty
                    // placeholder.
                    this.PropertyTabControl = new EmptyPropertyViewControl();
                }
            }
        }

        /// <summary>
        /// Performs actions after user clicked the OK button.
        /// </summary>
        protected virtual void OnOkButtonClicked()
        {
            if (this.dialog != null)
            {
                // A true DialogResult makes ShowDialog return true; Cancel only closes, which
                // gives false.
                this.dialog.DialogResult = true;
                this.dialog.Close();
            }
        }

        /// <summary>
        /// Performs actions after user clicked the Cancel button.
        /// </summary>
        protected virtual void OnCancelButtonClicked()
        {
            if (this.dialog != null)
            {
                this.dialog.Close();
            }
        }

        /// <summary>
        /// Performs actions after user clicked the Help button.
        /// </summary>
        protected virtual void OnHelpButtonClicked()
        {
            // A new help context is built on every click so changed help numbers take effect;
            // nothing is shown when none is created.
            helpContext = HelpManager.CreateHelpContext(this.MainModuleNumber, this.SubModuleNumber, this.ContextId);
            if (helpContext != null)
            {
                helpContext.Show();
            }
        }

        /// <summary>
        /// Performs checks if the OK button is enabled or not.
        /// </summary>
        /// <returns>Returns if the OK button is enabled or not.</returns>
        protected virtual Boolean CanHitOkButton()
        {
            // Always enabled here; derived classes override this to block OK until the selection
            // is valid.
            return true;
        }

        /// <summary>
        /// Performs necessary actions after user double clicked the current element in the tree view.
        /// </summary>
        protected virtual void OnElementDoubleClicked()
        {
            // A double-click confirms in SingleSelection and MultiSelection mode; in
            // CheckboxSelection mode it does not.
            if (this.SelectionMode == SelectionMode.SingleSelection || this.SelectionMode == SelectionMode.MultiSelection)
            {
                OnOkButtonClicked();
            }
        }

        /// <summary>
        /// Gets all selected elements.
        /// </summary>
        /// <returns>The selected Elements.</returns>
        public IEnumerable<IBaseElement> GetSelectedElements()
        {
            // Rebuilt from the tree on every call, so the list never keeps stale or doubled
            // entries.
            this.SelectedElements.Clear();
            foreach (ITreeElementViewModel currentTreeElement in SelectedTreeElements)
            {
                if (currentTreeElement is ReferrableTreeElementViewModel)
                {
                    SelectedElements.Add((currentTreeElement as ReferrableTreeElementViewModel).Element);
                }
                else if (currentTreeElement is BaseElementTreeElementViewModel)
                {
                    SelectedElements.Add((currentTreeElement as BaseElementTreeElementViewModel).Element);
                }
            }

            // The caller gets copies made by the dialog manager, not the tree's elements; results
            // that are not IBaseElement are dropped.
            return from element in DialogManager.CopyElementsToDialog(SelectedElements).ToList() where element is IBaseElement select element as IBaseElement;
        }
    }
}
