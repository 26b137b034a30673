using System;
using System.Collections.Generic;

using torneTec.SystemDesk.DialogFoundationWPF.WPFHelper;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.ViewModelBase
{
    /// <summary>
    /// Generic class of a viewmodel for basic display of a collection
    /// and provides Commands like Delete, Edit or Remove
    /// </summary>
    /// <typeparam name="TBaseElement">Type this viewmodel contains (not a wrapper) e.g OpenSystemDesk.IPhysicalUnit</typeparam>
    /// <typeparam name="TElementWrapper">Wrapper around TBaseElement implemented as IWrapperBase, e.g Elements.PhysicalUnitWrapper</typeparam>
    public class CustomAttributeCollectionViewModel<TBaseElement, TElementWrapper>
        :BaseGridCollectionViewModel<TBaseElement, TElementWrapper>
        where TBaseElement : class
        where TElementWrapper : IElementWrapperBase<TBaseElement>,new()
    {
        #region constructors

        /// <summary>
        /// Default constructor for convenience
        /// </summary>
        /// <param name="enumerable"></param>
        /// <param name="addElement"></param>
        /// <param name="removeElement"></param>
        public CustomAttributeCollectionViewModel(IEnumerable<TBaseElement> enumerable, AddElement addElement, RemoveElement removeElement)
            : base(enumerable,removeElement)
        {
            //Everythings been done in base constructor, assigning delegates is the only thing left to do
            this.addElement = addElement;
        }
        #endregion

        #region fields
        /// <summary>
        /// Unlike GridCollectionViewModel, the caller supplies the element; this delegate only has
        /// to put it into the model collection.
        /// </summary>
        private AddElement addElement;

        #endregion

        #region interface functions

        /// <summary>
        /// The inner wrapper list is not rebuilt here, so Count stays the same until Refresh or
        /// OnCollectionChanged rebuilds it from the model.
        /// </summary>
        public void Add(TBaseElement element)
        {
            // A null addElement delegate throws here; the constructor does not check it.
            addElement(element);
            OnPropertyChanged(CountString);
            OnPropertyChanged(IndexerName);
        }

        #endregion

        #region delegates

        /// <summary>
        /// Add a element somehow in the collection, Why not directly: Because this assumes one severside collection, for example HandlerCollection in HandlerViewModel
        /// </summary>
        /// <param name="element"></param>
        public delegate void AddElement(TBaseElement element);
        #endregion
    }
}
