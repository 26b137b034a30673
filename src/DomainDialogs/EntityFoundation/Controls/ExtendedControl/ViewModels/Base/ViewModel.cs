using System;
using System.Collections.Generic;
using System.ComponentModel;
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.ViewModels.Base;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl.ViewModels.Base;
using DevExpress.XtraEditors.DXErrorProvider;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.ViewModels.Base
{
    /// <summary>
    /// Base class for all ViewModels used in the EditorControl.
    /// </summary>
    public abstract class ViewModel : IViewModel, INotifyPropertyChanged, IDisposable, IDataErrorInfo, IDXDataErrorInfo
    {
        /// <summary>
        /// The RootViewModel that holds all children.
        /// </summary>
        private IRootViewModel rootViewModel;

        /// <summary>
        /// A value indicating whether the object is disposed.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Gets or sets the RootViewModel that holds all children.
        /// </summary>
        public IRootViewModel RootViewModel
        {
            get { return this.rootViewModel; }
            internal set { this.rootViewModel = value; }
        }

        #region INotifyPropertyChanged und Disposable Implementierung
        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the <see cref="ExtendedControl.ViewModels.Base.ViewModel.PropertyChanged"/> event.
        /// </summary>
        /// <param name="propertyName">Specifies the name of the property which value has been changed.</param>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }

            // Only the IsExpanded and HasChildren changes are passed on to the tree, and only once
            // a RootViewModel with a callback has been assigned.
            if (this.RootViewModel != null && this.RootViewModel.UpdateNodeExpandState != null)
            {
                if (propertyName == "IsExpanded" || propertyName == "HasChildren")
                {
                    this.RootViewModel.UpdateNodeExpandState(this);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the object is disposed or not.
        /// </summary>
        public bool Disposed
        {
            get { return this.disposed; }
        }

        /// <summary>
        /// The actual disposal logic, outsourced in order to overwrite it in subclasses if necessary.
        /// </summary>
        /// <param name="disposing">True, if the object is actually going to be disposed.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Safe to call more than once; a second call only sets the flag again.
            if (!this.Disposed)
            {
                if (disposing)
                {
                    // Perform actual disposal steps here
                    this.rootViewModel = null;
                    // Only the errors are cleared; warnings and infos are left as they are.
                    this.validationErrors.Clear();
                }

                // Drops all subscribers so that bound views no longer keep this object alive
                // through the event.
                this.PropertyChanged = null;
            }

            this.disposed = true;
        }

        /// <summary>
        /// Method used to execute everything needed to dispose the object.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        #region IDataErrorInfo Implementierung

        /// <summary>
        /// Holds all errors by their name. If there is an error for the whole viewmodel, its key is "this".
        /// </summary>
        private Dictionary<string, string> validationErrors = new Dictionary<string, string>();

        /// <summary>
        /// Holds all warnings by their name. If there is a warning for the whole viewmodel, its key is "this".
        /// </summary>
        private Dictionary<string, string> validationWarnings = new Dictionary<string, string>();

        /// <summary>
        /// Holds all infos by their name. If there is an info for the whole viewmodel, its key is "this".
        /// </summary>
        private Dictionary<string, string> validationInfos = new Dictionary<string, string>();

        /// <summary>
        /// Gets all current errors.
        /// </summary>
        /// <value>
        /// The validation errors.
        /// </value>
        public Dictionary<string, string> ValidationErrors
        {
            get { return this.validationErrors; }
        }

        /// <summary>
        /// Gets all current warnings.
        /// </summary>
        /// <value>
        /// The validation warnings.
        /// </value>
        public Dictionary<string, string> ValidationWarnings
        {
            get { return this.validationWarnings; }
        }

        /// <summary>
        /// Gets all current infos.
        /// </summary>
        /// <value>
        /// The validation infos.
        /// </value>
        public Dictionary<string, string> ValidationInfos
        {
            get { return this.validationInfos; }
        }

        /// <summary>
        /// Gets the complete string of validation errors, warnings and infos for a specified columnName.
        /// </summary>
        /// <value>
        /// Returns the complete string.
        /// </value>
        public string this[string columnName]
        {
            get
            {
                string message;
                // When one name has several entries, the error wins over the warning and the
                // warning over the info. Every message carries the "ErrorType=...;ErrorContent="
                // prefix that was added when it was stored.
                if (this.ValidationErrors.TryGetValue(columnName, out message))
                {
                    return message;
                }

                if (this.ValidationWarnings.TryGetValue(columnName, out message))
                {
                    return message;
                }

                if (this.ValidationInfos.TryGetValue(columnName, out message))
                {
                    return message;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Gets an error message indicating what is wrong with this object.
        /// </summary>
        public string Error
        {
            get
            {
                if (this.ValidationErrors.ContainsKey("this"))
                {
                    return this.ValidationErrors["this"];
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Adds an error to this viewmodel, which is then shown in the DXErrorProvider.
        /// </summary>
        /// <param name="propertyName">The property which has the validation error.</param>
        /// <param name="result">The result of the validation attempt.</param>
        public void AddValidationError(string propertyName, ElementCheckResult result)
        {
            // Only a failed result that is not equal, as a bool, to ElementCheckResult.Empty is
            // stored; passing results are ignored.
            if (!result && (bool)result != (bool)ElementCheckResult.Empty)
            {
                this.AddValidationError(propertyName, result.MessageText, result.Message.Severity);
            }
        }

        /// <summary>
        /// Adds an error to this viewmodel, which is then shown in the DXErrorProvider.
        /// </summary>
        /// <param name="propertyName">The property which has the validation error.</param>
        /// <param name="errorMessage">The errorMessage.</param>
        /// <param name="errorType">The severity of the error message.</param>
        public void AddValidationError(string propertyName, string errorMessage, Severity errorType = Severity.Error)
        {
            // The prefix names the DevExpress error type, for example
            // "ErrorType=Warning;ErrorContent=Too long" for a warning with the text "Too long".
            string fullErrorMessage;
            switch (errorType)
            {
                case Severity.Error:
                    {
                        fullErrorMessage = "ErrorType=Critical;ErrorContent=" + errorMessage;

                        // One entry per property: a second error for the same name replaces the
                        // first.
                        if (!this.ValidationErrors.ContainsKey(propertyName))
                        {
                            this.ValidationErrors.Add(propertyName, fullErrorMessage);
                        }
                        else
                        {
                            this.ValidationErrors[propertyName] = fullErrorMessage;
                        }

                        // Only errors raise HasValidationErrors; warnings and infos change no
                        // notified state.
                        this.OnPropertyChanged("HasValidationErrors");
                    }

                    break;

                case Severity.Warning:
                    {
                        fullErrorMessage = "ErrorType=Warning;ErrorContent=" + errorMessage;

                        if (!this.ValidationWarnings.ContainsKey(propertyName))
                        {
                            this.ValidationWarnings.Add(propertyName, fullErrorMessage);
                        }
                        else
                        {
                            this.ValidationWarnings[propertyName] = fullErrorMessage;
                        }
                    }

                    break;

                case Severity.Info:
                    {
                        fullErrorMessage = "ErrorType=Information;ErrorContent=" + errorMessage;

                        if (!this.ValidationInfos.ContainsKey(propertyName))
                        {
                            this.ValidationInfos.Add(propertyName, fullErrorMessage);
                        }
                        else
                        {
                            this.ValidationInfos[propertyName] = fullErrorMessage;
                        }
                    }

                    break;

                default:
                    // Severity values other than Error, Warning and Info are rejected rather than
                    // dropped without notice.
                    throw new ArgumentOutOfRangeException("errorType");
            }

            // The tree's cells read the messages through the indexer and colour warnings.
            this.OnPropertyChanged("Item[]");
            this.OnPropertyChanged("HasValidationWarnings");
        }

        /// <summary>
        /// Deletes the validation errors of a property.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        public void DeleteValidationError(string propertyName)
        {
            if (this.ValidationErrors.ContainsKey(propertyName))
            {
                this.ValidationErrors.Remove(propertyName);
            }

            // Raised whenever no errors remain, even if the removed name had no error, so the
            // notification can fire while nothing has changed.
            if (this.ValidationErrors.Count == 0)
            {
                this.OnPropertyChanged("HasValidationErrors");
            }

            // Remove on a missing key returns false and does not throw, so no check is needed.
            this.ValidationWarnings.Remove(propertyName);
            this.ValidationInfos.Remove(propertyName);
            this.OnPropertyChanged("Item[]");
            this.OnPropertyChanged("HasValidationWarnings");
        }

        /// <summary>
        /// Get error information associated with a specific object's property.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="info">Contains error information (error text and error type).</param>
        public void GetPropertyError(string propertyName, ErrorInfo info)
        {
        }

        /// <summary>
        ///  Gets error information associated with the entire object.
        /// </summary>
        /// <param name="info">Contains error information (error text and error type).</param>
        public void GetError(ErrorInfo info)
        {
            // Always reports Critical, even for an empty text; only an error stored under "this"
            // gives the object-level text.
            info.ErrorText = this.Error;
            info.ErrorType = ErrorType.Critical;
        }

        #endregion
    }
}
