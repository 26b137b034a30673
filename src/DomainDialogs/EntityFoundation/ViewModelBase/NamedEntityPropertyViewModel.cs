using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using torneTec.SystemDesk.Components;
using torneTec.SystemDesk.DialogFoundationWPF.DialogBase;
using torneTec.SystemDesk.DialogFoundationWPF.WPFHelper;
using torneTec.SystemDesk.Entities.AUTOSAR403.GenericStructure.GeneralTemplateClasses;
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Dialogs.CustomAttributeDialog;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Properties;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.EntityDescriptors;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.ViewModelBase
{
    /// <summary>
    /// Base view model for dialogs that edit a named element. It adds description editing, custom
    /// file and string attribute handling and per-tab help context selection. TDialog must have a
    /// parameterless constructor because GetContentControl creates a fresh instance of it.
    /// </summary>
    public abstract class NamedEntityPropertyViewModel<TNamedEntity, TDialog> : EntityPropertyViewModel<TNamedEntity, TDialog>, INamedEntityPropertyViewModel
        where TNamedEntity : IIdentifiable
        where TDialog : BaseView, new()
    {
        #region Members

        private bool isReadOnly;
        private FileAttributeWrapper selectedCustomFileAttribute;
        private StringAttributeWrapper selectedCustomStringAttribute;
        private RelayCommand deleteCustomFileAttributeCommand;
        private RelayCommand newCustomFileAttributeCommand;
        private RelayCommand customFileAttributePropertiesCommand;
        private RelayCommand deleteCustomStringAttributeCommand;
        private RelayCommand newCustomStringAttributeCommand;
        private RelayCommand customStringAttributePropertiesCommand;
        private RelayCommand customFileAttributeOpenCommand;
        /// <summary>
        /// When set, this view model replaces the freshly created CustomAttributeViewModel in every
        /// add and edit handler, so all of them share one instance.
        /// </summary>
        private ICustomAttributeViewModel customAttributeTestViewModel;
        private TabItem selectedTabItem;
        private CustomAttributeCollectionViewModel<CustomFileAttribute, FileAttributeWrapper> customFileAttributes;
        private CustomAttributeCollectionViewModel<CustomStringAttribute, StringAttributeWrapper> customStringAttributes;

        /// <summary>
        /// Stores the ID for the help context of the the first tab and for all tabs that don't have a Tag property defined.
        /// </summary>
        /// <remarks>
        /// This ID is set in dialog view model classes that inherit this class. To set it, the ViewModel class needs
        /// to overwrite the method OnSelectedTabChange(). Because of this the dialogs develope must take care that
        /// whenever he adds a (new) tab control to a dialog that he also increases its HelpContextID by one.
        /// The disadvanate of this solution is that the dialog developer must mind this by himself, 
        /// otherwiese it comes to faulty help pages that are dispayd.
        /// </remarks>
        private int generalTabContextId;
        /// <summary>
        /// Stores the ID for the help context is used for the tab with the name 'Advanced'.
        /// </summary>
        /// <remarks>
        /// This ID is set in dialog view model classes that inherit this class. To set it, the ViewModel class needs
        /// to overwrite the method OnSelectedTabChange(). Because of this the dialogs develope must take care that
        /// whenever he adds a (new) tab control to a dialog that he also increases its HelpContextID by one.
        /// The disadvanate of this solution is that the dialog developer must mind this by himself, 
        /// otherwiese it comes to faulty help pages that are dispayd.
        /// </remarks>
        private int advancedTabContextId;
        /// <summary>
        /// Stores the ID for the help context is used for the tab with the name 'SpecialData'.
        /// </summary>
        /// <remarks>
        /// This ID is set in dialog view model classes that inherit this class. To set it, the ViewModel class needs
        /// to overwrite the method OnSelectedTabChange(). Because of this the dialogs develope must take care that
        /// whenever he adds a (new) tab control to a dialog that he also increases its HelpContextID by one.
        /// The disadvanate of this solution is that the dialog developer must mind this by himself, 
        /// otherwiese it comes to faulty help pages that are dispayd.
        /// </remarks>
        private int specialDataTabContextId;


        #endregion Members

        #region Constructor

        /// <summary>
        /// Standard constructor.
        /// </summary>
        protected NamedEntityPropertyViewModel()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NamedEntityPropertyViewModel&lt;TNamedEntity, TDialog&gt;"/> class.
        /// </summary>
        /// 
        /// <param name="customAttributeViewModel">The main view model for the custom attribute dialog. May be null, if this is the first
        /// constructor called.</param>
        /// 
        /// <remarks>
        /// Design time constructor that gets the view model for the custom attribute dialog as parameter.
        /// After this constructor the standard constructor is called as well.
        /// </remarks>
        protected NamedEntityPropertyViewModel(ICustomAttributeViewModel customAttributeViewModel)
            : this()
        {
            // A null argument leaves the handlers creating their own CustomAttributeViewModel each
            // time.
            customAttributeTestViewModel = customAttributeViewModel;
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets the DialogTitle of the actual Dialog.
        /// </summary>
        public override string DialogTitle
        {
            // With a ShortName of "Pkg" and a FriendlyDialogTitle of "Package" the title reads
            // "Package: Pkg".
            get { return FriendlyDialogTitle + ": " + ShortName; }
        }

        /// <summary>
        ///  Gets or sets whether the hole dialog is ReadOnly.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return isReadOnly;
            }
            set
            {
                isReadOnly = value;
                // The command CanExecute checks read IsReadOnly, but they are only queried again
                // when WPF requeries commands, not when this notification is raised.
                OnPropertyChanged("IsReadOnly");
            }
        }

        /// <summary>
        /// Gets or sets the description of the element.
        /// </summary>
        public string Description
        {
            get
            {
                return Element.Description.Value;
            }
            set
            {
                // The value goes through the element's TrySet and is not cached here, so a
                // rejected value stays out of the model and only the error state records the
                // result.
                UpdateErrorState(Element.Description.TrySet(value), () => Description);
            }
        }

        /// <summary>
        /// Stores the selected tab item in UI.
        /// </summary>
        public TabItem SelectedTabItem
        {
            get
            {
                return selectedTabItem;
            }
            set
            {
                selectedTabItem = value;
                OnPropertyChanged("SelectedTabItem");
                // The notification is raised before OnSelectedTabChange, so overrides already see
                // the new tab through bindings and through this property.
                OnSelectedTabChange();
            }
        }

        /// <summary>
        /// The setter raises no change notification, so it only stores the selection the view
        /// pushes in.
        /// </summary>
        public FileAttributeWrapper SelectedCustomFileAttribute
        {
            get
            {
                return this.selectedCustomFileAttribute;
            }
            set
            {
                this.selectedCustomFileAttribute = value;
            }
        }

        public CustomAttributeCollectionViewModel<CustomFileAttribute, FileAttributeWrapper> CustomFileAttributes
        {
            get 
            {
                if (this.customFileAttributes == null)
                {
                    // The collection view model is created once, on first access, and wraps the
                    // element's live collection. Element must therefore already be set before this
                    // getter is read.
                    this.customFileAttributes = new CustomAttributeCollectionViewModel<CustomFileAttribute, FileAttributeWrapper>(
                        this.Element.CustomFileAttributes,
                        (CustomFileAttribute item) => { this.Element.CustomFileAttributes.TryAdd(item); },
                        (CustomFileAttribute item) => this.Element.CustomFileAttributes.TryRemove(item)
                        );
                    ((INotifyCollectionChanged)this.Element.CustomFileAttributes).CollectionChanged += this.customFileAttributes.OnCollectionChanged;
                    
                }
                return this.customFileAttributes; 
            }
        }


        public StringAttributeWrapper SelectedCustomStringAttribute
        {
            get
            {
                return this.selectedCustomStringAttribute;
            }
            set
            {
                this.selectedCustomStringAttribute = value;
            }
        }

        public CustomAttributeCollectionViewModel<CustomStringAttribute, StringAttributeWrapper> CustomStringAttributes
        {
            get 
            {
                if (this.customStringAttributes == null)
                {
                    // Same lazy creation and subscription as CustomFileAttributes, applied to the
                    // string attributes.
                    this.customStringAttributes = new CustomAttributeCollectionViewModel<CustomStringAttribute, StringAttributeWrapper>(
                        this.Element.CustomStringAttributes,
                        (CustomStringAttribute item) => { this.Element.CustomStringAttributes.TryAdd(item); },
                        (CustomStringAttribute item) => this.Element.CustomStringAttributes.TryRemove(item)
                        );
                    ((INotifyCollectionChanged)this.Element.CustomStringAttributes).CollectionChanged += this.customStringAttributes.OnCollectionChanged;

                }
                return this.customStringAttributes; 
            }
        }

        #region Navigation tab page help context IDs

        /// <summary>
        /// Gets or sets the context ID for the tab item navigation called 'General'.
        /// </summary>
        /// <value>The context ID for the tab item navigation called 'General'.</value>
        /// <remarks> 
        /// The value of this property is only used if the developer doesn't use the ViewModel class to set the help context
        /// IDs depending on the SelectedTabItem.Tag. 
        /// </remarks>
        protected int GeneralContextId
        {
            get { return generalTabContextId; }
            set
            {
                generalTabContextId = value;
                OnPropertyChanged("GeneralContextId");
            }
        }

        /// <summary>
        /// Gets or sets the context ID for the tab item navigation called 'Advanced'.
        /// </summary>
        /// <value>The context ID for the tab item navigation called 'Advanced'.</value>
        /// <remarks> 
        /// The value of this property is only used if the developer doesn't use the ViewModel class to set the help context
        /// IDs depending on the SelectedTabItem.Tag. 
        /// </remarks>
        protected int AdvancedContextId
        {
            get { return advancedTabContextId; }
            set
            {
                advancedTabContextId = value;
                OnPropertyChanged("AdvancedContextId");
            }
        }

        /// <summary>
        /// Get or sets the context ID for the tab item navigation called 'SpecialData'.
        /// </summary>
        /// <value>The context ID for the tab item navigation called 'SpecialData'.</value>
        /// <remarks> 
        /// The value of this property is only used if the developer doesn't use the ViewModel class to set the help context
        /// IDs depending on the SelectedTabItem.Tag. 
        /// </remarks>
        protected int SpecialDataContextId
        {
            get { return specialDataTabContextId; }
            set
            {
                specialDataTabContextId = value;
                OnPropertyChanged("SpecialDataContextId");
            }
        }

        #endregion

        #endregion Properties

        #region Commands

        public ICommand DeleteCustomFileAttributeCommand
        {
            get
            {
                // Each command is created on first access and then reused, so bindings always get
                // the same instance.
                if (this.deleteCustomFileAttributeCommand == null)
                    this.deleteCustomFileAttributeCommand = new RelayCommand(this.DeleteCustomFileAttributeButtonClick, this.IsCustomFileAttributeSelected);
                return this.deleteCustomFileAttributeCommand;
            }
        }

        public ICommand NewCustomFileAttributeCommand
        {
            get
            {
                if (this.newCustomFileAttributeCommand == null)
                    this.newCustomFileAttributeCommand = new RelayCommand(this.NewCustomFileAttributeButtonClick, item => !this.IsReadOnly);
                return this.newCustomFileAttributeCommand;
            }
        }

        public ICommand CustomFileAttributePropertiesCommand
        {
            get
            {
                if (this.customFileAttributePropertiesCommand == null)
                    this.customFileAttributePropertiesCommand = new RelayCommand(this.ShowCustomFileAttributeProperties, this.IsCustomFileAttributeSelected);
                return this.customFileAttributePropertiesCommand;
            }
        }

        public ICommand DeleteCustomStringAttributeCommand
        {
            get
            {
                if (this.deleteCustomStringAttributeCommand == null)
                    this.deleteCustomStringAttributeCommand = new RelayCommand(this.DeleteCustomStringAttributeButtonClick, this.IsCustomStringAttributeSelected);
                return this.deleteCustomStringAttributeCommand;
            }
        }

        public ICommand NewCustomStringAttributeCommand
        {
            get
            {
                if (this.newCustomStringAttributeCommand == null)
                    this.newCustomStringAttributeCommand = new RelayCommand(this.NewCustomStringAttributeButtonClick, item => !this.IsReadOnly);
                return this.newCustomStringAttributeCommand;
            }
        }

        public ICommand CustomStringAttributePropertiesCommand
        {
            get
            {
                if (this.customStringAttributePropertiesCommand == null)
                    this.customStringAttributePropertiesCommand = new RelayCommand(this.ShowCustomStringAttributeProperties, this.IsCustomStringAttributeSelected);
                return this.customStringAttributePropertiesCommand;
            }
        }

        public ICommand CustomFileAttributeOpenCommand
        {
            get
            {
                if (this.customFileAttributeOpenCommand == null)
                    this.customFileAttributeOpenCommand = new RelayCommand(this.OpenFile, this.IsCustomFileAttributeSelected);
                return this.customFileAttributeOpenCommand;
            }
        }

        #endregion Commands

        /// <summary>
        /// Method called when the tab page of the dialog is changed.
        /// </summary>
        /// <remarks> 
        /// This method is called when the property 'SelectedTabItem' is changed. Overwrite it to do some specials
        /// to the ViewModel class if the tab is changed. To set the Help Context id for a tab item, either tag it with
        /// its context id or overwrite this method to set the help context ID yourself. When doing this remember that you
        /// have to override both methods. Furthermore remember that you have to overwrite the methods of all base classes in reverse order.
        /// </remarks>
        protected virtual void OnSelectedTabChange()
        {
            // Update all controls to reflect the changes to the tab.
            OnPropertyChanged("");
        }

        /// <summary>
        /// Creates a throw-away instance of the dialog view and takes the content out of the first
        /// NamedEntityPropertyViewControl it finds. The search only covers visual children of the
        /// view's direct logical children, one level deep. Null is returned when no such control is
        /// there.
        /// </summary>
        public override Control GetContentControl()
        {
            TDialog dialog = new TDialog();
            IEnumerable children = LogicalTreeHelper.GetChildren(dialog);
            foreach (object child in children)
            {
                if (child is DependencyObject)
                {
                    int count = VisualTreeHelper.GetChildrenCount((DependencyObject)child);
                    for (int i = 0; i < count; i++)
                    {
                        DependencyObject o = VisualTreeHelper.GetChild((DependencyObject)child, i);
                        if (o is NamedEntityPropertyViewControl)
                        {
                            return ((NamedEntityPropertyViewControl)o).GetAndReleaseContentControl();
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Takes the custom attribute grids off the element's collections, so the element no
        /// longer holds this view model once the dialog is closed.
        /// </summary>
        public override void BeforeClosingDialog()
        {
            if (this.customFileAttributes != null)
            {
                ((INotifyCollectionChanged)this.Element.CustomFileAttributes).CollectionChanged -= this.customFileAttributes.OnCollectionChanged;
            }
            if (this.customStringAttributes != null)
            {
                ((INotifyCollectionChanged)this.Element.CustomStringAttributes).CollectionChanged -= this.customStringAttributes.OnCollectionChanged;
            }

            base.BeforeClosingDialog();
        }

        #region Interface implementation

        public void SetElement(IIdentifiable element)
        {
            // The cast throws InvalidCastException if the element is not a TNamedEntity.
            this.Element = (TNamedEntity)element;
        }

        public IIdentifiable GetElement()
        {
            return this.Element;
        }

        #endregion

        /// <summary>
        /// Picks the help context for the selected tab before the base check runs. A numeric Tag
        /// always wins, and the named General, SpecialData and Advanced tabs are used only if their
        /// ID is non-zero. Any other tab disables help.
        /// </summary>
        protected override bool CanHitHelpButton()
        {
            // No tab is selected, we do nothing
            if (SelectedTabItem == null)
            {
                return false;
            }


            // If either module number is 0, the tab lookup is skipped and ContextId keeps its old
            // value for the base check.
            if (MainModuleNumber != 0 && SubModuleNumber != 0)
            {
                // This local shadows the ContextId property, which is why the assignments below go
                // through "this.".
                int ContextId;
                // Default context
                if (SelectedTabItem.Tag != null && int.TryParse(SelectedTabItem.Tag.ToString(), out ContextId))
                {
                    this.ContextId = ContextId;
                }
                else if (GeneralContextId != 0 && SelectedTabItem.Name == "General")
                {
                    // Set the general context
                    this.ContextId = generalTabContextId;
                }
                // Sepcial Data tab control selected
                else if (SpecialDataContextId != 0 && SelectedTabItem.Name == "SpecialData")
                {
                    this.ContextId = SpecialDataContextId;
                }
                // Advanced tab control selected
                else if (AdvancedContextId != 0 && SelectedTabItem.Name == "Advanced")
                {
                    this.ContextId = AdvancedContextId;
                }
                // Else nothing
                else
                {
                    return false;
                }
            }

            return base.CanHitHelpButton();
        }

        #region Methods


        #region FileAttributes

        /// <summary>
        /// Used as CanExecute for delete, edit and open, so all three are disabled in read-only
        /// mode or when nothing is selected.
        /// </summary>
        private bool IsCustomFileAttributeSelected(object obj)
        {
            if (this.IsReadOnly || this.SelectedCustomFileAttribute == null)
                return false;

            return true;
        }

        private void DeleteCustomFileAttributeButtonClick(object obj)
        {
            if (this.SelectedCustomFileAttribute != null)
            {
                this.CustomFileAttributes.Remove(this.SelectedCustomFileAttribute);
            }
        }

        /// <summary>
        /// Shows the add dialog and, if the user confirms, adds the attribute straight to the
        /// element. The wrapper list then updates through the CollectionChanged subscription.
        /// </summary>
        private void NewCustomFileAttributeButtonClick(object obj)
        {
            // Create view model for the dialog window
            ICustomAttributeViewModel customAttributeFileViewModel;
            if (customAttributeTestViewModel == null)
            {
                customAttributeFileViewModel = new CustomAttributeViewModel();
            }
            else
            {
                customAttributeFileViewModel = customAttributeTestViewModel;
            }

            CustomFileAttributeView customFileAttributeView = new CustomFileAttributeView();
            customFileAttributeView.Owner = Dialog;

            // Show dialog window for adding a custom attribute
            if (customAttributeFileViewModel.ShowDialog(customFileAttributeView) == true)
            {
                // Try to create an URI to bind to the custom file attribute and add it to the 'new' entity
                Uri newUri;
                // A value that cannot be parsed as a URI falls back to the project root, as on an
                // edit, so the attribute never holds a null URI.
                try
                {
                    newUri = new Uri(customAttributeFileViewModel.Value);
                }
                catch (Exception)
                {
                    newUri = new Uri(EnvironmentManager.ProjectRoot);
                }

                CustomFileAttribute newAttr = new CustomFileAttribute(customAttributeFileViewModel.Name, newUri);
                // Only a rejected add reports to the user. Success is visible through the updated
                // list.
                ElementCheckResult result = this.Element.CustomFileAttributes.TryAdd(newAttr);
                if (!result)
                {
                    MessageBox.Show(result.MessageText, Resources.DialogTitleCustomAttributeErrorMessage, MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
        }

        /// <summary>
        /// Editing is done as remove-then-add, not as an in-place change. CheckAdd validates the
        /// new attribute first, so when the check fails the old attribute stays untouched.
        /// </summary>
        private void ShowCustomFileAttributeProperties(object obj)
        {
            ICustomAttributeViewModel customAttributeFileViewModel;
            if (customAttributeTestViewModel == null)
            {
                customAttributeFileViewModel = new CustomAttributeViewModel();
            }
            else
            {
                customAttributeFileViewModel = customAttributeTestViewModel;
            }

            CustomFileAttributeView customFileAttributeView = new CustomFileAttributeView();
            customFileAttributeView.Owner = Dialog;

            if (this.SelectedCustomFileAttribute != null)
            {
                // Show dialog window for editing a custom attribute
                if (customAttributeFileViewModel.ShowPropertiesDialog(customFileAttributeView, this.SelectedCustomFileAttribute.Element) == true)
                {
                    // Try to create an URI to bind to the custom file attribute and add it to the 'new' entity
                    Uri newUri;
                    try
                    {
                        newUri = new Uri(customAttributeFileViewModel.Value);
                    }
                    catch (Exception)
                    {
                        // An unparsable value falls back to the project root.
                        newUri = new Uri(EnvironmentManager.ProjectRoot);
                    }

                    CustomFileAttribute newAttr = new CustomFileAttribute(customAttributeFileViewModel.Name, newUri);
                    ElementCheckResult result = this.Element.CustomFileAttributes.CheckAdd(newAttr);

                    if (result)
                    {
                        // Removing first keeps the edited attribute from clashing with its own old
                        // entry.
                        this.CustomFileAttributes.Remove(this.SelectedCustomFileAttribute);
                        this.CustomFileAttributes.Add(newAttr);
                    }
                    else
                    {
                        MessageBox.Show(result.MessageText, Resources.DialogTitleCustomAttributeErrorMessage, MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                }
            }
        }

        /// <summary>
        /// Hands the location to the shell, so files open in their associated program. An empty
        /// location opens the project root. Any failure to start is reported with the location in
        /// the message.
        /// </summary>
        private void OpenFile(object obj)
        {
            if (SelectedCustomFileAttribute != null)
            {
                String location = string.IsNullOrEmpty(SelectedCustomFileAttribute.Element.FileAttributeValue.OriginalString)
                    ? (new Uri(EnvironmentManager.ProjectRoot)).OriginalString
                    : SelectedCustomFileAttribute.Element.FileAttributeValue.OriginalString;
                try
                {
                    Process.Start(location);
                }
                catch (Exception)
                {
                    MessageBox.Show(
                        string.Format(Resources.DialogTextFileNotFound, location),
                        Resources.DialogTitleFileNotFound,
                        MessageBoxButton.OK,
                        MessageBoxImage.Hand);
                }
            }
        }

        #endregion

        #region StringAttributes

        private bool IsCustomStringAttributeSelected(object obj)
        {
            if (this.IsReadOnly || this.SelectedCustomStringAttribute == null)
                return false;

            return true;
        }

        private void DeleteCustomStringAttributeButtonClick(object obj)
        {
            if (this.SelectedCustomStringAttribute != null)
            {
                this.CustomStringAttributes.Remove(this.SelectedCustomStringAttribute);
            }
        }

        /// <summary>
        /// Works like the file variant, except that the value is stored as text with no URI
        /// parsing.
        /// </summary>
        private void NewCustomStringAttributeButtonClick(object obj)
        {
            // Create view model for the dialog window
            ICustomAttributeViewModel customAttributeStringViewModel;
            if (customAttributeTestViewModel == null)
            {
                customAttributeStringViewModel = new CustomAttributeViewModel();
            }
            else
            {
                customAttributeStringViewModel = customAttributeTestViewModel;
            }

            CustomStringAttributeView customStringAttributeView = new CustomStringAttributeView();
            customStringAttributeView.Owner = Dialog;

            // Show dialog window for adding a custom attribute
            if (customAttributeStringViewModel.ShowDialog(customStringAttributeView) == true)
            {
                // Add new found custom attribute to 'new' entity
                CustomStringAttribute newStringAttr = new CustomStringAttribute(customAttributeStringViewModel.Name, customAttributeStringViewModel.Value);
                ElementCheckResult result = this.Element.CustomStringAttributes.TryAdd(newStringAttr);
                if (!result)
                {
                    MessageBox.Show(result.MessageText, Resources.DialogTitleCustomAttributeErrorMessage, MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
        }

        /// <summary>
        /// Works like the file edit. Validate with CheckAdd, then replace the selected attribute
        /// with remove-then-add.
        /// </summary>
        private void ShowCustomStringAttributeProperties(object obj)
        {
            ICustomAttributeViewModel customAttributeStringViewModel;
            if (customAttributeTestViewModel == null)
            {
                customAttributeStringViewModel = new CustomAttributeViewModel();
            }
            else
            {
                customAttributeStringViewModel = customAttributeTestViewModel;
            }

            CustomStringAttributeView customStringAttributeView = new CustomStringAttributeView();
            customStringAttributeView.Owner = Dialog;

            if (this.SelectedCustomStringAttribute != null)
            {
                // Show dialog window for editing a custom attribute
                if (customAttributeStringViewModel.ShowPropertiesDialog(customStringAttributeView, this.SelectedCustomStringAttribute.Element) == true)
                {
                    // Add new found custom attribute to 'new' entity
                    CustomStringAttribute newStringAttr = new CustomStringAttribute(customAttributeStringViewModel.Name, customAttributeStringViewModel.Value);
                    ElementCheckResult result = this.Element.CustomStringAttributes.CheckAdd(newStringAttr);
                    
                    if (result)
                    {
                        this.CustomStringAttributes.Remove(this.SelectedCustomStringAttribute);
                        this.CustomStringAttributes.Add(newStringAttr);
                    }
                    else
                    {
                        MessageBox.Show(result.MessageText, Resources.DialogTitleCustomAttributeErrorMessage, MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                }
            }
        }

        #endregion

        #endregion
    }
}
