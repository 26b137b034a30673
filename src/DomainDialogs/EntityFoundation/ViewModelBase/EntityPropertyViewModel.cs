/*
 * A generic base for entity property dialogs that adds validation results, OK-button checks and
 * embedding of a dialog's content in other hosts. Validate fills ValidationMessages from
 * DialogManager. The counts, IsValid and the status text are then recomputed from that list
 * whenever the setter raises its notifications. OnOkButtonClicked blocks closing on errors and
 * asks for confirmation on warnings. Both checks sum this model's counts with those of the
 * optional ExtendedControl. Commands created lazily are disposed in BeforeClosingDialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.DialogFoundationWPF.DialogBase;
using torneTec.SystemDesk.DialogFoundationWPF.DialogBase.Helper;
using torneTec.SystemDesk.DialogFoundationWPF.ViewModelBase;
using torneTec.SystemDesk.DialogFoundationWPF.WPFHelper;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Properties;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl;
using ValidationMessage = torneTec.SystemDesk.DialogFoundationWPF.DialogBase.Helper.ValidationMessage;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.ViewModelBase
{
    public abstract class EntityPropertyViewModel<TBaseElement, TDialog> : BaseViewModel<TBaseElement, TDialog>, IEntityPropertyViewModel
        where TDialog : BaseView, new()
        where TBaseElement : IBaseElement
    {
        private List<ValidationMessage> validationMessages = new List<ValidationMessage>();
        private RelayCommand validateCommand;
        private bool isValidationExpandable;
        /// <summary>
        /// Records whether the validation panel has already been expanded automatically, so that
        /// only the first failing run opens it.
        /// </summary>
        private bool initialValidationState;
        private double validationViewMinWidth = 250;
        private double validationViewWidth = 370;
        private bool isValidated;

        protected EntityPropertyViewModel()
        {
            // This runs before any derived constructor, so it records the DialogMinWidth that
            // exists at this point. A derived class that sets its own minimum afterwards does not
            // change this value.
            OriginalDialogMinWith = DialogMinWidth;
        }

        public IExtendedControlViewModel ExtendedControl { get; set; }
        public override string DialogTitle
        {
            get { return FriendlyDialogTitle; }
        }

        public virtual string FriendlyDialogTitle
        {
            get { return GuiTextFormat.TitleCaps(Element.ElementType); }
        }

        public double OriginalDialogMinWith { get; protected set; }

        public List<ValidationMessage> ValidationMessages
        {
            get { return validationMessages; }
            private set
            {
                validationMessages = value;
                OnPropertyChanged("ValidationMessages");
                OnPropertyChanged("ValidationInfoCount");
                OnPropertyChanged("ValidationWarningCount");
                OnPropertyChanged("ValidationErrorCount");
                OnPropertyChanged("IsValid");
                OnPropertyChanged("ValidationStatusText");
            }
        }

        public double ValidationViewMinWidth
        {
            get { return validationViewMinWidth; }
            set
            {
                validationViewMinWidth = value;
                OnPropertyChanged("ValidationViewMinWidth");
            }
        }

        public double ValidationViewWidth
        {
            get { return validationViewWidth; }
            set
            {
                // A width is accepted only while it leaves room for the original minimum plus 16
                // units. Out-of-range values are silently ignored and raise no notification.
                if (value < DialogWidth - OriginalDialogMinWith - 16)
                {
                    // The dialog minimum grows or shrinks by the change in panel width. Example:
                    // going from 370 to 400 raises DialogMinWidth by 30.
                    DialogMinWidth += value - ValidationViewWidth;
                    validationViewWidth = value;
                    OnPropertyChanged("ValidationViewWidth");
                }
            }
        }

        public bool IsValidated
        {
            get { return isValidated; }
            set
            {
                isValidated = value;
                OnPropertyChanged("IsValidated");
                OnPropertyChanged("IsValid");
                OnPropertyChanged("ValidationStatusText");
            }
        }

        public bool IsValidationExpandable
        {
            get { return isValidationExpandable; }
            set
            {
                isValidationExpandable = value;
                OnPropertyChanged("IsValidationExpandable");
            }
        }

        public bool IsValid
        {
            get
            {
                // Messages of any severity, including Info, make the element count as not valid.
                // Nothing counts as valid until a validation run has happened.
                return !ValidationMessages.Any(message => message.MessageType == Severity.Info) &&
                       !ValidationMessages.Any(message => message.MessageType == Severity.Warning) &&
                       !ValidationMessages.Any(message => message.MessageType == Severity.Error) && IsValidated;
            }
        }

        public int ValidationInfoCount
        {
            get { return ValidationMessages.Count(message => message.MessageType == Severity.Info); }
        }

        public int ValidationWarningCount
        {
            get { return ValidationMessages.Count(message => message.MessageType == Severity.Warning); }
        }

        public int ValidationErrorCount
        {
            get { return ValidationMessages.Count(message => message.MessageType == Severity.Error); }
        }

        /// <summary>
        /// The outcome of the last validation run for the validation bar: failed on any error, else
        /// validated with warnings, with infos or without messages; empty before the first run.
        /// </summary>
        public string ValidationStatusText
        {
            get
            {
                // Before the first run the bar shows no text. After that, errors take priority
                // over warnings, and warnings over infos.
                if (!IsValidated)
                {
                    return string.Empty;
                }

                if (ValidationErrorCount > 0)
                {
                    return Resources.NamedEntityPropertyViewControlValidationErrorText;
                }

                if (ValidationWarningCount > 0)
                {
                    return Resources.NamedEntityPropertyViewControlValidationWarningText;
                }

                return ValidationInfoCount > 0
                    ? Resources.NamedEntityPropertyViewControlValidationInfoText
                    : Resources.NamedEntityPropertyViewControlValidationValidText;
            }
        }

        public ICommand ValidateCommand
        {
            get
            {
                if (validateCommand == null)
                {
                    validateCommand = new RelayCommand(Validate, CanValidate);
                }

                return validateCommand;
            }
        }

        protected override void OnOkButtonClicked()
        {
            if (Dialog != null)
            {
                // An empty property name tells WPF bindings that every property changed. The
                // bindings are re-read before ErrorCount and WarningCount are checked.
                OnPropertyChanged("");
                if ((ErrorCount > 0) || (GetExtendedViewModelErrorCount() > 0))
                {
                    int invalidPropertiesCount = ErrorCount + GetExtendedViewModelErrorCount();
                    string messageDescription;

                    if (invalidPropertiesCount == 1)
                    {
                        // Example: ErrorCount 0 with 1 extended error gives "is 1 invalid property
                        // in 'Advanced' tab".
                        messageDescription = ErrorCount == 1 ? "is 1 invalid property" : "is 1 invalid property in 'Advanced' tab";
                    }
                    else
                    {
                        // Example: 2 local errors and 3 in the extended control give "are 5
                        // invalid properties (including 3 in 'Advanced' tab)".
                        messageDescription = ErrorCount == 0 ? "are " + invalidPropertiesCount + " invalid properties in 'Advanced' tab" : "are " + invalidPropertiesCount + " invalid properties (including " + GetExtendedViewModelErrorCount() + " in 'Advanced' tab)";
                    }
                    
                    MessageBoxService = new MessageBoxService();
                    MessageBoxService.ShowDialogCloseInvalidPropertiesDialog(messageDescription);

                    // With any error the dialog stays open, and the warning check is never
                    // reached.
                    return;
                }

                if ((WarningCount > 0) || (GetExtendedViewModelWarningCount() > 0))
                {
                    int propertiesCount = WarningCount + GetExtendedViewModelWarningCount();
                    string messageDescription;

                    if (propertiesCount == 1)
                    {
                        messageDescription = WarningCount == 1 ? "is 1 property" : "is 1 property in 'Advanced' tab";
                    }
                    else
                    {
                        messageDescription = WarningCount == 0 ? "are " + propertiesCount + " properties in 'Advanced' tab" : "are " + propertiesCount + " properties (including " + GetExtendedViewModelWarningCount() + " in 'Advanced' tab)";
                    }
                 
                    MessageBoxService = new MessageBoxService();
                    // If the user declines the warning prompt, the dialog stays open. Otherwise
                    // the code falls through to close with a true result.
                    if (!MessageBoxService.ShowDialogCloseWarningPropertiesDialog(messageDescription))
                    {
                        return;
                    }
                }

                Dialog.DialogResult = true;
                Dialog.Close();
            }
        }

        /// <summary>
        /// Without an extended control, 0 is returned, so the OK checks use only this model's
        /// counts.
        /// </summary>
        public int GetExtendedViewModelErrorCount()
        {
            if (ExtendedControl != null)
            {
                return ExtendedControl.ErrorCount;
            }

            return 0;
        }

        public int GetExtendedViewModelWarningCount()
        {
            if (ExtendedControl != null)
            {
                return ExtendedControl.WarningCount;
            }

            return 0;
        }


        /// <summary>
        /// Creates a fresh dialog instance and looks for an EntityPropertyViewControl among the
        /// direct visual children of its logical children. The search goes only that one level
        /// deep. The first match hands over its content, and the method returns null if nothing is
        /// found.
        /// </summary>
        public override Control GetContentControl()
        {
            TDialog dialog = new TDialog();

            var dialogChildren = LogicalTreeHelper.GetChildren(dialog);
            foreach (var child in dialogChildren)
            {
                if (child is DependencyObject)
                {
                    int numVisuals = VisualTreeHelper.GetChildrenCount((DependencyObject) child);
                    for (int i = 0; i < numVisuals; i++)
                    {
                        DependencyObject v = VisualTreeHelper.GetChild((DependencyObject) child, i);
                        if (v is EntityPropertyViewControl)
                        {
                            return ((EntityPropertyViewControl) v).GetAndReleaseContentControl();
                        }
                    }
                }
            }

            return null;
        }

        public void SetElement(IBaseElement element)
        {
            // The direct cast throws if the element is not a TBaseElement.
            Element = (TBaseElement) element;
        }

        public IBaseElement GetElement()
        {
            return Element;
        }
        
        public override void BeforeOpeningDialog()
        {
            // For a deleted element, only the deleted flag is set, and the base preparation is
            // skipped.
            if (Element.IsDeleted)
            {
                IsElementDeleted = true;

                return;
            }
            
            base.BeforeOpeningDialog();
        }

        public override void BeforeClosingDialog()
        {
            // The validate command exists only if the view asked for it, hence the null check
            // before disposing.
            if (validateCommand != null)
            {
                validateCommand.Dispose();
            }

            base.BeforeClosingDialog();
        }

        protected virtual void Validate(object obj)
        {
            // Going through the property setter raises all the derived validation notifications at
            // once.
            ValidationMessages = new List<ValidationMessage>(DialogManager.Validate(Element));
            // Comparing the second message to the first sorts in descending MessageType order, so
            // higher Severity values come first.
            ValidationMessages.Sort((message1, message2) => message2.MessageType.CompareTo(message1.MessageType));
            IsValidated = true;

            // The first failing run expands the panel. Later failing runs leave it as the user set
            // it, until a clean run resets the flag and collapses the panel.
            if (!IsValid && !initialValidationState)
            {
                IsValidationExpandable = true;
                initialValidationState = true;
            }
            if (IsValid && initialValidationState)
            {
                initialValidationState = false;
                IsValidationExpandable = false;
            }
        }

        protected virtual bool CanValidate(object obj)
        {
            return true;
        }

        public void AddError(string propertyName, ElementCheckResult result)
        {
            // Only a result that converts to false and is not ElementCheckResult.Empty is
            // recorded; passing results and Empty add nothing.
            if (!result && result != ElementCheckResult.Empty)
            {
                AddError(propertyName, result.MessageText, result.Message.Severity);
            }
        }

        public void UpdateErrorState<T>(ElementCheckResult result, System.Linq.Expressions.Expression<Func<T>> propertyExpresion)
        {
            // For ElementCheckResult.Empty, Message is not read and Severity.Error is used. Any
            // other result passes its own severity.
            if (result != ElementCheckResult.Empty)
            {
                UpdateErrorState(result.MessageText, propertyExpresion, result.Message.Severity);
            }
            else
            {
                UpdateErrorState(result.MessageText, propertyExpresion, Severity.Error);
            }
        }

        public void UpdateErrorState(ElementCheckResult result, string propertyName)
        {
            // Same branching as the expression overload, but the property is identified by its
            // name string.
            if (result != ElementCheckResult.Empty)
            {
                UpdateErrorState(result.MessageText, propertyName, result.Message.Severity);
            }
            else
            {
                UpdateErrorState(result.MessageText, propertyName, Severity.Error);
            }
        }
    }
}
