namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls
{
    using System.ComponentModel;
    using System.Collections.Generic;

    /// <summary>
    /// Abstract base class for wrapped model elements representing for example custom file attributes.
    /// </summary>
    /// <typeparam name="TBaseElement">Represents a model element defining various specific properties.</typeparam>
    public abstract class ElementWrapperBase<TBaseElement> : IElementWrapperBase<TBaseElement>, INotifyPropertyChanged, IDataErrorInfo where TBaseElement : class
    {
        /// <summary>
        /// One entry per property name, so a property carries at most one message at a time.
        /// </summary>
        private Dictionary<string, string> errorList;

        /// <summary>
        /// Initializes a new instance of the ElementWrapperBase class.
        /// </summary>
        public ElementWrapperBase()
        {
            // Element stays null until it is assigned, and the subclasses read Element in their
            // getters, so it must be set before the grid binds.
            ErrorList = new Dictionary<string, string>();
        }

        /// <summary>
        /// Initializes a new instance of the ElementWrapperBase class.
        /// </summary>
        /// <param name="element">Represents a model element defining various specific properties.</param>
        public ElementWrapperBase(TBaseElement element)
        {
            ErrorList = new Dictionary<string, string>();
            Element = element;
        }

        /// <summary>
        /// Gets a value indicating whether an error occurred.
        /// </summary>
        public bool HasError
        {
            get
            {
                // True as soon as any property has an entry, even one whose message is empty.
                return ErrorList.Count != 0;
            }
        }

        /// <summary>
        /// Gets or sets the model element.
        /// </summary>
        public TBaseElement Element
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a generic dictionary that contains errors of the element wrapper.
        /// </summary>
        public Dictionary<string, string> ErrorList
        {
            get
            {
                return errorList;
            }

            set
            {
                errorList = value;
            }
        }

        /// <summary>
        /// Gets an error message indicating what is wrong with this object. 
        /// </summary>
        /// <returns>An error message indicating what is wrong with this object. The default is an empty string ("").</returns>
        string IDataErrorInfo.Error
        {
            get
            {
                // Always empty, because errors are reported per property through the indexer.
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the error message for the property with the given name.
        /// </summary>
        /// <param name="columnName">The name of the property whose error message to get. </param>
        /// <returns>The error message for the property. The default is an empty string ("").</returns>
        string IDataErrorInfo.this[string columnName]
        {
            get
            {
                // A property without an entry yields an empty string, which WPF validation treats
                // as no error.
                if (ErrorList.ContainsKey(columnName))
                {
                    return ErrorList[columnName];
                }

                return string.Empty;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Updates the view model.
        /// </summary>
        public void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Has an event handler signature, so it can be hooked to another object's
            // PropertyChanged. It re-raises with this wrapper as sender and forwards only the
            // event args.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, e);
            }
        }

        /// <summary>
        /// Adds an error to the errorlist.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="message">Error message.</param>
        public void AddError(string propertyName, string message)
        {
            // Add only when the key is absent, then overwrite. A repeated call replaces the
            // message instead of throwing as Dictionary.Add would.
            if (!errorList.ContainsKey(propertyName))
            {
                errorList.Add(propertyName, string.Empty);
            }

            errorList[propertyName] = message;
        }

        /// <summary>
        /// Removes the given error from the current ErrorList.
        /// </summary>
        /// <param name="propertyName">The property name.</param>
        protected void DeleteError(string propertyName)
        {
            // Removing a property that has no entry does nothing.
            errorList.Remove(propertyName);
        }
    }
}
