using System;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.EntityDescriptors;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.Helper
{
    /// <summary>
    /// Wrapper class for creation delegates of derived types
    /// </summary>
    public class CreationDelegateWrapper : ICreationDelegate
    {
        /// <summary>
        /// create new delegate for derived type
        /// </summary>
        Func<object> createNewDelegate;

        /// <summary>
        /// delegate for derived type to check creation of new element
        /// </summary>
        Func<ElementCheckResult> checkCreateNewDelegate;

        /// <summary>
        /// Gets or sets interface Type
        /// </summary>
        public Type InterfaceType { get; set; }

        /// <summary>
        /// Gets or sets type name
        /// </summary>
        public string TypeName { get; set; }

        /// <summary>
        /// Creates new element of derived type
        /// </summary>
        /// <returns>new element</returns>
        public object CreateNew()
        {
            // Whatever the stored delegate returns is handed back unchanged; a wrapper built with
            // a null delegate throws here on the first call.
            return createNewDelegate();
        }

        /// <summary>
        /// Checks whether the creation of new element is allowed
        /// </summary>
        /// <returns></returns>
        public ElementCheckResult CheckCreateNew()
        {
            // The check is a separate delegate from creation, so a caller can test whether
            // creation is allowed before it calls CreateNew.
            return checkCreateNewDelegate();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CreationDelegateWrapper"/> class.
        /// </summary>
        /// <param name="typename">The typename.</param>
        /// <param name="interfaceType">Type of the interface.</param>
        /// <param name="createNewDelegate">The create new delegate.</param>
        /// <param name="checkCreateNewDelegate">The delegate to check whether creation of new element is allowed</param>
        public CreationDelegateWrapper(string typename, Type interfaceType, Func<object> createNewDelegate, Func<ElementCheckResult> checkCreateNewDelegate)
        {
            // The constructor does no null checks, so both delegates are stored exactly as passed
            // in.
            TypeName = typename;
            InterfaceType = interfaceType;
            this.createNewDelegate = createNewDelegate;
            this.checkCreateNewDelegate = checkCreateNewDelegate;
        }
    }
}
