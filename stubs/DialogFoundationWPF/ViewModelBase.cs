// Stand-in for the host dialog framework's view-model base: the dialog view model, its interface and the dialog manager interface.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.DialogFoundationWPF.DialogBase;
using torneTec.SystemDesk.DialogFoundationWPF.DialogBase.Helper;
using torneTec.SystemDesk.DialogFoundationWPF.PropertyChanged;
using torneTec.SystemDesk.DialogFoundationWPF.WPFHelper;
using torneTec.SystemDesk.Entities.AUTOSAR403.GenericStructure.GeneralTemplateClasses;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;

namespace torneTec.SystemDesk.DialogFoundationWPF.ViewModelBase
{
    /// <summary>
    /// A dialog view model as the host and the other dialogs see it.
    /// </summary>
    public interface IBaseViewModel
    {
        /// <summary>Raised by BeforeClosingDialog.</summary>
        event EventHandler BeforeClosingDialogEvent;

        /// <summary>Gets or sets whether the dialog only shows the element.</summary>
        bool IsReadOnly { get; set; }

        /// <summary>Gets or sets the host's dialog manager.</summary>
        IDialogManagerWPF DialogManager { get; set; }

        /// <summary>Gets or sets the dialog window.</summary>
        BaseView Dialog { get; set; }

        /// <summary>Gets or sets the minimum dialog width.</summary>
        double DialogMinWidth { get; set; }

        /// <summary>Gets or sets the dialog width.</summary>
        double DialogWidth { get; set; }

        /// <summary>Gets whether BeforeOpeningDialog has run.</summary>
        bool IsDialogOpen { get; }

        /// <summary>Gets whether BeforeClosingDialog has run.</summary>
        bool IsDialogClosed { get; }

        /// <summary>Called before the dialog opens.</summary>
        void BeforeOpeningDialog();

        /// <summary>Called when the dialog closes.</summary>
        void BeforeClosingDialog();

        /// <summary>Gets the dialog's content as a control, e.g. for a preview.</summary>
        Control GetContentControl();
    }

    /// <summary>
    /// The host's dialog manager: opens element dialogs and answers questions about the model.
    /// </summary>
    public interface IDialogManagerWPF
    {
        /// <summary>Opens the dialog of an element, owned by another dialog's view model.</summary>
        void ShowDialog(object element, IBaseViewModel owner);

        /// <summary>Gets the original of an element.</summary>
        IBaseElement GetOriginalForPrefetch(IBaseElement element);

        /// <summary>Gets the elements as the dialog works on them.</summary>
        IEnumerable<object> CopyElementsToDialog(List<IBaseElement> elements);

        /// <summary>Creates the view model of an element's dialog, without showing it.</summary>
        IBaseViewModel GetViewModelForBaseElement(IBaseElement element);

        /// <summary>Gets the model's elements of a type.</summary>
        IEnumerable<IBaseElement> QueryElements<T>();

        /// <summary>Attaches a dialog window to the application's main window.</summary>
        void AttatchToMainForm(object dialog);

        /// <summary>Validates an element.</summary>
        IEnumerable<ValidationMessage> Validate(IBaseElement element);
    }

    /// <summary>
    /// Lets the dialog manager hand an element to a view model and show its dialog.
    /// </summary>
    internal interface IElementDialog
    {
        object Element { set; }

        bool? ShowDialog(Window owner);
    }

    /// <summary>
    /// Base of the element dialogs' view models: element, dialog, size, help, commands and errors.
    /// </summary>
    /// <typeparam name="TBaseElement">The element type.</typeparam>
    /// <typeparam name="TDialog">The dialog window type.</typeparam>
    public class BaseViewModel<TBaseElement, TDialog> : BasePropertyChanged, IBaseViewModel, ICloneable, IElementDialog
        where TDialog : BaseView, new()
    {
        private TBaseElement element;
        private bool isReadOnly;
        private double dialogMinWidth = 400;
        private double dialogWidth = 600;
        private double dialogMinHeight = 300;
        private double dialogHeight = 450;
        private RelayCommand okCommand;
        private RelayCommand cancelCommand;
        private RelayCommand helpCommand;

        /// <summary>Raised by BeforeClosingDialog.</summary>
        public event EventHandler BeforeClosingDialogEvent;

        /// <summary>Gets or sets the element.</summary>
        public TBaseElement Element
        {
            get { return element; }
            set { element = value; OnPropertyChanged("Element"); }
        }

        object IElementDialog.Element
        {
            set { Element = (TBaseElement)value; }
        }

        /// <summary>Gets the element's short name, or null if it has none.</summary>
        public string ShortName
        {
            get
            {
                IReferrable referrable = Element as IReferrable;
                return referrable != null && referrable.ShortName != null ? referrable.ShortName.Value : null;
            }
        }

        /// <summary>Gets the dialog title.</summary>
        public virtual string DialogTitle
        {
            get { return ShortName; }
        }

        /// <summary>Gets or sets the host's dialog manager.</summary>
        public IDialogManagerWPF DialogManager { get; set; }

        /// <summary>Gets or sets the dialog window.</summary>
        public BaseView Dialog { get; set; }

        /// <summary>Gets or sets the message box service used when OK is pressed.</summary>
        public MessageBoxService MessageBoxService { get; set; }

        /// <summary>Gets or sets whether the dialog only shows the element.</summary>
        public bool IsReadOnly
        {
            get { return isReadOnly; }
            set { isReadOnly = value; OnPropertyChanged("IsReadOnly"); }
        }

        /// <summary>Gets or sets whether the element was deleted.</summary>
        public bool IsElementDeleted { get; set; }

        /// <summary>Gets whether BeforeOpeningDialog has run.</summary>
        public bool IsDialogOpen { get; private set; }

        /// <summary>Gets whether BeforeClosingDialog has run.</summary>
        public bool IsDialogClosed { get; private set; }

        /// <summary>Gets or sets the minimum dialog width.</summary>
        public double DialogMinWidth
        {
            get { return dialogMinWidth; }
            set { dialogMinWidth = value; OnPropertyChanged("DialogMinWidth"); }
        }

        /// <summary>Gets or sets the dialog width.</summary>
        public double DialogWidth
        {
            get { return dialogWidth; }
            set { dialogWidth = value; OnPropertyChanged("DialogWidth"); }
        }

        /// <summary>Gets or sets the minimum dialog height.</summary>
        public double DialogMinHeight
        {
            get { return dialogMinHeight; }
            set { dialogMinHeight = value; OnPropertyChanged("DialogMinHeight"); }
        }

        /// <summary>Gets or sets the dialog height.</summary>
        public double DialogHeight
        {
            get { return dialogHeight; }
            set { dialogHeight = value; OnPropertyChanged("DialogHeight"); }
        }

        /// <summary>Gets or sets the help's main module number.</summary>
        public int MainModuleNumber { get; set; }

        /// <summary>Gets or sets the help's sub module number.</summary>
        public int SubModuleNumber { get; set; }

        /// <summary>Gets or sets the help context id.</summary>
        public int ContextId { get; set; }

        /// <summary>Gets the number of properties with an error.</summary>
        public int ErrorCount
        {
            get { return errorList.Values.Count(m => m.MessageType == Severity.Error); }
        }

        /// <summary>Gets the number of properties with a warning.</summary>
        public int WarningCount
        {
            get { return errorList.Values.Count(m => m.MessageType == Severity.Warning); }
        }

        /// <summary>Gets the command of the OK button: OnOkButtonClicked.</summary>
        public ICommand OkCommand
        {
            get { return okCommand ?? (okCommand = new RelayCommand(p => OnOkButtonClicked())); }
        }

        /// <summary>Gets the command of the Cancel button: closes the dialog.</summary>
        public ICommand CancelCommand
        {
            get { return cancelCommand ?? (cancelCommand = new RelayCommand(p => Dialog?.Close())); }
        }

        /// <summary>Gets the command of the Help button: shows the help context if CanHitHelpButton allows.</summary>
        public ICommand HelpCommand
        {
            get
            {
                return helpCommand ?? (helpCommand = new RelayCommand(
                    p =>
                    {
                        if (CanHitHelpButton())
                        {
                            HelpManager.CreateHelpContext(MainModuleNumber, SubModuleNumber, ContextId)?.Show();
                        }
                    },
                    p => CanHitHelpButton()));
            }
        }

        /// <summary>
        /// Shows the dialog modally: creates it, calls BeforeOpeningDialog, and BeforeClosingDialog once it is closed.
        /// </summary>
        public bool? ShowDialog(Window owner = null)
        {
            TDialog dialog = new TDialog();
            dialog.DataContext = this;
            dialog.Owner = owner;
            Dialog = dialog;
            BeforeOpeningDialog();
            bool? result = dialog.ShowDialog();
            BeforeClosingDialog();
            return result;
        }

        /// <summary>Gets the dialog's content as a control; none here.</summary>
        public virtual Control GetContentControl()
        {
            return null;
        }

        /// <summary>Called before the dialog opens.</summary>
        public virtual void BeforeOpeningDialog()
        {
            IsDialogOpen = true;
            IsDialogClosed = false;
        }

        /// <summary>Called when the dialog closes; raises BeforeClosingDialogEvent.</summary>
        public virtual void BeforeClosingDialog()
        {
            IsDialogClosed = true;
            BeforeClosingDialogEvent?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Returns a shallow copy.</summary>
        public object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>Sets (non-empty message) or clears (empty message) the error of a property, and raises PropertyChanged for it.</summary>
        public void UpdateErrorState(string message, string propertyName, Severity severity)
        {
            if (string.IsNullOrEmpty(message))
            {
                DeleteError(propertyName);
            }
            else
            {
                AddError(propertyName, message, severity);
            }

            OnPropertyChanged(propertyName);
        }

        /// <summary>As UpdateErrorState with the property named by an expression such as () => Name.</summary>
        public void UpdateErrorState<T>(string message, Expression<Func<T>> property, Severity severity)
        {
            UpdateErrorState(message, ((MemberExpression)property.Body).Member.Name, severity);
        }

        /// <summary>Whether the Help button may show help: all three help numbers are set.</summary>
        protected virtual bool CanHitHelpButton()
        {
            return MainModuleNumber != 0 && SubModuleNumber != 0 && ContextId != 0;
        }

        /// <summary>Called by the OK command: closes the dialog with DialogResult true.</summary>
        protected virtual void OnOkButtonClicked()
        {
            if (Dialog != null)
            {
                Dialog.DialogResult = true;
                Dialog.Close();
            }
        }
    }
}
