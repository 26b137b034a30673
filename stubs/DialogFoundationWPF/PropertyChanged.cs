// Stand-in for the host dialog framework's BasePropertyChanged: property change notification and an error list per property.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.DialogFoundationWPF.DialogBase.Helper;

namespace torneTec.SystemDesk.DialogFoundationWPF.PropertyChanged
{
    /// <summary>
    /// Base of view models: raises PropertyChanged and keeps one error message with its severity per property.
    /// </summary>
    public class BasePropertyChanged : INotifyPropertyChanged, IDataErrorInfo
    {
        /// <summary>The errors, keyed by property name.</summary>
        protected Dictionary<string, ValidationMessage> errorList = new Dictionary<string, ValidationMessage>();

        /// <summary>Raised when a property value changes.</summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Gets all error messages, one per line, or an empty string.</summary>
        public string Error
        {
            get { return string.Join(Environment.NewLine, errorList.Values.Select(m => m.Message)); }
        }

        /// <summary>Gets the error message of a property, or null.</summary>
        public string this[string columnName]
        {
            get
            {
                ValidationMessage message;
                return columnName != null && errorList.TryGetValue(columnName, out message) ? message.Message : null;
            }
        }

        /// <summary>Sets the error of a property, replacing an earlier one.</summary>
        public void AddError(string propertyName, string message, Severity severity)
        {
            errorList[propertyName] = new ValidationMessage(severity, message);
        }

        /// <summary>Removes the error of a property.</summary>
        public void DeleteError(string propertyName)
        {
            errorList.Remove(propertyName);
        }

        /// <summary>Raises PropertyChanged; an empty name means all properties.</summary>
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
